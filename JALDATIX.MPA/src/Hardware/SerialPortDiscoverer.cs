/*
 * Treats every serial port the system lists as a possible MPA and keeps each one the factory turns
 * into an MPA.
 */
using JALDATIX;
using System.Collections.Generic;
using System.IO.Ports;

namespace Hardware
{
    internal class SerialPortDiscoverer : IMeasurementSource
    {
        internal static bool VerboseLogging;
        readonly JALDATIX.Factory _factory;

        public SerialPortDiscoverer(JALDATIX.Factory factory)
        {
            _factory = factory;
        }

        public System.Collections.Generic.IEnumerable<JALDATIX.MPA> GetMeasurements(bool open = true, bool detect = true)
        {
            List<JALDATIX.MPA> mpas = new List<JALDATIX.MPA>();

            string[] portNames = SerialPort.GetPortNames();

            foreach (string portName in portNames)
            {
                // A port that throws during creation is skipped, so one failing port does not stop
                // the scan of the rest.
                try
                {
                    JALDATIX.MPA mpa = _factory.CreateAndInitMPA(portName);

                    if (mpa != null)
                    {
                        mpas.Add(mpa);
                    }
                }
                catch
                {
                }
            }
            return mpas;
        }
    }
}
