using JALDATIX.Standard.Serializables;
using JALDATIX;

namespace JALDATIX.ProbeFramework.Interfaces
{
    /// <summary>
    /// Both members are get-only, so a sample's ambient data cannot be set through this interface.
    /// </summary>
    public interface IProbeSample : ISampleBase
    {
        #region Properties

        /// <summary>
        /// Stores the state of the environment.
        /// </summary>
        AmbientCondition? AmbientCondition { get; }

        /// <summary>
        /// State whether AmbientCondition data already queried.
        /// </summary>
        bool HasAmbientCondition { get; }

        #endregion Properties
    }
}
