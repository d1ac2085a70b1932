/*
 * This part of the partial class maps each settings section type to its storage key and to a
 * function that produces its defaults. Both generic methods look up typeof(TSettings) in that
 * table. A section type missing from the table makes the indexer throw KeyNotFoundException
 * instead of returning null.
 */
using System;
using System.Collections.Generic;
using MvvmCross;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.DataModel.Serializables.Settings.Base;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.Services;

namespace CALLAREL.Standard.Helpers
{
    public static partial class SettingsHelper
    {
        /// <summary>
        /// The storage key and the defaults of each settings section.
        /// </summary>
        private static readonly Dictionary<Type, (Setting Key, Func<ApplicationSettingsBase> Defaults)> Sections = new()
        {
            [typeof(GeneralSettings)] = (Setting.GeneralSettings, GetDefaultGeneralSettings),
            [typeof(ConcernSettings)] = (Setting.ConcernSettings, GetDefaultConcernSettings),
            [typeof(LayoutSettings)] = (Setting.LayoutSettings, GetDefaultLayoutSettings),
            [typeof(DeviceSettings)] = (Setting.DeviceSettings, GetDefaultDeviceSettings),
            [typeof(AnalysisSettings)] = (Setting.AnalysisSettings, GetDefaultAnalysisSettings),
            [typeof(InterpretationSettings)] = (Setting.InterpretationSettings, GetDefaultInterpretationSettings),
            [typeof(ProductSettings)] = (Setting.ProductSettings, GetDefaultProductSettings),
        };

        /// <summary>
        /// The stored section; null when nothing of that type is stored.
        /// </summary>
        public static TSettings LoadApplicationSetting<TSettings>() where TSettings : ApplicationSettingsBase
        {
            // The "as" cast also gives null when the service returns a value of some other
            // settings type for that key.
            return Mvx.IoCProvider.Resolve<ISettingsService>().GetSetting(Sections[typeof(TSettings)].Key) as TSettings;
        }

        public static TSettings GetDefaultSettings<TSettings>() where TSettings : ApplicationSettingsBase
        {
            // The function returns the base type. The cast throws InvalidCastException if the
            // function registered for a type builds a different section type.
            return (TSettings)Sections[typeof(TSettings)].Defaults();
        }
    }
}
