/*
 * Bundles the four services that view models need, so that ViewModelBase takes a single
 * constructor argument. Each property returns the instance given to the constructor.
 */
using JALDATIX.Standard.Services;
using Microsoft.Extensions.Logging;
using MvvmCross.Navigation;
using CALLAREL.Standard.Services;

namespace CALLAREL.Standard.ViewModels
{
    public sealed class ViewModelServices : IViewModelServices
    {
        private readonly IMvxNavigationService _navigation;
        private readonly ILoggerFactory _loggerFactory;
        private readonly INotificationService _notification;
        private readonly ISCSDialogService _dialog;

        /// <summary>
        /// No argument is checked here, so a null service is stored as it is and returned by its
        /// property.
        /// </summary>
        public ViewModelServices(
            IMvxNavigationService navigation,
            ILoggerFactory loggerFactory,
            INotificationService notification,
            ISCSDialogService dialog)
        {
            _navigation = navigation;
            _loggerFactory = loggerFactory;
            _notification = notification;
            _dialog = dialog;
        }

        /// <summary>
        /// ViewModelBase reads this and the other properties once and keeps them in its own fields,
        /// except LoggerFactory, which is read on each Logger call.
        /// </summary>
        public IMvxNavigationService Navigation => _navigation;
        public ILoggerFactory LoggerFactory => _loggerFactory;
        public INotificationService Notification => _notification;
        public ISCSDialogService Dialog => _dialog;
    }

}
