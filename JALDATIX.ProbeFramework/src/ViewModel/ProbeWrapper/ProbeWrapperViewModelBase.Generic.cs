using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Interfaces;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using JALDATIX.Standard.Commands;

namespace JALDATIX.ProbeFramework.ViewModel.ProbeWrapper
{
    /// <summary>
    /// TProbeWrapper is the ProbeWrapper "subclass" which will be painted
    /// </summary>
    public abstract class ProbeWrapperViewModelBase<TProbeWrapper> 
        : ProbeWrapperViewModelBase
        where TProbeWrapper : ProbeWrapperBase
    {
        /// <summary>
        /// Property returning the ProbeWrapper Instance as the TProbeWrapper type
        /// </summary>
        public new TProbeWrapper ProbeWrapper
        {
            get
            {
                // "as" gives null instead of throwing when the stored wrapper is not a
                // TProbeWrapper, so readers of this property must allow for null.
                return base.ProbeWrapper as TProbeWrapper;
            }
        }

        /// <summary>
        /// Constructor. Passing the ProbeWrapper of TProbeWrapper type to the base
        /// </summary>
        public ProbeWrapperViewModelBase(TProbeWrapper probeWrapper)
            : base(probeWrapper)
        {

        }
    }
}
