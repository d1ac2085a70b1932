using System;

namespace CALLAREL.DataModel.Serializables.Settings.Base
{
    /// <summary>
    /// Common base so any settings type can be compared through one abstract Equals; each subclass
    /// returns false for another subclass.
    /// </summary>
    [Serializable]
    public abstract class ApplicationSettingsBase : IEquatable<ApplicationSettingsBase>
    {
        #region Methods

        /// <summary>
        /// Determines whether the specified <see cref="ApplicationSettingsBase"/> is equal to the current
        /// <see cref="ApplicationSettingsBase"/>.
        /// </summary>
        /// <param name="other">
        /// The <see cref="ApplicationSettingsBase"/> to compare with the current <see cref="ApplicationSettingsBase"/>.
        /// </param>
        /// <returns>
        /// <see langword="true" /> if the specified <see cref="ApplicationSettingsBase"/> is equal to the current
        /// <see cref="ApplicationSettingsBase"/>; otherwise, <see langword="false" />.
        /// </returns>
        public abstract bool Equals(ApplicationSettingsBase other);

        #endregion
    }
}
