// Stand-in for the MDS 3000 measurement device: what it is given at its start, from its command line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace MdsDevice
{
    /// <summary>
    /// --probe "CM 825=42.1,43.0" lists a probe (by the id the program knows it under) with its
    /// measurements in order; one measurement is the numbers of one sample, split by ':' where the
    /// sample has more than one (MX 18 melanin:erythema). --camera Visioscope=IMAGE lists a camera
    /// with the image it shows. Port 0 takes a free port.
    /// </summary>
    public class MdsDeviceOptions
    {
        public int MeasurementPort { get; set; } = 13000;
        public int ImagingPort { get; set; } = 13001;
        public string SerialNumber { get; set; }
        public string FirmwareVersion { get; set; }
        public Dictionary<string, List<double[]>> Probes { get; } = new Dictionary<string, List<double[]>>();
        public Dictionary<string, string> Cameras { get; } = new Dictionary<string, string>();

        public static MdsDeviceOptions Parse(params string[] args)
        {
            var options = new MdsDeviceOptions();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string value = args[i + 1];
                int split = value.IndexOf('=');
                switch (args[i])
                {
                    case "--probe":
                        options.Probes[value.Substring(0, split)] = value.Substring(split + 1).Split(',')
                            .Select(m => m.Split(':').Select(n => double.Parse(n, CultureInfo.InvariantCulture)).ToArray()).ToList();
                        break;
                    case "--camera":
                        options.Cameras[value.Substring(0, split)] = value.Substring(split + 1);
                        break;
                    case "--serial":
                        options.SerialNumber = value;
                        break;
                    case "--firmware":
                        options.FirmwareVersion = value;
                        break;
                    case "--measurement-port":
                        options.MeasurementPort = int.Parse(value);
                        break;
                    case "--imaging-port":
                        options.ImagingPort = int.Parse(value);
                        break;
                    default:
                        throw new ArgumentException("Unknown option " + args[i]);
                }
            }
            return options;
        }
    }
}
