using JALDATIX.ProbeFramework.Interfaces;
using JALDATIX.ProbeFramework.Serializables.MultiProbeAdapter;
using JALDATIX.ProbeFramework.ViewModel.MultiProbeAdapter;
using System.Collections.Generic;

namespace CutometerAnalysis
{
    internal static class MpaViewModelFactory
    {
        public static List<IMPAWrapperViewModel> ToViewModels( IEnumerable<IMPAWrapper> mpaWrappers )
        {
            List<IMPAWrapperViewModel> wrappers = new List<IMPAWrapperViewModel>();
            foreach( IMPAWrapper probeWrapper in mpaWrappers )
            {
                IMPAWrapperViewModel wrapper = ToViewModel( probeWrapper );
                if( wrapper != null )
                {
                    wrappers.Add( wrapper );
                }
            }

            return wrappers;
        }

        public static IMPAWrapperViewModel ToViewModel( IMPAWrapper mpaWrapper )
        {
            // Only SimpleMPAWrapper gets a view model. Any other IMPAWrapper implementation, or
            // null, yields null, and ToViewModels drops it.
            return mpaWrapper is SimpleMPAWrapper assessedmpaWrapper
                    ? new SimpleMPAWrapperViewModel( assessedmpaWrapper )
                    : default;
        }
    }
}
