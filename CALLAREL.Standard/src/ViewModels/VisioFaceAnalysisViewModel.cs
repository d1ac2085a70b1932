/*
 * Drives a face skin-analysis screen that turns stored face captures into per-angle analysis takes
 * and lets the user page through them. Prepare resolves the shared session inventory and customer,
 * and ViewAppeared then either reuses takes already in that inventory or builds and calculates new
 * ones from each capture's regions. AllTakes must be filled before CurrentAngle is set, because
 * the angle setter filters AllTakes into Takes and picks CurrentTake. Leaving the screen through
 * the Back, Analysis Select or Report commands writes completed takes back to the inventory, while
 * Home clears the inventory instead.
 */
using A;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.ROI;
using CALLAREL.Localization;
using CALLAREL.Standard.Extensions;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Inventories;
using CALLAREL.Standard.Managers;
using CALLAREL.Standard.Services;
using CALLAREL.Standard.ViewModels.Container;
using CALLAREL.Standard.ViewModels.Entities.Take;
using CALLAREL.Standard.ViewModels.Entities.Subject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALLAREL.Standard.ViewModels
{
    public class VisioFaceAnalysisViewModel : MvxViewModel
    {
        #region PROPERTIES     

        DeviceManager DeviceManager;

        /// <summary>
        /// Session-wide store read for captures, cached takes, the recalculation flag and the
        /// customer, and written on navigation; it is resolved in Prepare, so it is null until
        /// then.
        /// </summary>
        AnalysisSessionInventory AnalysisSessionInventory;

        private readonly IMvxNavigationService _navigationService;

        public IMvxNavigationService NavigationService
        {
            get { return _navigationService; }
        }

        private List<VisiofaceAngle> _angles;
        public List<VisiofaceAngle> Angles
        {
            get { return _angles; }
            set { SetProperty(ref _angles, value); }
        }

        private VisiofaceAngle _currentAngle;
        public VisiofaceAngle CurrentAngle
        {
            get { return _currentAngle; }
            // The angle is stored before the take list is rebuilt, because the rebuild filters on
            // the new CurrentAngle.
            set { SetProperty(ref _currentAngle, value); SetTakesOnCurrentAngle(); }
        }

        /// <summary>
        /// Takes for every capture angle; Takes holds only the subset for CurrentAngle.
        /// </summary>
        private List<VisiofaceSkinAnalysisETakeViewModelBase> _allTakes;
        public List<VisiofaceSkinAnalysisETakeViewModelBase> AllTakes
        {
            get { return _allTakes; }
            set { SetProperty(ref _allTakes, value); }
        }

        private List<VisiofaceSkinAnalysisETakeViewModelBase> _takes;
        public List<VisiofaceSkinAnalysisETakeViewModelBase> Takes
        {
            get { return _takes; }
            set { SetProperty(ref _takes, value); }
        }

        private VisiofaceSkinAnalysisETakeViewModelBase _currentTake;
        public VisiofaceSkinAnalysisETakeViewModelBase CurrentTake
        {
            get { return _currentTake; }
            set { SetProperty(ref _currentTake, value); }
        }

        private ESubjectViewModel _currentCustomer;
        public ESubjectViewModel CurrentCustomer
        {
            get { return _currentCustomer; }
            set { SetProperty(ref _currentCustomer, value); }
        }

        public IMvxCommand NavigateBackCommand
        {
            // Each read of the property builds a new command instance.
            get
            {
                return new MvxCommand(async () =>
                {                    
                    SaveVisioFaceAnalysisTakes();
                    await _navigationService.Navigate<VisiofaceMagnifyViewModel>();
                });
            }
        }

        public IMvxCommand NavigateAnalysisSelectCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    SaveVisioFaceAnalysisTakes();
                    await _navigationService.Navigate<AnalysisSelectionViewModel>();
                });
            }
        }

        public IMvxCommand NavigateHomeCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    // The inventory is reset rather than saved, so takes from this session are
                    // discarded.
                    AnalysisSessionInventory.ResetSessionInventory();
                    await _navigationService.Navigate<HomeViewModel>();
                });
            }
        }

        public IMvxCommand NavigateReportCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    SaveVisioFaceAnalysisTakes();                   
                    await _navigationService.Navigate<AnalysisReportViewModel>();
                });
            }
        }
        #endregion

        public VisioFaceAnalysisViewModel(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
        }

        public override void Prepare()
        {
            // Resolved here rather than in the constructor, so these fields are null until
            // MvvmCross calls Prepare.
            DeviceManager = Mvx.IoCProvider.Resolve<DeviceManager>();
            AnalysisSessionInventory = Mvx.IoCProvider.Resolve<AnalysisSessionInventory>();
            CurrentCustomer = AnalysisSessionInventory.CurrentCustomer;
        }

        public override Task Initialize()
        {
            Takes = new List<VisiofaceSkinAnalysisETakeViewModelBase>();
            return base.Initialize();
        }

        public override async void ViewAppeared()
        {
            base.ViewAppeared();

            List<VisiofaceSkinAnalysisETakeViewModelBase> takes = new List<VisiofaceSkinAnalysisETakeViewModelBase>();

            // Takes are reused only when they were saved earlier and nothing has flagged the
            // captures for recalculation; otherwise every take is rebuilt and recalculated.
            if (AnalysisSessionInventory.VisiofaceAnalysisTakes != null && !AnalysisSessionInventory.VisiofaceAnalysisNeedsCalculation)
            {
                AllTakes = AnalysisSessionInventory.VisiofaceAnalysisTakes;

                List<VisiofaceCaptureContainer> visioFaceCaptures = AnalysisSessionInventory.VisiofaceCaptures;

                Angles = visioFaceCaptures.Select(d => d.CaptureAngle).ToList<VisiofaceAngle>();
                if (Angles != null && Angles.Count > 0)
                {
                    // Prefers the Front angle; if no capture is Front, FirstOrDefault yields the
                    // enum's default value instead.
                    VisiofaceAngle startAngle = Angles.Where(d => d == VisiofaceAngle.Front).FirstOrDefault();
                    CurrentAngle = startAngle;
                }
                return;
            }

            IEnumerable<VisiofaceCaptureContainer> captures = Enumerable.Empty<VisiofaceCaptureContainer>();
            if (AnalysisSessionInventory.VisiofaceCaptures != null)
            {
                captures = AnalysisSessionInventory.VisiofaceCaptures;
            }

            foreach (VisiofaceCaptureContainer captureContainer in captures)
            {
                List<VisiofaceSkinAnalysisETakeViewModelBase> allTakesOnCapture = new List<VisiofaceSkinAnalysisETakeViewModelBase>();

                // The customer's age group is passed into the conversion, so CurrentCustomer must
                // already be set by Prepare.
                List<VisiofaceSkinAnalysisETakeViewModelBase> takeViewModels = captureContainer.SerializableRois.ToVisiofaceSkinAnalysisETakeViewModelList(CurrentCustomer.AgeGroup, captureContainer.CaptureAngle);
                foreach (VisiofaceSkinAnalysisETakeViewModelBase takeViewModel in takeViewModels)
                {
                    // Each take goes into both lists: the per-capture list drives calculation
                    // against this capture's image, and the overall list becomes AllTakes.
                    allTakesOnCapture.Add(takeViewModel);
                    takes.Add(takeViewModel);
                }

                // The busy dialog is opened and closed once per capture, so with no captures it
                // never appears.
                Mvx.IoCProvider.Resolve<ISCSDialogService>().ShowBusyDialog(UIText.Label_Processing);

                foreach (VisiofaceSkinAnalysisETakeViewModelBase take in allTakesOnCapture)
                {                                       
                    //Call calculate
                    take.ResetToFirstMeasurePoint();
                    // Takes are calculated one after another, each awaited before the next starts.
                    await take.SetRawImageAndCalculateAsync(captureContainer.CapturedImagePath);
                }

                Mvx.IoCProvider.Resolve<ISCSDialogService>().CloseBusyDialog();
            }

            // Orders takes by the helper's per-type key; List.Sort is not stable, so takes with
            // equal keys may end up in any order.
            takes.Sort((d, e) => SortOrderHelper.SortVisiofaceSkinAnalysisViewModelsOnType(d).CompareTo(SortOrderHelper.SortVisiofaceSkinAnalysisViewModelsOnType(e)));

            AllTakes = takes;

            // With no captures, Angles is empty and CurrentAngle stays unset, so Takes keeps the
            // empty list from Initialize.
            Angles = captures.Select(d => d.CaptureAngle).ToList<VisiofaceAngle>();
            if (Angles.Count > 0)
            {
                CurrentAngle = Angles.First();
            }
        }

        private void SaveVisioFaceAnalysisTakes()
        {
            // Only takes whose analysis completed are stored, so a later visit that reuses the
            // inventory shows just those takes.
            IEnumerable<VisiofaceSkinAnalysisETakeViewModelBase> analyses = AllTakes.Where(d => d.AnalysisComplete);
            AnalysisSessionInventory.SetVisiofaceAnalysisTakes(analyses);
            // Clearing the flag makes the next ViewAppeared take the reuse path instead of
            // recalculating.
            AnalysisSessionInventory.SetVisiofaceAnalysisNeedsCalculation(false);
        }

        void SetTakesOnCurrentAngle()
        {

            // The analysis type of the take shown before the angle change is kept, so the same
            // kind of analysis stays selected. For example, if CurrentTake is type X on the Front
            // angle, switching angles selects that angle's type X take, or its first take if none
            // exists.
            SkinAnalysisType analysis = SkinAnalysisType.Undefined;
            if (CurrentTake != null)
            {
                analysis = CurrentTake.SkinAnalysisType;
            }

            List<VisiofaceSkinAnalysisETakeViewModelBase> takesOnAngle = AllTakes.Where(d => d.CaptureAngle.Equals(CurrentAngle)).ToList();
            // Uses the same ordering as ViewAppeared, so the per-angle list keeps the overall
            // order.
            takesOnAngle.Sort((d, e) => SortOrderHelper.SortVisiofaceSkinAnalysisViewModelsOnType(d).CompareTo(SortOrderHelper.SortVisiofaceSkinAnalysisViewModelsOnType(e)));

            Takes = takesOnAngle;

            // SkinAnalysisType.Undefined is used when nothing was selected yet, so the lookup finds no
            // match and the first take is chosen.
            VisiofaceSkinAnalysisETakeViewModelBase analysisForList = Takes.Where(d => d.SkinAnalysisType.Equals(analysis)).FirstOrDefault();
            // When the angle has no takes, CurrentTake is left as it was.
            if (Takes == null || Takes.Count == 0)
            {
                return;
            }
            else if (analysisForList != null)
            {
                CurrentTake = analysisForList;
            }
            else
            {
                CurrentTake = Takes.First();
            }
        }
    }
}
