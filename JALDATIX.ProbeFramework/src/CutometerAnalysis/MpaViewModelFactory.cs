/*
 * Turns IMPAWrapper objects into view models, singly or as a list. The list method reuses the
 * single conversion and keeps only non-null results, so the output follows input order but can be
 * shorter than the input.
 */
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
            List<IMPAWrapperViewModel> viewModels = new List<IMPAWrapperViewModel>();
            // A null collection throws when enumerated, and an empty one gives an empty list.
            foreach( IMPAWrapper mpaWrapper in mpaWrappers )
            {
                IMPAWrapperViewModel viewModel = ToViewModel( mpaWrapper );
                if( viewModel != null )
                {
                    viewModels.Add( viewModel );
                }
            }

            // The caller receives a new list on every call.
            return viewModels;
        }

        public static IMPAWrapperViewModel ToViewModel( IMPAWrapper mpaWrapper )
        {
            // Only SimpleMPAWrapper gets a view model. Any other IMPAWrapper implementation, or
            // null, yields null, and ToViewModels drops it.
            return mpaWrapper is SimpleMPAWrapper simpleMpaWrapper
                    ? new SimpleMPAWrapperViewModel( simpleMpaWrapper )
                    : default;
        }
    }
}
