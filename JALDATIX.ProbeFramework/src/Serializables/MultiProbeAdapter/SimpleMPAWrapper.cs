/*
 * Makes MPAWrapperBase instantiable, passing the MPA straight to its constructor.
 */
using System;

namespace JALDATIX.ProbeFramework.Serializables.MultiProbeAdapter
{
    [Serializable]
    public class SimpleMPAWrapper : MPAWrapperBase
    {
        public SimpleMPAWrapper(MPA mpa) : base(mpa)
        {

        }
    }
}
