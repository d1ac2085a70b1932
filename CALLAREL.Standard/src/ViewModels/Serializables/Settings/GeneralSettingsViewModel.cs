/*
 * Presents the general options of one GeneralSettings object, held by the base as Settings, as
 * bindable properties: four switches and the privacy policy address. Nothing is cached here,
 * because each getter reads Settings and each setter writes it. ReplaceSettings copies another
 * GeneralSettings in through the same setters, so a bulk replace and single edits report changes
 * the same way.
 */
using CALLAREL.DataModel.Serializables.Settings.Base;
namespace CALLAREL.Standard.ViewModels.Serializables.Settings
{
    using DataModel.Serializables.Settings;

    /// <summary>
    /// Every setter skips unchanged values, then raises its own property change before
    /// OnSettingsValueChanged.
    /// </summary>
    public class GeneralSettingsViewModel : ApplicationSettingsViewModelBase<GeneralSettings>
    {
        public bool UseAnimations
        {
            get
            {
                return Settings.UseAnimations;
            }
            set
            {
                if (value != Settings.UseAnimations)
                {
                    // The value is written before either notification, so handlers of both events
                    // read the new value from Settings.
                    Settings.UseAnimations = value;
                    RaisePropertyChanged(() => UseAnimations);

                    OnSettingsValueChanged();
                }
            }
        }

        public bool UseCustomerPictures
        {
            get
            {
                return Settings.UseCustomerPictures;
            }
            set
            {
                if (value != Settings.UseCustomerPictures)
                {
                    Settings.UseCustomerPictures = value;
                    RaisePropertyChanged(() => UseCustomerPictures);

                    OnSettingsValueChanged();
                }
            }
        }
       
        public bool UseAudioSignals
        {
            get
            {
                return Settings.UseAudioSignals;
            }
            set
            {
                if (value != Settings.UseAudioSignals)
                {
                    Settings.UseAudioSignals = value;
                    RaisePropertyChanged(() => UseAudioSignals);

                    OnSettingsValueChanged();
                }
            }
        }

        /// <summary>
        /// Any string is accepted, including null or empty, and its format isn't checked here.
        /// </summary>
        public string PrivacyPolicyUrl
        {
            get
            {
                return Settings.PrivacyPolicyUrl;
            }
            set
            {
                // String != compares by value, ordinal and case-sensitive, so a URL that differs
                // only in letter case counts as a change. Null and empty are different values.
                if(value != Settings.PrivacyPolicyUrl)
                {
                    // Strings are immutable, so keeping the caller's reference can't let outside
                    // code change the stored value.
                    Settings.PrivacyPolicyUrl = value;
                    RaisePropertyChanged(() => PrivacyPolicyUrl);

                    OnSettingsValueChanged();
                }
            }
        }

        public bool ShowDeviceHandlingInfo
        {
            get
            {
                return Settings.ShowDeviceHandlingInfo;
            }
            set
            {
                // A bool has only two values, so any assignment that passes this check flips the
                // flag.
                if (value != Settings.ShowDeviceHandlingInfo)
                {
                    Settings.ShowDeviceHandlingInfo = value;
                    RaisePropertyChanged(() => ShowDeviceHandlingInfo);

                    OnSettingsValueChanged();
                }
            }
        }

        /// <summary>
        /// The settings object is handed straight to the base constructor, and nothing is read or
        /// raised here.
        /// </summary>
        public GeneralSettingsViewModel(GeneralSettings settings) : base(settings)
        {
        }

        /// <summary>
        /// Assigned through the setters, so each differing value is reported on its own and an
        /// identical GeneralSettings reports nothing.
        /// </summary>
        public override void ReplaceSettings(GeneralSettings other)
        {
            // The values are assigned in declaration order, so listeners get the changes in this
            // order, and a differing PrivacyPolicyUrl is reported after the three switches.
            UseAnimations = other.UseAnimations;
            UseCustomerPictures = other.UseCustomerPictures;
            UseAudioSignals = other.UseAudioSignals;
            PrivacyPolicyUrl = other.PrivacyPolicyUrl;
            // ShowDeviceHandlingInfo is taken last, so its change, if any, is the final
            // OnSettingsValueChanged of a replace.
            ShowDeviceHandlingInfo = other.ShowDeviceHandlingInfo;
        }
    }
}
