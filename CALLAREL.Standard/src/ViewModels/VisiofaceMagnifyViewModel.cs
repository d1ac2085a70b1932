/*
 * Drives a magnify screen for face captures. Prepare resolves the session inventory and current
 * customer. When the view appears, it either reuses cached magnify takes or builds new ones from
 * the captures, then picks a starting take and raises MagnifyImagesChanged. Most navigation
 * commands store the takes back in the inventory before leaving; the home command resets the
 * inventory instead. Prepare must run before ViewAppeared or any command, because both dereference
 * the inventory it resolves.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.Localization;
using CALLAREL.Standard.Inventories;
using CALLAREL.Standard.Services;
using CALLAREL.Standard.ViewModels.Entities.Subject;
using CALLAREL.Standard.ViewModels.Entities.Take;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALLAREL.Standard.ViewModels
{
    public class VisiofaceMagnifyViewModel : MvxViewModel
    {
        #region Events
        /// <summary>
        /// Raised once per appearance, after CurrentTake is chosen, with null event args.
        /// </summary>
        public event EventHandler MagnifyImagesChanged;
        #endregion

        #region Defines
        private readonly IMvxNavigationService _navigationService;
        #endregion

        #region Services
        /// <summary>
        /// Resolved from the IoC container in Prepare, not injected, so it stays null until Prepare
        /// runs.
        /// </summary>
        private AnalysisSessionInventory _analysisSessionInventory;
        #endregion

        #region Observables
        private List<VisiofaceMagnifyAnalysisETakeViewModel> takes;
        public List<VisiofaceMagnifyAnalysisETakeViewModel> Takes
        {
            get { return takes; }   
            set { SetProperty(ref takes, value); }
        }

        private VisiofaceMagnifyAnalysisETakeViewModel currentTake;
        public VisiofaceMagnifyAnalysisETakeViewModel CurrentTake
        {
            get { return currentTake; }
            set { SetProperty(ref currentTake, value); }
        }

        private ESubjectViewModel currentCustomer;
        public ESubjectViewModel CurrentCustomer
        {
            get { return currentCustomer; }
            set { SetProperty(ref currentCustomer, value); }
        }
        #endregion

        #region Constructor
        public VisiofaceMagnifyViewModel(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
        }
        #endregion

        #region Commands
        public IMvxCommand NavigateBackCommand
        {
            // Each get builds a new MvxCommand around the same method.
            get { return new MvxCommand(NavigateBack); }
        }

        /// <summary>
        /// Reset runs first so the built takes stay in the inventory; the next appearance can then
        /// reuse them without reloading images.
        /// </summary>
        private async void NavigateBack()
        {
            Reset();
            await _navigationService.Navigate<VisioFaceCaptureViewModel>();
        }

        public IMvxCommand NavigateVisiofaceAnalysisCommand
        {
            get { return new MvxCommand(NavigateVisiofaceAnalysis); }
        }

        private async void NavigateVisiofaceAnalysis()
        {
            Reset();
            await _navigationService.Navigate<VisioFaceAnalysisViewModel>();
        }

        public IMvxCommand NavigateAnalysisSelectCommand
        {
            get { return new MvxCommand(NavigateAnalysisSelect); }
        }

        private async void NavigateAnalysisSelect()
        {
            Reset();
            await _navigationService.Navigate<AnalysisSelectionViewModel>();
        }

        public IMvxCommand NavigateHomeCommand
        {
            get { return new MvxCommand(NavigateHome); }
        }

        /// <summary>
        /// Unlike the other commands this skips Reset and clears the whole session inventory, so no
        /// takes are kept for reuse.
        /// </summary>
        private async void NavigateHome()
        {
            _analysisSessionInventory.ResetSessionInventory();
            await _navigationService.Navigate<HomeViewModel>();
        }
        #endregion

        #region Life Cycle 
        public override Task Initialize()
        {
            return base.Initialize();
        }

        public override void Prepare()
        {
            base.Prepare();

            _analysisSessionInventory = Mvx.IoCProvider.Resolve<AnalysisSessionInventory>();
            CurrentCustomer = _analysisSessionInventory.CurrentCustomer;
        }

        /// <summary>
        /// As async void, this returns to the lifecycle caller at the first await, while the images
        /// are still loading.
        /// </summary>
        public async override void ViewAppeared()
        {
            base.ViewAppeared();

            // Cached takes are reused only when they exist and the inventory's recalculation flag
            // is false; otherwise they are rebuilt from the captures.
            if (_analysisSessionInventory.VisiofaceMagnifyAnalysisTakes != null
                && _analysisSessionInventory.VisiofaceAnalysisNeedsCalculation == false)
            {
                Takes = _analysisSessionInventory.VisiofaceMagnifyAnalysisTakes;
            }
            else if (_analysisSessionInventory.VisiofaceCaptures != null)
            {
                // The busy dialog covers the whole build loop and is closed only after every
                // capture has been loaded.
                Mvx.IoCProvider.Resolve<ISCSDialogService>().ShowBusyDialog(UIText.Label_Processing);

                List<VisiofaceMagnifyAnalysisETakeViewModel> newTakes = new List<VisiofaceMagnifyAnalysisETakeViewModel>();
                // Images load one at a time in capture order, so Takes keeps the order of
                // VisiofaceCaptures.
                foreach (var capture in _analysisSessionInventory.VisiofaceCaptures)
                {
                    VFMagnifyETake take = new VFMagnifyETake();
                    take.CaptureAngle = capture.CaptureAngle;
                    take.PreviewPoint = capture.SkinPreviewPoint;
                    VisiofaceMagnifyAnalysisETakeViewModel vfTake = new VisiofaceMagnifyAnalysisETakeViewModel(take);
                    await vfTake.SetRawImageAndCreateMagnifyImagesAsync(capture.CapturedImagePath);
                    newTakes.Add(vfTake);
                }
                // The list is assigned only once it is complete, so bindings see one change
                // instead of a partly filled list.
                Takes = newTakes;

                Mvx.IoCProvider.Resolve<ISCSDialogService>().CloseBusyDialog();
            }
            else
            {
                NavigateBack();
            }

            if (Takes != null && Takes.Count > 0)
            {
                // A take whose angle is Front is preferred as the starting image; otherwise the
                // first take is used. An empty list goes back like a missing one.
                var frontTakes = Takes.Where(e => e.CaptureAngle == VisiofaceAngle.Front);
                // For example, captures in the order Left, Front, Right give three takes with the
                // Front one current; with only Left and Right, Left becomes current.
                if (frontTakes.FirstOrDefault() != null)
                {
                    CurrentTake = frontTakes.FirstOrDefault();
                }
                else
                {
                    CurrentTake = Takes.First();
                }

                RaiseMagnifyImagesChanged();
            }
            else
            {
                NavigateBack();
            }
        }

        private void Reset()
        {
            // The takes go back to the inventory, and the flag set to false lets the next
            // ViewAppeared take the reuse branch.
            _analysisSessionInventory.SetVisiofaceMagnifyAnalysisTakes(Takes);
            _analysisSessionInventory.SetVisiofaceMagnifyNeedsCalculation(false);
        }

        private void RaiseMagnifyImagesChanged()
        {
            MagnifyImagesChanged?.Invoke(this, null);
        }
        #endregion
    }
}
