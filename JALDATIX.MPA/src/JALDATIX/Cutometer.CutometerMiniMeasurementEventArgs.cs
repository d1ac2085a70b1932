/*
 * Adds a fractional pressure for the mini Cutometer that hides the base class's int pressure.
 */
using System.Collections.Generic;

namespace JALDATIX
{
    public class CutometerMiniMeasurementEventArgs : CutometerMeasurementEventArgs
    {
        public double pressure { get; internal set; }

        internal CutometerMiniMeasurementEventArgs() : base()
        {
        }

        internal CutometerMiniMeasurementEventArgs(double offset) : base(offset)
        {
        }

        /// <summary>
        /// The base gets Math.Round of the pressure, so 12.5 becomes 12 and 13.5 becomes 14, while
        /// this class keeps the exact value.
        /// </summary>
        internal CutometerMiniMeasurementEventArgs(ProbeState state, int counter, double pressure, double measVal, List<byte> buffer) :
            base(counter, (int) (System.Math.Round(pressure)), measVal, state, buffer)
        {
            this.pressure = pressure;
        }
    }
}
