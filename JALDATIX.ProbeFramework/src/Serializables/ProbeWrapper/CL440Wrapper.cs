/*
 * Adapts a ColorimeterFlex device to the simple-probe wrapper base and adds pass-through access to
 * the head-mounting and zero-offset state kept on the wrapped probe. Each raw measurement carries
 * six cylinder-head position and angle deltas, then X, Y and Z, then two panel spot values. The
 * colour path derives Lab, RGB and ITA from X, Y and Z with the same Colormeter helpers the plain
 * colorimeter uses. Zero-offset data is pushed into the device through SetZeroOffsetData. A
 * calibration result is reported with the probe's current ZeroOffsets and the state carried by the
 * event.
 */
#region Using directives

using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeCalibrationEventArgs;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;

using System;

#endregion

namespace JALDATIX.ProbeFramework.Serializables.ProbeWrapper
{
    [Serializable]
    [System.ComponentModel.DescriptionAttribute("Skin-Colorimeter Flex")]
    public class CL440Wrapper : SimpleProbeWrapperBase<ColorimeterFlex, CL440Configuration, CL440Sample, CL440MeasurementEventArgs, CL440CalibrationEventArgs>
    {
        #region Public properties

        public override ProbeModel ProbeModel => ProbeModel.ColorimeterFlex;

        /// <summary>
        /// These pending flags are not stored on the wrapper: the getters and setters forward
        /// straight to WrappedProbe, so a value set here is the value the probe holds, and no
        /// separate copy lives in this object.
        /// </summary>
        public bool IsSetCylinderHeadPending { get => WrappedProbe.IsSetCylinderHeadPending; set => WrappedProbe.IsSetCylinderHeadPending = value; }
        public bool IsSetConeHeadPending { get => WrappedProbe.IsSetConeHeadPending; set => WrappedProbe.IsSetConeHeadPending = value; }
        public bool IsReadLastZeroOffsetDateTimePending { get => WrappedProbe.IsReadLastZeroOffsetDateTimePending; set => WrappedProbe.IsReadLastZeroOffsetDateTimePending = value; }
        /// <summary>
        /// These are read-only views of the probe's head-mount state; the wrapper exposes no way to
        /// change them.
        /// </summary>
        public bool IsCylinderHeadMounted => WrappedProbe.IsCylinderHeadMounted;
        public bool IsConeHeadMounted => WrappedProbe.IsConeHeadMounted;

        /// <summary>
        /// Overrides the base value with the probe's cylinder-head zero-offset check date, read
        /// fresh on every access.
        /// </summary>
        public override DateTime? LastCheckCalDate => WrappedProbe.LastDateZeroOffsetCheckCalCylinder;

        #endregion

        #region Constructors

        public CL440Wrapper(ColorimeterFlex colormeter, ProbeType type, MPA mpa) : base(colormeter, type, mpa)
        {
            // Runs after the base constructor, so the wrapper starts with a default
            // CL440Configuration.
            CurrentConfiguration = new CL440Configuration();
        }

        #endregion

        #region Protected methods

        protected override ProbeErrorCode? GetProbeErrorCode(ProbeErrorEventArgs e)
        {
            // Each listed device error number maps to its own code; an unlisted number, for
            // example 13, returns null.
            switch (e.Error.ErrorCode)
            {
                case 9:
                    // ERROR_CL440_TOO_QUICK
                    return ProbeErrorCode.CL440_PressedTooQuickly;
                case 10:
                    // ERROR_CL440_THRESHOLD
                    return ProbeErrorCode.CL440_BeyondThreshold;
                case 11:
                    // ERROR_CL440_BRIGHTNESS
                    return ProbeErrorCode.CL440_BeyondBrightness;
                case 12:
                    // ERROR_CL440_OVERRUN
                    return ProbeErrorCode.CL440_Overrun;
                case 26:
                    // ERROR_CORE_WRONG_BYTES_CNT
                    return ProbeErrorCode.CL440_WrongAmountOfBytes;
                case 31:
                    //ERROR_CL440_CALIBRATION_FLAG_NOT_SET
                    return ProbeErrorCode.CL440_CalibrationFlagNotSet;
                default:
                    return null;
            }
        }

        #endregion

        protected override void Init()
        {

        }

        protected override void UpdateSerializableSimpleProbeProperties()
        {

        }

        /// <summary>
        /// Passes x, y, z and tolerance to the probe unchanged; readyToStart is false when omitted,
        /// and what it triggers is decided by the probe.
        /// </summary>
        public void SetZeroOffsetData(double x, double y, double z, double tolerance, bool readyToStart = false)
        {
            WrappedProbe.SetZeroOffset(x, y, z, tolerance, readyToStart);
        }

        #region Protected methods

        protected override CL440Sample AssembleProbeSample(SimpleProbeMeasureValueEventArgs e)
        {
            double x, y, z;

            // Value layout is indices 0 to 5 for the cylinder-head position and angle deltas, 6 to
            // 8 for X, Y, Z, and 9 and 10 for the panel spots, so Value needs at least 11 entries.
            var cylinderHeadPosDeltaC = e.MeasureValue.Value[0];
            var cylinderHeadPosDeltaY = e.MeasureValue.Value[1];
            var cylinderHeadPosDeltaZ = e.MeasureValue.Value[2];

            var cylinderHeadAngDeltaA = e.MeasureValue.Value[3];
            var cylinderHeadAngDeltaB = e.MeasureValue.Value[4];
            var cylinderHeadAngDeltaC = e.MeasureValue.Value[5];

            x = e.MeasureValue.Value[6];
            y = e.MeasureValue.Value[7];
            z = e.MeasureValue.Value[8];

            var panelSpot1 = e.MeasureValue.Value[9];
            var panelSpot2 = e.MeasureValue.Value[10];

            // Only X, Y and Z feed the colour conversions; the head deltas and panel spots pass
            // into the sample untouched apart from the float cast.
            Colormeter.XYZ2Lab(x, y, z, out var xLab, out var yLab, out var zLab);
            Colormeter.XYZ2RGB(x, y, z, out var r, out var g, out var b);
            Colormeter.LAB2ITA(xLab, zLab, out var ita);

            // The argument order must match CL440Sample: the colour values come first (Lab, ITA,
            // RGB, XYZ), then the three position deltas, the three angle deltas and the two panel
            // spots.
            return new CL440Sample((float)xLab, (float)yLab, (float)zLab, (float)ita, (byte)r, (byte)g, (byte)b, (float)x, (float)y, (float)z, (float)cylinderHeadPosDeltaC, (float)cylinderHeadPosDeltaY, (float)cylinderHeadPosDeltaZ, (float)cylinderHeadAngDeltaA, (float)cylinderHeadAngDeltaB, (float)cylinderHeadAngDeltaC, (float)panelSpot1, (float)panelSpot2);
        }

        protected override CL440CalibrationEventArgs AssembleCalibrationMeasurementArgs(CalibrationMeasurementEventArgs e)
        {
            throw new NotImplementedException();
        }

        protected override CL440CalibrationEventArgs AssembleCalibrationResultArgs(CalibrationResultEventArgs e)
        {
            // Null-conditional access means a null event or a null MeasureValue yields a null
            // state rather than an exception. The offsets always come from the probe's current
            // ZeroOffsets, not from the event.
            return new CL440CalibrationEventArgs(WrappedProbe.ZeroOffsets, e?.MeasureValue?.State);
        }

        #endregion
    }
}
