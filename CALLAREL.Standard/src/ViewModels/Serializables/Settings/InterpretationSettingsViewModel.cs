/*
 * Wraps InterpretationSettings so its list of range configurations can be bound and replaced,
 * reading and writing straight through to the wrapped Settings object.
 */
using CALLAREL.DataModel.Serializables.Settings.Base;
namespace CALLAREL.Standard.ViewModels.Serializables.Settings
{
    using JALDATIX.Standard.Helpers;
    using CALLAREL.DataModel.Serializables.Settings;
    using System.Collections.Generic;

    public class InterpretationSettingsViewModel : ApplicationSettingsViewModelBase<InterpretationSettings>
    {
        public List<InterpretationRangeConfiguration> InterpretationConfigurations
        {
            get
            {
                return Settings.InterpretationConfigurations;
            }
            set
            {
                // Because lists are compared by content, an equal list raises no notification and
                // makes no OnSettingsValueChanged call. A differing list is stored as given, so
                // ReplaceSettings leaves both settings objects sharing one list.
                if (!EnumerableHelper.CheckIfEqualContent(InterpretationConfigurations, value))
                {
                    Settings.InterpretationConfigurations = value;
                    RaisePropertyChanged(() => InterpretationConfigurations);

                    OnSettingsValueChanged();
                }
            }
        }

        public InterpretationSettingsViewModel(InterpretationSettings settings) : base(settings)
        {
        }

        public override void ReplaceSettings(InterpretationSettings other)
        {
            InterpretationConfigurations = other.InterpretationConfigurations;
        }
    }
}
