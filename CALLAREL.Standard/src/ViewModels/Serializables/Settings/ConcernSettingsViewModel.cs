/*
 * Exposes a ConcernSettings object's four values as bindable properties that read and write
 * straight through to the wrapped Settings instance. Each setter writes only when the new value
 * differs from the stored one, then raises its own property change and calls
 * OnSettingsValueChanged, so listeners hear only real changes. ReplaceSettings copies another
 * settings object in through these same setters, so only the values that differ trigger
 * notifications.
 */
using CALLAREL.DataModel.Serializables.Settings.Base;
namespace CALLAREL.Standard.ViewModels.Serializables.Settings
{
    using JALDATIX.Standard.Helpers;
    using CALLAREL.DataModel.Definitions.Enums;
    using System.Collections.Generic;

    public class ConcernSettingsViewModel : ApplicationSettingsViewModelBase<DataModel.Serializables.Settings.ConcernSettings>
    {
        public bool UseConcerns
        {
            get
            {
                return Settings.UseConcerns;
            }
            set
            {
                if (value != Settings.UseConcerns)
                {
                    Settings.UseConcerns = value;
                    RaisePropertyChanged(() => UseConcerns);

                    OnSettingsValueChanged();
                }
            }
        }

        public List<SkinConcern> ShownConcerns
        {
            get
            {
                return Settings.ShownConcerns;
            }
            set
            {
                // The helper compares contents rather than references, so assigning a different
                // list with the same items changes nothing and raises nothing. When the contents
                // differ, the given list object itself becomes the stored one.
                if (!EnumerableHelper.CheckIfEqualContent(ShownConcerns, value))
                {
                    Settings.ShownConcerns = value;
                    RaisePropertyChanged(() => ShownConcerns);

                    OnSettingsValueChanged();
                }
            }
        }

        public bool ShowInformation
        {
            get
            {
                return Settings.ShowInformation;
            }
            set
            {
                if (value != Settings.ShowInformation)
                {
                    Settings.ShowInformation = value;
                    RaisePropertyChanged(() => ShowInformation);
                    
                    OnSettingsValueChanged();
                }
            }
        }

        public bool ShowRecommendation
        {
            get
            {
                return Settings.ShowRecommendation;
            }
            set
            {
                if (value != Settings.ShowRecommendation)
                {
                    Settings.ShowRecommendation = value;
                    RaisePropertyChanged(() => ShowRecommendation);
                    
                     OnSettingsValueChanged();
                }
            }
        }

        public ConcernSettingsViewModel(DataModel.Serializables.Settings.ConcernSettings settings) : base(settings)
        {
        }

        public override void ReplaceSettings(DataModel.Serializables.Settings.ConcernSettings other)
        {
            // Going through the setters keeps the wrapped Settings instance and fires a change
            // only for each value that actually differs. When ShownConcerns differs, both settings
            // objects end up sharing other's list object.
            UseConcerns = other.UseConcerns;
            ShownConcerns = other.ShownConcerns;
            ShowInformation = other.ShowInformation;
            ShowRecommendation = other.ShowRecommendation;
        }
    }
}
