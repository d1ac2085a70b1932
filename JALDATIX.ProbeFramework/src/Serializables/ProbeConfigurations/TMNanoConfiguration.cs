using System;

namespace JALDATIX.ProbeFramework.Serializables.ProbeConfigurations
{
    [Serializable]
    public class TMNanoConfiguration : TMBaseConfiguration
    {
        /// <summary>
        /// Default constructor of <see cref="TMNanoConfiguration"/>.
        /// </summary>
        public TMNanoConfiguration()
        {
            // There is no override here, so this repeats the base constructor's reset.
            base.ResetToDefault();
        }
    }
}
