/*
 * Runs a dialog in which the user moves interpretation selections and skin concerns from two
 * unselected lists into one shared selected list, then writes the final choice back into the
 * parameters object. Prepare resolves the services, loads the device and concern settings, splits
 * the passed items into preselected and unselected, and sorts all three lists. SelectItem and
 * UnselectItem move single items between the lists. Every reorder builds a new collection and
 * assigns it through the property instead of sorting in place. Accept checks the selection and
 * copies it into Parameters before closing, while Close exits without writing anything.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using JALDATIX.Standard.Helpers;
using JALDATIX.Standard.Services;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Extensions;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Services;

namespace CALLAREL.Standard.ViewModels
{
    public class TransferProfileSelectionDialogViewModel :
        MvxViewModel<TransferProfileSelectionDialogVMParameters>
    {
        readonly IMvxNavigationService navigationService;
        INotificationService notificationService;
        ISCSDialogService dialogService;
        /// <summary>
        /// Set in Prepare before any wrapper is built, because both wrapper factories read devices
        /// and shownConcerns to decide whether an entry is enabled.
        /// </summary>
        IEnumerable<CALLARELDeviceType> devices;
        IEnumerable<SkinConcern> shownConcerns;

        TransferProfileSelectionDialogVMParameters parameters;
        /// <summary>
        /// Holds the unwrapped InterpretationSelection and SkinConcern values together, while the
        /// two unselected lists hold wrappers that carry an enabled flag.
        /// </summary>
        ObservableCollection<object> selectedItems;
        ObservableCollection<ProfileSelectionWrapper<InterpretationSelection>> unselectedInterpretations;
        ObservableCollection<ProfileSelectionWrapper<SkinConcern>> unselectedConcerns;

        public TransferProfileSelectionDialogVMParameters Parameters
        {
            get => parameters;
            set => SetProperty(ref parameters, value);
        }

        public ObservableCollection<object> SelectedItems
        {
            get => selectedItems;
            set => SetProperty(ref selectedItems, value);
        }

        /// <summary>
        /// Not materialized, so each use re-filters the current SelectedItems; Accept enumerates it
        /// up to three times.
        /// </summary>
        IEnumerable<InterpretationSelection> selectedInterpretations
            => SelectedItems.Where(c => c is InterpretationSelection).Select(c => c as InterpretationSelection);

        IEnumerable<SkinConcern> selectedConcerns
            => SelectedItems.Where(c => c is SkinConcern).Select(c => (SkinConcern)c).ToList();

        public ObservableCollection<ProfileSelectionWrapper<InterpretationSelection>> UnselectedInterpretations
        {
            get => unselectedInterpretations;
            set => SetProperty(ref unselectedInterpretations, value);
        }

        public ObservableCollection<ProfileSelectionWrapper<SkinConcern>> UnselectedConcerns
        {
            get => unselectedConcerns;
            set => SetProperty(ref unselectedConcerns, value);
        }



        public TransferProfileSelectionDialogViewModel(IMvxNavigationService navigationService)
        {
            this.navigationService = navigationService
                ?? throw new ArgumentNullException(nameof(navigationService));
        }
        
        
        public override void Prepare(TransferProfileSelectionDialogVMParameters parameters)
        {
            notificationService = Mvx.IoCProvider.Resolve<INotificationService>();
            dialogService = Mvx.IoCProvider.Resolve<ISCSDialogService>();

            Parameters = parameters;
            var productSettings = SettingsHelper.LoadApplicationSetting<ProductSettings>();
            var concernSettings = SettingsHelper.LoadApplicationSetting<ConcernSettings>();
            devices = productSettings.UsedDevices;
            // When concerns are switched off this is empty, so every concern wrapper is created
            // disabled.
            shownConcerns = concernSettings.UseConcerns
                ? SettingsHelper.LoadApplicationSetting<ConcernSettings>().ShownConcerns
                : Enumerable.Empty<SkinConcern>();

            var preselected = new ObservableCollection<object>();
            // Preselected interpretations go straight into the selected list even if they are
            // absent from Interpretations; only the unselected list is filtered, using Contains.
            if (Parameters.PreselectedInterpretations != null)
            {
                foreach(var selection in Parameters.PreselectedInterpretations)
                {
                    preselected.Add(selection);
                }
                var unselectedInterpretationsFiltered = Parameters.Interpretations
                   .Where(c => !Parameters.PreselectedInterpretations.Contains(c))
                   .Select(c => CreateInterpretationWrapper(c));
                UnselectedInterpretations = new(unselectedInterpretationsFiltered);
            }
            else
            {
                var wrapped = Parameters.Interpretations.Select(c => CreateInterpretationWrapper(c));
                UnselectedInterpretations = new(wrapped);
            }

            if (Parameters.PreselectedConcerns != null)
            {
                foreach(var concern in Parameters.PreselectedConcerns)
                {
                    preselected.Add(concern);
                }
                // Except is a set operation, so duplicate concerns collapse to one here, whereas
                // the branch without preselection keeps duplicates.
                var filteredWrappedConcerns = Parameters.Concerns
                   .Except(Parameters.PreselectedConcerns)
                   .Select(c => CreateConcernWrapper(c));
                UnselectedConcerns = new(filteredWrappedConcerns);
            }
            else
            {
                var wrappedConcerns = Parameters.Concerns
                   .Select(c => CreateConcernWrapper(c));
                UnselectedConcerns= new(wrappedConcerns);
            }
            // Must be assigned before OrderSelected, which reads SelectedItems and replaces it
            // with a sorted copy.
            SelectedItems = preselected;
            OrderUnselectedInterpretations();
            OrderUnselectedConcerns();
            OrderSelected();
        }

        public override async Task Initialize()
        {
            await base.Initialize();
        }

        /// <summary>
        /// A new command instance is created on every read of the property.
        /// </summary>
        public IMvxCommand CloseCommand => new MvxCommand(Close);
        public async void Close()
        {
            await navigationService.Close(this);
        }

        public IMvxCommand AcceptCommand => new MvxCommand(Accept);
        public async void Accept()
        {
            // Blocks acceptance while any selected interpretation has no range chosen. For
            // example, with two selected and one reporting AnyRangeSelected false, the message is
            // shown, nothing is written and the dialog stays open.
            if (selectedInterpretations.Any() &&
                selectedInterpretations.Any(c => !c.AnyRangeSelected))
            {
                await DialogHelper.PerformOkDialogAsync(R.TextCannotAcceptWithInterpretationRangeSelected);
                return;
            }

            // The parameters object received in Prepare is updated in place, so the caller reads
            // the results from it after the dialog closes.
            Parameters.SelectedInterpretations = selectedInterpretations.ToList();
            Parameters.SelectedConcerns = selectedConcerns.ToList();
            await navigationService.Close(this);
        }

        public IMvxCommand SelectItemCommand
            => new MvxCommand<object>(SelectItem);
        public void SelectItem(
            object parameter)
        {
            // The two type checks are independent and an argument matches at most one of them. The
            // enabled flag of the wrapper is not checked here.
            if (parameter is ProfileSelectionWrapper<InterpretationSelection> wrapper)
            {
                UnselectedInterpretations.Remove(wrapper);
                SelectedItems.Add(wrapper.WrappedValue);
            }

            if (parameter is ProfileSelectionWrapper<SkinConcern> concern)
            {
                UnselectedConcerns.Remove(concern);
                SelectedItems.Add(concern.WrappedValue);
            }
            // OrderBy is stable, so the new item ends up last within its group. Example: selected
            // [I1, C1], select I2, giving [I1, C1, I2] with keys 0, 1, 0, which sorts to [I1, I2,
            // C1].
            OrderSelected();
        }

        public IMvxCommand UnselectItemCommand
            => new MvxCommand<object>(UnselectItem);
        public void UnselectItem(
            object parameter)
        {
            if (parameter is InterpretationSelection interpretation)
            {
                // Reset is called on the selection before it goes back to the unselected list, and
                // it is rewrapped so that its enabled flag is recomputed from the current devices.
                interpretation.Reset();
                var wrapper = CreateInterpretationWrapper(interpretation);
                UnselectedInterpretations.Add(wrapper);
                OrderUnselectedInterpretations();
            }

            if (parameter is SkinConcern concern)
            {
                var wrapper = CreateConcernWrapper(concern);
                UnselectedConcerns.Add(wrapper);
                OrderUnselectedConcerns();
            }
            // Runs for any argument. No reorder is needed because removing an item keeps the
            // remaining items in order.
            SelectedItems.Remove(parameter);
        }

        ProfileSelectionWrapper<InterpretationSelection> CreateInterpretationWrapper(
            InterpretationSelection interpretation)
        {
            // Enabled only when the identifier is measurable with the devices loaded from the
            // product settings.
            var isEnabled = interpretation.Identifier
                .IsMeasureableWithDevices(devices);
            return new ProfileSelectionWrapper<InterpretationSelection>(interpretation, isEnabled);
        }

        ProfileSelectionWrapper<SkinConcern> CreateConcernWrapper(
            SkinConcern concern)
        {
            var isEnabled = shownConcerns.Contains(concern);
            return new ProfileSelectionWrapper<SkinConcern>(concern, isEnabled);
        }

        void OrderUnselectedInterpretations()
        {
            // Sorts by interpretation identifier; assigning a new collection raises the property
            // change for the bound list.
            var ordered = UnselectedInterpretations
                .OrderBy(c => c.WrappedValue.Identifier);

            UnselectedInterpretations = new(ordered);
        }

        void OrderUnselectedConcerns()
        {
            var ordered = UnselectedConcerns
                .OrderBy(c => AttributeHelper.GetDisplayAttributeStringFromEnum(c.WrappedValue));

            UnselectedConcerns = new(ordered);
        }

        void OrderSelected()
        {
            var orderedSelected = SelectedItems
                .OrderBy(c => OrderSelectedByHelper(c));

            SelectedItems = new(orderedSelected);
        }

        /// <summary>
        /// Group rank for the selected list: interpretations first, concerns second, and any other
        /// type last.
        /// </summary>
        static int OrderSelectedByHelper(
            object obj)
        {
            if (obj is InterpretationSelection)
                return 0;
            if (obj is SkinConcern)
                return 1;
            else
                return 2;
        }
    }
}
