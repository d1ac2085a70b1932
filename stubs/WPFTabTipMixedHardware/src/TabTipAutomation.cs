// Stand-in for WPFTabTipMixedHardware: the touch keyboard settings; no touch keyboard is opened.
using System.Windows;
using WPFTabTipMixedHardware.Models;

namespace WPFTabTipMixedHardware.Models
{
    public enum TabTipAutomationTrigger
    {
        OnTouch
    }

    public enum HardwareKeyboardIgnoreOptions
    {
        DoNotIgnore
    }
}

namespace WPFTabTipMixedHardware
{
    public static class TabTipAutomation
    {
        public static TabTipAutomationTrigger AutomationTriggers { get; set; }

        public static HardwareKeyboardIgnoreOptions IgnoreHardwareKeyboard { get; set; }

        /// <summary>Names the controls that would open the touch keyboard; this stand-in opens none.</summary>
        public static void BindTo<T>() where T : UIElement
        {
        }
    }
}
