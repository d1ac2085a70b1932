/*
 * Wraps the list of interpretation range configurations as one settings object. Equality against
 * the base type casts first and then compares only the configuration lists through
 * CheckIfEqualContent.
 */
using System;
using System.Collections.Generic;

using JALDATIX.Standard.Helpers;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using CALLAREL.DataModel.Serializables.Settings.Base;

namespace CALLAREL.DataModel.Serializables.Settings
{
    [Serializable]
    public class InterpretationSettings : ApplicationSettingsBase, IEquatable<InterpretationSettings>
    {
        #region Properties

        /// <summary>
        /// Gets or sets the interpretation configurations.
        /// </summary>
        public List<InterpretationRangeConfiguration> InterpretationConfigurations { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Leaves InterpretationConfigurations null, so a later Equals calls CheckIfEqualContent on
        /// a null list.
        /// </summary>
        public InterpretationSettings()
        {

        }

        public InterpretationSettings(List<InterpretationRangeConfiguration> interpretationConfigurations)
        {
            this.InterpretationConfigurations = interpretationConfigurations;
        }

        #endregion Constructors

        #region Methods

        /// <inheritdoc />
        public override bool Equals(ApplicationSettingsBase other)
        {
            var otherSettings = other as InterpretationSettings;
            // The cast gives null for null input or another settings subclass, which returns false
            // before the typed overload runs.
            return otherSettings != null && this.Equals(otherSettings);
        }

        /// <inheritdoc />
        public bool Equals(InterpretationSettings other)
        {
            // other must be non-null here.
            return this.InterpretationConfigurations.CheckIfEqualContent(other.InterpretationConfigurations);
        }

        #endregion Methods
    }
}
