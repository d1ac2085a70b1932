// Stand-in for HandyControl: HandyControl.Data, what a growl notification shows, hatch styles and the resource keys.
using System;

namespace HandyControl.Data
{
    public enum InfoType
    {
        Info
    }

    public enum HatchStyle
    {
        WideDownwardDiagonal
    }

    public class GrowlInfo
    {
        public string Message { get; set; }
        /// <summary>Seconds before the notification closes, unless StaysOpen.</summary>
        public int WaitTime { get; set; } = 6;
        public bool StaysOpen { get; set; }
        public bool ShowDateTime { get; set; } = true;
        public bool ShowCloseButton { get; set; } = true;
        public bool IsCustom { get; set; }
        public InfoType Type { get; set; }
        public string Token { get; set; }
        public string IconKey { get; set; }
        public string IconBrushKey { get; set; }
        public string ConfirmStr { get; set; }
        public string CancelStr { get; set; }
        public Func<bool, bool> ActionBeforeClose { get; set; }
    }

    /// <summary>Keys of the application's resources.</summary>
    public static class ResourceToken
    {
        public const string PrimaryBrush = nameof(PrimaryBrush);
        public const string DangerBrush = nameof(DangerBrush);
        public const string AttachToken = nameof(AttachToken);
    }
}
