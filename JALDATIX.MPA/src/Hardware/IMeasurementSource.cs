/*
 * Declares a source that yields JALDATIX.MPA items as an IEnumerable, and both of its flags
 * default to true.
 */
using System.Collections.Generic;
using Hardware;
namespace Hardware { 
    interface IMeasurementSource {
        IEnumerable<JALDATIX.MPA> GetMeasurements(bool open = true, bool detect = true);
    }
}
