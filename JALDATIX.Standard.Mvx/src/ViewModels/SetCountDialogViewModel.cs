/*
 * Backs a dialog for setting a count. Prepare keeps the navigation parameter in Parameters, whose
 * setter is private so that only Prepare replaces it. AcceptCommand and CancelCommand both just
 * close the dialog through the navigation service.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace JALDATIX.Standard.Mvx.ViewModels
{
    public class SetCountDialogViewModel
        : MvxViewModel<SetCountDialogVMParameters>
    {
        private SetCountDialogVMParameters _parameters;

        public IMvxNavigationService NavigationService { get; }

        public SetCountDialogVMParameters Parameters
        {
            get => _parameters;
            private set => SetProperty(ref _parameters, value);
        }

        /// <summary>
        /// Closes without writing to Parameters itself. It does the same as CancelCommand and, like
        /// it, returns a new command on each read.
        /// </summary>
        public IMvxCommand AcceptCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    await NavigationService.Close(this);
                });
            }
        }

        public IMvxCommand CancelCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    await NavigationService.Close(this);
                });
            }
        }

        /// <summary>
        /// A null navigation service fails here at construction, not later when a command calls
        /// Close.
        /// </summary>
        public SetCountDialogViewModel(IMvxNavigationService navigationService)
        {
            NavigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
        }

        public override void Prepare(SetCountDialogVMParameters parameters)
        {
            Parameters = parameters;
        }

        public override Task Initialize()
        {
            return base.Initialize();
        }

        /// <summary>
        /// These lifecycle overrides only forward to the base class and add no behaviour of their
        /// own.
        /// </summary>
        public override void ViewCreated()
        {
            base.ViewCreated();
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
        }
    }
}
