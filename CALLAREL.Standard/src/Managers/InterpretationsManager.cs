using System.Collections.Generic;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Standard.Helpers;

namespace CALLAREL.Standard.Managers
{
    /// <summary>
    /// Gives the interpretation ranges currently stored in the settings, so ranges saved in the
    /// interpretation manager apply to the next interpretation.
    /// </summary>
    public class InterpretationsManager
    {
        public List<InterpretationRangeConfiguration> GetCurrentInterpretations()
        {
            return SettingsHelper.LoadApplicationSetting<InterpretationSettings>().InterpretationConfigurations;
        }
    }
}
