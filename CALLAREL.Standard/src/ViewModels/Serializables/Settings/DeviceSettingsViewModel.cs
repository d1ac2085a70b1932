/*
 * Exposes the device values of one DeviceSettings object, held by the base as Settings, as
 * bindable properties. Every getter reads Settings and every setter writes it, so this class keeps
 * no copy of its own. An unequal value is stored, its property change is raised and then
 * OnSettingsValueChanged is called. VisioporParameterViewModel hands out a wrapper over the same
 * parameter object for editing its hue values. ReplaceSettings pulls another instance's values in
 * through the setters.
 */
using CALLAREL.DataModel.Serializables.Settings.Base;
namespace CALLAREL.Standard.ViewModels.Serializables.Settings
{
    using CALLAREL.DataModel.Definitions.Enums;

    public class DeviceSettingsViewModel : ApplicationSettingsViewModelBase<DataModel.Serializables.Settings.DeviceSettings>
    {
        /// <summary>
        /// Unsigned, so a timer can't be negative; zero passes through unchecked.
        /// </summary>
        public uint SebumTimer
        {
            get
            {
                return Settings.SebumTimer;
            }
            set
            {
                // The unsigned value is compared exactly, so assigning the current value raises
                // nothing.
                if (value != Settings.SebumTimer)
                {
                    Settings.SebumTimer = value;
                    RaisePropertyChanged(() => SebumTimer);

                    OnSettingsValueChanged();
                }
            }
        }

        public bool SyncPigmentationRedness
        {
            get
            {
                return Settings.SyncPigmentationRedness;
            }
            set
            {
                if (value != Settings.SyncPigmentationRedness)
                {
                    Settings.SyncPigmentationRedness = value;
                    RaisePropertyChanged(() => SyncPigmentationRedness);

                    OnSettingsValueChanged();
                }
            }
        }

        public PigmentationScale PigmentationScale
        {
            get
            {
                return Settings.PigmentationScale;
            }
            set
            {
                if (value != Settings.PigmentationScale)
                {
                    Settings.PigmentationScale = value;
                    RaisePropertyChanged(() => PigmentationScale);

                    OnSettingsValueChanged();
                }
            }
        }

        /// <summary>
        /// Like SebumTimer, any uint is accepted, and no upper limit is checked here.
        /// </summary>
        public uint SebufixTimer
        {
            get
            {
                return Settings.SebufixTimer;
            }
            set
            {
                if (value != Settings.SebufixTimer)
                {
                    Settings.SebufixTimer = value;
                    RaisePropertyChanged(() => SebufixTimer);

                    OnSettingsValueChanged();
                }
            }
        }

        public DataModel.Serializables.Settings.VisioporColorParameter VisioporParameter
        {
            get
            {
                return Settings.VisioporParameter;
            }
            // value must not be null, because its Equals is called before anything is compared.
            set
            {
                // Compared with the parameter's Equals. A change here raises no notification for
                // VisioporParameterViewModel.
                if (!value.Equals(Settings.VisioporParameter))
                {
                    // The passed object itself is stored, so later wrappers from
                    // VisioporParameterViewModel edit it, while wrappers made before this
                    // assignment keep editing the replaced object.
                    Settings.VisioporParameter = value;
                    RaisePropertyChanged(() => VisioporParameter);

                    OnSettingsValueChanged();
                }
            }
        }
        
        /// <summary>
        /// Each read builds a new wrapper, so bindings keep whichever instance they read. Edits
        /// through it raise only the wrapper's own changes and never OnSettingsValueChanged.
        /// </summary>
        public VisioporColorParameterViewModel VisioporParameterViewModel
        {
            get
            {
                // The wrapper holds the parameter object itself, so its hue edits land in
                // Settings.VisioporParameter without going through this class.
                return new VisioporColorParameterViewModel(Settings.VisioporParameter);
            }
        }

        public DeviceSettingsViewModel(DataModel.Serializables.Settings.DeviceSettings settings) : base(settings)
        {
        }

        /// <summary>
        /// Same setter path as the other settings: one settings change per differing value, none
        /// when all match.
        /// </summary>
        public override void ReplaceSettings(DataModel.Serializables.Settings.DeviceSettings other)
        {
            // The assignment order only sets the order of the reported changes, since no setter
            // here reads another's value.
            SebumTimer = other.SebumTimer;
            SebufixTimer = other.SebufixTimer;
            PigmentationScale = other.PigmentationScale;
            SyncPigmentationRedness = other.SyncPigmentationRedness;
            // When other's parameter differs, its object is stored as is, so afterwards both
            // settings share one instance and edits through either show in the other.
            VisioporParameter = other.VisioporParameter;
        }
    }
}
