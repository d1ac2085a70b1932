/*
 * Bundles the navigation, logging, notification and dialog services that a view model receives as
 * one object.
 */
namespace CALLAREL.Standard.ViewModels
{
    using MvvmCross.Navigation;

    using Microsoft.Extensions.Logging;

    using CALLAREL.Standard.Services;
    using JALDATIX.Standard.Services;

    public interface IViewModelServices
    {
        IMvxNavigationService Navigation { get; }

        ILoggerFactory LoggerFactory { get; }

        INotificationService Notification { get; }

        ISCSDialogService Dialog { get; }
    }
}
