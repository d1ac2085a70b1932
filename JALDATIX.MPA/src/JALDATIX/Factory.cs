/*
 * Builds the objects of this library: CreateAndInitMPA finds or opens an MPA on a serial port, and
 * CreateProbe turns an id read from the bus into the matching Probe subclass. The static mode
 * picks the id table: Default calls CreateProbeV1, Legacy CreateProbeV2 and Extended
 * CreateProbeV3, while Custom yields no probe. Each table is a chain of tests in which the first
 * match wins. The tests compare plain ints, so a number is found whether it is declared in
 * MeasurementId or SensorId. An id that no table knows gives null, which ProbeDetector leaves out
 * of its list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Resources;

namespace JALDATIX
{
    public class Factory
    {
        /// <summary>
        /// Fourteen ids. The numbers 15, 18, 33, 38 and 50 also occur in SensorId, and since
        /// comparisons are on ints, such a number matches either member.
        /// </summary>
        internal enum MeasurementId
        {
            Mid10 = 10,
            Mid15 = 15,
            Mid16 = 16,
            Mid18 = 18,
            Mid19 = 19,
            Mid20 = 20,
            Mid23 = 23,
            Mid33 = 33,
            Mid38 = 38,
            Mid45 = 45,
            Mid46 = 46,
            Mid47 = 47,
            Mid48 = 48,
            Mid50 = 50
        }

        /// <summary>
        /// Thirty-three ids from 1 to 73. Numbers not listed, such as 10 or 16, may appear only in
        /// MeasurementId.
        /// </summary>
        internal enum SensorId
        {
            Sensor1 = 1,
            Sensor2 = 2,
            Sensor3 = 3,
            Sensor4 = 4,
            Sensor5 = 5,
            Sensor6 = 6,
            Sensor7 = 7,
            Sensor8 = 8,
            Sensor9 = 9,
            Sensor11 = 11,
            Sensor12 = 12,
            Sensor13 = 13,
            Sensor14 = 14,
            Sensor15 = 15,
            Sensor17 = 17,
            Sensor18 = 18,
            Sensor24 = 24,
            Sensor27 = 27,
            Sensor33 = 33,
            Sensor38 = 38,
            Sensor41 = 41,
            Sensor50 = 50,
            Sensor52 = 52,
            Sensor54 = 54,
            Sensor60 = 60,
            Sensor61 = 61,
            Sensor63 = 63,
            Sensor65 = 65,
            Sensor66 = 66,
            Sensor67 = 67,
            Sensor68 = 68,
            Sensor71 = 71,
            Sensor73 = 73,
        }

        /// <summary>
        /// Builds a new list on every read. Enum.GetValues returns the members sorted by value, so
        /// the list runs 1, 2, 3 up to 73, and Cast&lt;int&gt; unboxes each member to its number.
        /// </summary>
        public static List<int> Sids {
            get {
                return Enum.GetValues(typeof(SensorId)).Cast<int>().ToList();
            }
        }

        /// <summary>
        /// Works the same way for MeasurementId: a fresh 14-entry list from 10 up to 50.
        /// </summary>
        public static List<int> Mids {
            get {
                return Enum.GetValues(typeof(MeasurementId)).Cast<int>().ToList();
            }
        }

        /// <summary>
        /// Chooses which id table CreateProbe uses; Custom has no table of its own.
        /// </summary>
        internal enum DispatchMode
        {
            Default = 0,
            Legacy = 1,
            Extended = 2,
            Custom = 3
        }

        /// <summary>
        /// Static, so one value is shared by every Factory and every thread. It starts as Default,
        /// the zero value, and each call to the Broadcast constructor puts it back to Default.
        /// </summary>
        internal static DispatchMode mode;
        /// <summary>
        /// Handed to every MPA this factory creates; it stays null with the parameterless
        /// constructor.
        /// </summary>
        private Broadcast m_broadcast;

        /// <summary>
        /// Leaves mode at whatever value it already holds.
        /// </summary>
        public Factory()
        {
        }

        /// <summary>
        /// Resets the shared mode to Default, so any other mode chosen earlier is lost whenever
        /// such a factory is built, for example by each ProbeDetector created with a Broadcast.
        /// </summary>
        public Factory(Broadcast broadcast)
        {
            m_broadcast = broadcast;
            mode = DispatchMode.Default;
        }

        /// <summary>
        /// Tries each port name from SerialPort.GetPortNames in turn and returns the first MPA that
        /// opens and finds at least one probe. Ports that fail or show no probe are closed and
        /// skipped, and null means that no port qualified. The one-argument call binds to the
        /// overload without optional parameters, because C# prefers a candidate that needs no
        /// default values.
        /// </summary>
        public MPA CreateAndInitMPA()
        {
            foreach ( string port in System.IO.Ports.SerialPort.GetPortNames()) {
                MPA mpa = CreateAndInitMPA(port);
                if (mpa != null)
                    return mpa;
            }
            return null;
        }

        /// <summary>
        /// Returns the MPA only when detection found a probe; an MPA with an empty ProbeList is
        /// closed and null is returned. Any exception is swallowed after an attempted Close whose
        /// own errors are also swallowed, so null stands for both no probe and failure.
        /// </summary>
        public MPA CreateAndInitMPA(string port)
        {
            MPA mpa = null;
            try
            {
                mpa = new MPA(port, m_broadcast);
                mpa.Open();
                mpa.DetectProbes();
                if (mpa.ProbeList.Any())
                    return mpa;
                mpa.Close();
                return null;
            }
            catch (Exception)
            {
                try
                {
                    mpa?.Close();
                }
                catch (Exception)
                {
                }
            }

            return null;
        }

        /// <summary>
        /// Unlike the overload above, this returns the MPA even with an empty ProbeList, and
        /// exceptions reach the caller after the port is closed. With open false the MPA comes back
        /// unopened and detect is ignored, because detection needs an open port.
        /// </summary>
        public MPA CreateAndInitMPA(string port, bool open = true, bool detect = true)
        {
            MPA mpa  = new MPA(port, m_broadcast);
            try
            {
                if (open)
                {
                    mpa.Open();
                    if (detect)
                    {
                        mpa.DetectProbes();
                    }
                }
                return mpa;
            }
            catch (Exception)
            {
                mpa?.Close();
                throw;
            }
        }

        /// <summary>
        /// mid is the byte ProbeDetector read, widened to int. Custom and any value outside the
        /// enum fall through to null.
        /// </summary>
        internal Probe CreateProbe(CKPort ckPort, int mid, string serialnumber, string versionnumber, byte address)
        {
            if (mode == DispatchMode.Default)
                return CreateProbeV1(ckPort, mid, serialnumber, versionnumber, address);
            if (mode == DispatchMode.Legacy)
                return CreateProbeV2(ckPort, mid, serialnumber, versionnumber, address);
            if (mode == DispatchMode.Extended)
                return CreateProbeV3(ckPort, mid, serialnumber, versionnumber, address);
            return null;
        }

        /// <summary>
        /// Default table, keyed mostly by MeasurementId numbers but also accepting the SensorId
        /// numbers 2, 3, 4, 9, 12, 15 and 18. For example, mid 23 and mid 2 both give a Sebumeter,
        /// while mid 1 gives null here although V2 maps it to a Corneometer.
        /// </summary>
        private Probe CreateProbeV1(CKPort ckPort, int mid, string serialnumber, string versionnumber, byte address)
        {
            if (mid == (int) MeasurementId.Mid16)
            {
                return new Corneometer(ckPort, mid, StringTable.Text028(), serialnumber,
                    versionnumber, address);
            }
            if (mid == (int) MeasurementId.Mid23 || mid == (int) SensorId.Sensor2)
            {
                return new Sebumeter(ckPort, mid, StringTable.Text029(), serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor4)
            {
                return new Cutometer(ckPort, mid, StringTable.Text030(), serialnumber, versionnumber, address);
            }
            // The mini Cutometer exists only under id 48, in this table and in V3.
            if (mid == (int) MeasurementId.Mid48)
            {
                return new CutometerMini(ckPort, mid, StringTable.Text031(), serialnumber, versionnumber,
                    address);
            }
            if (mid == (int) SensorId.Sensor12)
            {
                return new AirControl(ckPort, mid, StringTable.Text032(), serialnumber, versionnumber, address);
            }
            // 18 also equals Mid18, so this branch matches whichever enum the number is read
            // against.
            if (mid == (int) SensorId.Sensor18)
            {
                return new ThermoHygrometer(ckPort, mid, StringTable.Text033(), serialnumber, versionnumber, address);
            }
            if (mid == (int) MeasurementId.Mid19)
            {
                return new Mexameter(ckPort, mid, StringTable.Text034(), serialnumber, versionnumber, address);
            }
            if (mid == (int) MeasurementId.Mid47)
            {
                return new Glossymeter(ckPort, mid, StringTable.Text035(), serialnumber, versionnumber, address);
            }
            if (mid == (int) MeasurementId.Mid46)
            {
                return new Colormeter(ckPort, mid, StringTable.Text038(), serialnumber, versionnumber, address);
            }
            if (mid == (int) MeasurementId.Mid45 || mid == (int) SensorId.Sensor3)
            {
                return new Phmeter(ckPort, mid, StringTable.Text036(), serialnumber, versionnumber, address);
            }
            if (mid == (int) MeasurementId.Mid20)
            {
                return new Tewameter(ckPort, mid, StringTable.Text037(), serialnumber, versionnumber, address);
            }
            // Both 15 and 9 give a Thermometer; 15 also equals Mid15.
            if (mid == (int) SensorId.Sensor15 || mid == (int) SensorId.Sensor9)
            {
                return new Thermometer(ckPort, mid, StringTable.Text039(), serialnumber, versionnumber, address);
            }
            // Any other id, including 1, 5, 17 or 33, gives null under this table.
            return null;
        }


        /// <summary>
        /// Legacy table, keyed only by SensorId numbers, with one id per probe kind except the
        /// Indentometer. For example, mid 1 gives a Corneometer here, while mid 16, the V1
        /// Corneometer id, gives null.
        /// </summary>
        private Probe CreateProbeV2(CKPort ckPort, int mid, string serialnumber, string versionnumber, byte address)
        {
            if (mid == (int) SensorId.Sensor1)
            {
                return new Corneometer(ckPort, mid, StringTable.Text028(), serialnumber,
                    versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor2)
            {
                return new Sebumeter(ckPort, mid, StringTable.Text029(), serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor4)
            {
                return new Cutometer(ckPort, mid, StringTable.Text030(), serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor12)
            {
                return new AirControl(ckPort, mid, StringTable.Text032(), serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor17)
            {
                // Only V2 and V3 make an AirBoxProbe, and MPA.IsCutoDualAvailable needs one
                // alongside a Cutometer.
                return new AirBoxProbe(ckPort, mid, StringTable.Text040(), serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor18)
            {
                return new ThermoHygrometer(ckPort, mid, StringTable.Text033(), serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor6)
            {
                return new Mexameter (ckPort, mid, StringTable.Text034(), serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor27)
            {
                return new Glossymeter (ckPort, mid, StringTable.Text035(), serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor33)
            {
                // The Meibometer has a branch only in this table.
                return new Meibometer(ckPort, mid,
                    StringTable.Text041(), serialnumber, versionnumber,
                    address);
            }
            if (mid == (int) SensorId.Sensor9)
            {
                return new Thermometer(ckPort, mid, StringTable.Text039(), serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor3)
            {
                return new Phmeter(ckPort, mid, StringTable.Text036(), serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor24)
            {
                return new Frictiometer(ckPort, mid,
                    StringTable.Text042(), serialnumber, versionnumber,
                    address);
            }
            if (mid == (int) SensorId.Sensor5)
            {
                return new Tewameter(ckPort, mid, StringTable.Text037(), serialnumber, versionnumber, address);
            }
            // Ids 63, 68, 41, 54, 60 and 61 each give a separate Tewameter variant, each with its
            // own display text.
            if (mid == (int) SensorId.Sensor63)
            {
                return new TewameterHex(ckPort, mid, StringTable.Text043(), serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor68)
            {
                return new TewameterNano(ckPort, mid, StringTable.Text044(), serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor41)
            {
                return new TewameterTriple(ckPort, mid, StringTable.Text045(), serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor54)
            {
                return new InvitroTewameter(ckPort, mid, StringTable.Text046(), serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor60)
            {
                return new TewameterProviskin(ckPort, mid, StringTable.Text047(),
                    serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor61)
            {
                return new TewameterProbe(ckPort, mid, StringTable.Text048(), serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor8)
            {
                return new Colormeter(ckPort, mid, StringTable.Text038(), serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor71)
            {
                return new ColorimeterFlex(ckPort, mid, StringTable.Text049(), serialnumber, versionnumber, address);
            }
            // Ids 52, 65, 66 and 67 all build an Indentometer with the same display text; the
            // instances differ only by the mid each receives.
            if (mid == (int) SensorId.Sensor52)
            {
                return new Indentometer(ckPort, mid, StringTable.Text050(),
                    serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor65)
            {
                return new Indentometer(ckPort, mid, StringTable.Text050(),
                    serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor66)
            {
                return new Indentometer(ckPort, mid, StringTable.Text050(),
                    serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor67)
            {
                return new Indentometer(ckPort, mid, StringTable.Text050(),
                    serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor73)
            {
                // Like the Meibometer, SPFMonoProbe exists only in this table.
                return new SPFMonoProbe(ckPort, mid, StringTable.Text051(),
                    serialnumber, versionnumber, address);
            }
            // Unknown ids, including 16, 23 and 48, give null here.
            return null;
        }

        /// <summary>
        /// Extended table, the union of most V1 and V2 entries, where a probe kind listed in both
        /// accepts either id. So mid 16 or mid 1 gives a Corneometer, and mid 20 or mid 5 gives a
        /// Tewameter. Ids 33, 61 and 73, which V2 maps, and 15, which V1 maps, have no branch here
        /// and give null.
        /// </summary>
        private Probe CreateProbeV3(CKPort ckPort, int mid, string serialnumber, string versionnumber, byte address)
        {
            if (mid == (int) MeasurementId.Mid16 || mid == (int) SensorId.Sensor1)
            {
                return new Corneometer(ckPort, mid, StringTable.Text028(), serialnumber,
                    versionnumber, address);
            }
            if (mid == (int) MeasurementId.Mid23 || mid == (int) SensorId.Sensor2)
            {
                return new Sebumeter(ckPort, mid, StringTable.Text029(), serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor4)
            {
                return new Cutometer(ckPort, mid, StringTable.Text030(), serialnumber, versionnumber, address);
            }
            if (mid == (int) MeasurementId.Mid48)
            {
                return new CutometerMini(ckPort, mid, StringTable.Text031(), serialnumber, versionnumber,
                    address);
            }
            if (mid == (int) SensorId.Sensor12)
            {
                return new AirControl(ckPort, mid, StringTable.Text032(), serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor17)
            {
                return new AirBoxProbe(ckPort, mid, StringTable.Text040(), serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor18)
            {
                return new ThermoHygrometer(ckPort, mid, StringTable.Text033(), serialnumber, versionnumber, address);
            }
            // Either 19 or 6 gives a Mexameter, so both the V1 id and the V2 id are kept.
            if (mid == (int) MeasurementId.Mid19 || mid == (int) SensorId.Sensor6)
            {
                return new Mexameter(ckPort, mid, StringTable.Text034(), serialnumber, versionnumber, address);
            }
            if (mid == (int) MeasurementId.Mid47 || mid == (int) SensorId.Sensor27)
            {
                return new Glossymeter(ckPort, mid, StringTable.Text035(), serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor9)
            {
                return new Thermometer(ckPort, mid, StringTable.Text039(), serialnumber, versionnumber, address);
            }
            if (mid == (int) MeasurementId.Mid45 || mid == (int) SensorId.Sensor3)
            {
                return new Phmeter(ckPort, mid, StringTable.Text036(), serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor24)
            {
                return new Frictiometer(ckPort, mid,
                    StringTable.Text042(), serialnumber, versionnumber,
                    address);
            }
            if (mid == (int) MeasurementId.Mid20 || mid == (int) SensorId.Sensor5)
            {
                return new Tewameter(ckPort, mid, StringTable.Text037(), serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor63)
            {
                return new TewameterHex(ckPort, mid, StringTable.Text043(), serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor68)
            {
                return new TewameterNano(ckPort, mid, StringTable.Text044(), serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor41)
            {
                return new TewameterTriple(ckPort, mid, StringTable.Text045(), serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor54)
            {
                return new InvitroTewameter(ckPort, mid, StringTable.Text046(), serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor60)
            {
                return new TewameterProviskin(ckPort, mid, StringTable.Text047(),
                    serialnumber, versionnumber, address);
            }
            if (mid == (int) MeasurementId.Mid46 || mid == (int) SensorId.Sensor8)
            {
                return new Colormeter(ckPort, mid, StringTable.Text038(), serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor71)
            {
                return new ColorimeterFlex(ckPort, mid, StringTable.Text049(), serialnumber, versionnumber, address);
            }
            // As in V2, the four Indentometer ids share one display text.
            if (mid == (int) SensorId.Sensor52)
            {
                return new Indentometer(ckPort, mid, StringTable.Text050(),
                    serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor65)
            {
                return new Indentometer(ckPort, mid, StringTable.Text050(),
                    serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor66)
            {
                return new Indentometer(ckPort, mid, StringTable.Text050(),
                    serialnumber, versionnumber, address);
            }
            if (mid == (int) SensorId.Sensor67)
            {
                return new Indentometer(ckPort, mid, StringTable.Text050(),
                    serialnumber, versionnumber, address);
            }
            return null;
        }
    }
}
