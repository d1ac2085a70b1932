// Stand-in for the MDS 3000 measurement device: starts it from the command line.
using System;
using System.Threading;

namespace MdsDevice
{
    internal static class Program
    {
        /// <summary>
        /// MdsDevice.exe [--probe "CM 825=42.1,43.0"]... [--camera Visioscope=IMAGE]... [--serial S]
        /// [--firmware F] [--measurement-port 13000] [--imaging-port 13001]; then each probe id typed
        /// is that probe's turn.
        /// </summary>
        private static void Main(string[] args)
        {
            using (var device = new MdsDeviceServer(MdsDeviceOptions.Parse(args)))
            {
                Console.WriteLine($"MDS 3000 stand-in on 127.0.0.1:{device.MeasurementPort} (probes) and 127.0.0.1:{device.ImagingPort} (cameras); type a probe id to measure with it.");
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    device.MeasureAsync(line.Trim()).Wait();
                }
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
