/*
 * Builds the app's MvvmCross setup: the services are registered in the first-chance step, and the
 * view presenter is an AnimatedMvxWpfViewPresenter with two hint handlers. A view model changes
 * the presenter's animation state by sending an AnimationTypePresentationHint or an
 * AnimationDurationPresentationHint. The handlers call the presenter's setters and report through
 * the task's bool whether the hint was handled.
 */
using JALDATIX.Standard.MvX.PresentationHints;
using JALDATIX.Standard.Services;
using JALDATIX.Wpf.UI.Mvx.Services;
using JALDATIX.Wpf.UI.Mvx.ViewPresenter;
using MvvmCross.IoC;
using MvvmCross.Platforms.Wpf.Core;
using MvvmCross.Platforms.Wpf.Presenters;
using MvvmCross.ViewModels;
using System;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace JALDATIX.Wpf.UI.Mvx.Setups
{
    /// <summary>
    /// Shows the view models through the animated presenter, whose next animation and duration the
    /// view models choose with presentation hints, and registers the message box and file dialogs.
    /// </summary>
    public abstract class CKMvxWpfSetup<TApplication> : MvxWpfSetup<TApplication>
        where TApplication : class, IMvxApplication, new()
    {
        protected override void InitializeFirstChance(IMvxIoCProvider iocProvider)
        {
            // The base runs first; the two services are then registered as single shared instances
            // created here.
            base.InitializeFirstChance(iocProvider);
            iocProvider.RegisterSingleton<IMessageBoxService>(new MessageBoxService());
            iocProvider.RegisterSingleton<IFileDialogService>(new FileDialogService());
        }

        protected override MvxWpfViewPresenter CreateViewPresenter(ContentControl root)
        {
            var presenter = new AnimatedMvxWpfViewPresenter(root);
            // The handler finishes synchronously; Task.FromResult wraps SetAnimation's bool, so an
            // unmapped type reports false.
            presenter.AddPresentationHintHandler<AnimationTypePresentationHint>(hint => Task.FromResult(SetAnimation(presenter, hint.PresentationHintAnimationType)));
            presenter.AddPresentationHintHandler<AnimationDurationPresentationHint>(hint =>
            {
                // The milliseconds value goes to the presenter as given, and this handler reports
                // true whatever the value.
                presenter.SetAnimationDuration(hint.AnimationDurationMilliseconds);
                return Task.FromResult(true);
            });
            return presenter;
        }

        /// <summary>
        /// The animation applies to the next navigation only; false for a type it has no animation for.
        /// </summary>
        private static bool SetAnimation(AnimatedMvxWpfViewPresenter presenter, PresentationHintAnimationType animationType)
        {
            // Picks the setter without calling it yet. For example, ViewGrow selects
            // SetViewAnimationToGrow, while an unlisted value yields null.
            Action setAnimation = animationType switch
            {
                PresentationHintAnimationType.ViewSlideLeft => presenter.SetViewAnimationToSlideLeft,
                PresentationHintAnimationType.ViewSlideRight => presenter.SetViewAnimationToSlideRight,
                PresentationHintAnimationType.ViewSlideUp => presenter.SetViewAnimationToSlideUp,
                PresentationHintAnimationType.ViewSlideDown => presenter.SetViewAnimationToSlideDown,
                PresentationHintAnimationType.ViewGrow => presenter.SetViewAnimationToGrow,
                PresentationHintAnimationType.ViewShrink => presenter.SetViewAnimationToShrink,
                PresentationHintAnimationType.WindowNone => presenter.SetWindowAnimationToNone,
                _ => null
            };
            // Only a mapped type changes the presenter; for null, nothing is called and false is
            // returned.
            setAnimation?.Invoke();
            return setAnimation != null;
        }
    }
}
