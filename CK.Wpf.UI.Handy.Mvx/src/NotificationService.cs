/*
 * Shows application notifications as HandyControl Growl messages by turning a severity, a text and
 * a wait time into a GrowlInfo. The four severity methods all delegate to the virtual
 * ShowNotification, so overriding it changes every one of them. Each message is registered under
 * ResourceToken.AttachToken. ClearAllNotifications passes that same token to Growl.Clear, which is
 * how it reaches the messages raised here.
 */
using JALDATIX.Standard.Services;
using HandyControl.Controls;
using HandyControl.Data;
using MugNotificationService = JALDATIX.Standard.Services.INotificationService;

namespace JALDATIX.Wpf.UI.Handy.Mvx.Services;

public class NotificationService : MugNotificationService
{
    public void ClearAllNotifications()
    {
        // Clears only the growls registered under AttachToken. Growls shown elsewhere under
        // another token stay visible.
        Growl.Clear(ResourceToken.AttachToken);
    }

    /// <summary>
    /// Each wrapper passes waitTime through unchanged, so a caller that omits it gets 5 on the
    /// GrowlInfo.
    /// </summary>
    public void Info(string text, int waitTime = 5) => ShowNotification(NotificationSeverity.Info, text, waitTime);

    public void Success(string text, int waitTime = 5) => ShowNotification(NotificationSeverity.Success, text, waitTime);


    public void Warning(string text, int waitTime = 5) => ShowNotification(NotificationSeverity.Warning, text, waitTime);

    public void Error(string text, int waitTime = 5) => ShowNotification(NotificationSeverity.Error, text, waitTime);

    /// <summary>
    /// A severity outside the four handled cases matches no branch of the switch, so nothing is
    /// shown and no error is raised.
    /// </summary>
    public virtual void ShowNotification(NotificationSeverity severity, string text, int waitTime = 5)
    {

        switch (severity)
        {
            case NotificationSeverity.Info:
                // Info and Success take their icon colour from the primary brush. Warning and
                // Error below use the danger brush, which is the only visual difference between
                // the two pairs besides the Growl method called.
                Growl.Info(new GrowlInfo
                {
                    ActionBeforeClose = null,
                    CancelStr = null,
                    ConfirmStr = null,
                    IconBrushKey = ResourceToken.PrimaryBrush,
                    IconKey = null,
                    IsCustom = true,
                    Message = text,
                    ShowCloseButton = true,
                    ShowDateTime = false,
                    StaysOpen = false,
                    Token = ResourceToken.AttachToken,
                    Type = InfoType.Info,
                    WaitTime = waitTime
                });
                break;
            case NotificationSeverity.Success:
                Growl.Success(new GrowlInfo
                {
                    ActionBeforeClose = null,
                    CancelStr = null,
                    ConfirmStr = null,
                    IconBrushKey = ResourceToken.PrimaryBrush,
                    IconKey = null,
                    IsCustom = true,
                    Message = text,
                    ShowCloseButton = true,
                    ShowDateTime = false,
                    StaysOpen = false,
                    Token = ResourceToken.AttachToken,
                    Type = InfoType.Info,
                    WaitTime = waitTime
                });
                break;
            case NotificationSeverity.Warning:
                Growl.Warning(new GrowlInfo
                {
                    ActionBeforeClose = null,
                    CancelStr = null,
                    ConfirmStr = null,
                    IconBrushKey = ResourceToken.DangerBrush,
                    IconKey = null,
                    IsCustom = true,
                    Message = text,
                    ShowCloseButton = true,
                    ShowDateTime = false,
                    StaysOpen = false,
                    Token = ResourceToken.AttachToken,
                    Type = InfoType.Info,
                    WaitTime = waitTime
                });
                break;
            case NotificationSeverity.Error:
                // Only errors set StaysOpen to true, so unlike the other three they are not closed
                // automatically after waitTime. ShowCloseButton leaves the user a way to dismiss
                // them.
                Growl.Error(new GrowlInfo
                {
                    ActionBeforeClose = null,
                    CancelStr = null,
                    ConfirmStr = null,
                    IconBrushKey = ResourceToken.DangerBrush,
                    IconKey = null,
                    IsCustom = true,
                    Message = text,
                    ShowCloseButton = true,
                    ShowDateTime = false,
                    StaysOpen = true,
                    Token = ResourceToken.AttachToken,
                    Type = InfoType.Info,
                    WaitTime = waitTime
                });
                break;
        }
    }
}
