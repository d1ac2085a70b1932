using JALDATIX.ProbeFramework.Interfaces;
using JALDATIX.ProbeFramework.Serializables.MultiProbeAdapter;
using JALDATIX.ProbeFramework.ViewModel.MultiProbeAdapter;
using System.Collections.Generic;

namespace CutometerAnalysis
{
    /// <summary>
    /// Provides conversion methods for multi-probe adapter wrappers used in JALDATIX.ProbeFramework.
    /// </summary>
    /// <remarks>These methods simplify conversion from multi-probe adapter instances to their wrapper
    /// representations in JALDATIX.ProbeFramework-based applications.</remarks>
    internal static class MpaWrapperFactory
    {
        /// <summary>
        /// Converts a collection of MPA instances to a list of IMPAWrapper interfaces.
        /// </summary>
        /// <param name="mpas">An enumerable collection of MPA objects to convert. Cannot be null.</param>
        /// <returns>A list of IMPAWrapper implementations corresponding to the provided MPA instances. If the input collection is empty, the result will be an empty list.</returns>
        public static List<IMPAWrapper> WrapAll( IEnumerable<JALDATIX.MPA> mpas )
        {
            List<IMPAWrapper> wrappers = new List<IMPAWrapper>();
            // A null input collection throws here. Null entries are skipped, so the result can be
            // shorter than the input and its positions need not match.
            foreach( JALDATIX.MPA mpa in mpas )
            {
                IMPAWrapper wrapper = Wrap( mpa );
                if( wrapper != null )
                {
                    wrappers.Add( wrapper );
                }
            }

            return wrappers;
        }

        /// <summary>
        /// Converts an MPA instance into an IMPAWrapper implementation.
        /// </summary>
        /// <param name="mpa">The MPA instance to convert.</param>
        /// <returns>An IMPAWrapper instance based on the specified MPA, or null if the MPA is null.</returns>
        public static IMPAWrapper Wrap( JALDATIX.MPA mpa )
        {
            // Every call creates a new SimpleMPAWrapper, so wrapping the same MPA twice gives two
            // distinct wrapper objects.
            return mpa != null
                ? new SimpleMPAWrapper( mpa )
                : default;
        }
    }
}
