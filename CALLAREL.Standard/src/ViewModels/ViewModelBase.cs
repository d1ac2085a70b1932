/*
 * Gives view models one base that takes the navigation, notification and dialog services from a
 * single bundle when constructed, and creates loggers through the bundle's factory. The generic
 * variant keeps the value MvvmCross passes to Prepare and then calls an overridable hook.
 */
using JALDATIX.Standard.Services;
using Microsoft.Extensions.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.Standard.Services;
using System;

namespace CALLAREL.Standard.ViewModels
{
    public abstract class ViewModelBase : MvxViewModel
    {
        protected readonly IViewModelServices _services;
        protected readonly IMvxNavigationService _navigation;
        protected readonly INotificationService _notification;
        protected readonly ISCSDialogService _dialog;

        protected ViewModelBase(IViewModelServices services)
        {
            // A null bundle throws here, before any service is read from it.
            _services = services ?? throw new ArgumentNullException(nameof(services));
            _navigation = services.Navigation;
            _notification = services.Notification;
            _dialog = services.Dialog;
        }

        /// <summary>
        /// Each call goes back to the bundle's factory, so a view model that logs often can keep
        /// the returned logger.
        /// </summary>
        protected ILogger<T> Logger<T>() => _services.LoggerFactory.CreateLogger<T>();
    }

    public abstract class ViewModelBase<TParam> : ViewModelBase, IMvxViewModel<TParam>
    {
        public TParam? Parameters { get; private set; }

        protected ViewModelBase(IViewModelServices services) : base(services) { }

        public virtual void Prepare(TParam parameter)
        {
            Parameters = parameter;
            // The hook runs only after Parameters is set, so overrides can read it; an override of
            // Prepare that skips the base call also skips the hook.
            OnParametersPrepared();
        }

        protected virtual void OnParametersPrepared()
        {
        }
    }
}
