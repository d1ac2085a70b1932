using System;
using JALDATIX.HMath;

namespace JALDATIX.Algorithms.TMHex
{
    /// <summary>
    /// Calculates the standardized TEWL (sTEWL; according to ISO 231181). This class provides
    /// additional methods used by the TMHex for TEWL calculations
    /// </summary>
    public class sTEWL
    {
        /// <summary>
        /// Vapor pressure of water in the air.  This method returns the vapor pressure of H20
        /// in the air for the specified temperature and humidity level.
        /// </summary>
        /// <param name="T">Temperature (degree Celsius)</param>
        /// <param name="rH">Relative humidity (%, i.E. 0-100)</param>
        /// <returns>Pressure of H20 in the air (hPa)</returns>
        public static double VaporPressureH2O(double T, double rH)
        {
            // See http://en.wikipedia.org/wiki/Water_vapor#Vapor_pressure
            // Have to use the Antoine equation, since the dew point calculation is the
            // inverse of this.
            double a = 7.5;
            // Magnus-type constants: 6.1078 hPa is the saturation pressure at 0 °C, so T = 0 and
            // rH = 100 give exactly 6.1078 hPa.
            double b = 237.3;
            // Scales the saturation pressure linearly by rH/100; e.g. T = 20, rH = 50 gives about
            // 0.5 * 23.4 = 11.7 hPa. T = -237.3 divides by zero.
            return rH / 100d * 6.1078 * Math.Pow(10, a * T / (b + T));
        }

        /// <summary>
        /// Transforms the relative humidity (rH) to the corresponding water concentration in the air.
        /// </summary>
        /// <param name="T">Temperature (degree Celsius)</param>
        /// <param name="rH">Relative humidity (%, i.E. 0-100)</param>
        /// <returns>Concentration of H20 in air (g/m3)</returns>
        public static double Rh2Concentration(double T, double rH)
        {
            // -1 is overwritten on both branches below, so it is never returned.
            double result = -1;
            double R = 8.31446261815324; // m3 Pa K-1 mol-1
            double MH2O = 18.016; //  g mol-1
            // Humidity below machine epsilon is treated as dry air and returns exactly 0, skipping
            // the pressure formula.
            if (rH < Utils.MatlabEps(1d))
                result = 0;
            else
                result = 100d * MH2O / R * VaporPressureH2O(T, rH) / (273.15 + T);
            return result;
        }


        /// <summary>
        /// Diffusion resistance of water diffusion in air through a cylindrical cell leading directly out
        /// of the skin.  We need this resistance to correct (standardize) our measured TEWL value against
        /// variations of the diameter/length of the cell.  We are also adding the diffusion resistance through
        /// a sphere covered with skin at the end of the cell, in order to simulate a 'perfect' TEWL meter,
        /// quasi attached to the surface of the skin area under test.
        /// </summary>
        /// <param name="length">Cell length (m)</param>
        /// <param name="diameter">Cell diameter (m)</param>
        /// <param name="T_0">Average temperature, i.E. (T_amb+T_skin)/2</param>
        /// <param name="p">Air pressure (hPa) (default: 1013.25hPa)</param>
        /// <returns>Total diffusion resistance (s/m) and total diffusion length (m)</returns>
        public static Tuple<double,double> DiffusionResistanceH2O(double length, double diameter, double T_0, double p = 1013.25 )
        {
            // Resistance is length divided by diffusivity, so this coefficient (m2/s) sets the
            // unit s/m for both terms below.
            double d = DiffusionCoefficientH2OAir(T_0, p);
            // The end correction adds an effective length of pi*D/8; for D = 0.01 m that is about
            // 3.93 mm.
            double rl = Math.PI * diameter  / d/ 8; // Effective cell length is PI*D/8;
            double r1 = length / d; // Diffusion resistance of cell in s/m
            double r = r1 + rl;     // Total diffusion resistance, i.E. diffusion through cell + diffusion through spherical cap (pi/8 -> hemisphere)
            // Same geometry as r without the division by d, so r equals d0/d.
            double d0 = length + Math.PI * diameter / 8;//Total diffusion length,



            return new Tuple<double, double>(r, d0);

        }

        /// <summary>
        /// Calculates the diffusion coefficient of water (H2O) in Air.
        /// </summary>
        /// <param name="T">Average skin temperature in Cell (degree Celsius)</param>
        /// <param name="P">Air pressure + Cell Vacuum (default: 1006.1hPa).</param>  
        /// <returns>H2O/Air diffusion coefficient (in m2/s)</returns>
        public static double DiffusionCoefficientH2OAir(double T, double P = 1006.1 )
        {
            // Scales a 25 °C reference of 2.49e-5 m2/s by 1.007 per kelvin and inversely with
            // pressure; at 25 °C and 1013 hPa it returns exactly 2.49e-5. P = 0 divides by zero.
            return 1013.0 / P * 2.49e-5 * Math.Pow(1.007, T - 25);
        }


        /// <summary>
        /// Calculation of StandardizedTEWL (sTEWL; according to ISO 231181)
        /// </summary>
        /// <param name="diameter">TEWL probe sensor diameter (m)</param>
        /// <param name="length">TEWL probe sensor length (m)</param>
        /// <param name="cH20Skin">H2O concentration at the skin surface (g/m^3)</param>
        /// <param name="T_skin">Skin temperature (°C)</param>
        /// <param name="T_amb">Ambient temperature (°C)</param>
        /// <param name="rH_amb">Relative humidity (%)</param>
        /// <param name="p">Air pressure, added inside vacuum of probe(hPa) (default: 1013hPa))</param>
        /// <returns>standardized TEWL (sTEWL) value in g/(m2*h)</returns>
        public static double StandardizedTEWL(double diameter, double length, double cH20Skin, double T_skin, double T_amb, double rH_amb, double p = 1013)
        {
         
            // Diffusivity is taken at the mean of skin and ambient temperature, not at either end
            // of the cell.
            double T0 = (T_skin + T_amb) / 2;

            // Diffusion resistance r1 (in s/m)
            Tuple<double, double> res = DiffusionResistanceH2O(length, diameter, T0, p);
            // Only the resistance is used; the diffusion length in Item2 is ignored here.
            double r = res.Item1;

            // Concentration of water molecules in open air, in g/m*3
            double cH20Air = sTEWL.Rh2Concentration(T_amb, rH_amb);

            // Flux = concentration difference / resistance in g/(m2*s), times 3600 for g/(m2*h). A
            // drier skin surface than ambient air gives a negative result.
            return 3600 / r * (cH20Skin - cH20Air);
        }
        /// <summary>
        /// Inverts VaporPressureH2O: finds the temperature where saturated air has this vapour
        /// pressure. rH = 0 gives log10(0) = -infinity.
        /// </summary>
        public static double DewPoint(double T, double rH)
        {
            //We just find the temperature at which air at
            //rH = 100% would have the same vapor pressure.

            double a = 7.5, b, c = 237.5, pv;

            pv = VaporPressureH2O(T, rH);
            b = Math.Log10(pv / 6.1078);
            // c here is 237.5, while VaporPressureH2O uses 237.3, so the round trip at rH = 100
            // does not return exactly T.
            return c * b / (a - b);
        }



    }
}
