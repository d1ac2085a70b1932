using System;

namespace CALLAREL.DataModel.Serializables.Settings
{
    /// <summary>
    /// Hue band used for the porphyrine measurement, split by a separator value; no ordering
    /// between the three values is enforced.
    /// </summary>
    [Serializable]
    public class VisioporColorParameter : IEquatable<VisioporColorParameter>
    {
        /// <summary>
        ///     Gets or sets the lower hue range
        /// </summary>
        public int HueMin { get; set; }

        /// <summary>
        ///     Gets or sets the separator value for the hue range
        /// </summary>
        public int HueSeperator { get; set; }

        /// <summary>
        ///     Gets or sets the higher hue range
        /// </summary>
        public int HueMax { get; set; }

        /// <summary>
        /// All three values start at zero.
        /// </summary>
        public VisioporColorParameter()
        {
        }

        /// <summary>
        /// Stored as given, without range checks.
        /// </summary>
        public VisioporColorParameter(int hueMin, int hueSeperator, int hueMax)
        {
            this.HueMin = hueMin;
            this.HueSeperator = hueSeperator;
            this.HueMax = hueMax;
        }

        #region Methods

        /// <inheritdoc />
        public override string ToString()
        {
            // Omits HueMax, e.g. 10, 20, 30 prints as "10, 20".
            return string.Format("{0}, {1}", this.HueMin, this.HueSeperator);
        }

        /// <inheritdoc />
        public bool Equals(VisioporColorParameter other)
        {
            // All three values are compared, including HueMax, which ToString omits.
            return this.HueMin == other.HueMin && this.HueSeperator == other.HueSeperator && this.HueMax == other.HueMax;
        }

        #endregion
    }
}
