/*
 * Seventeen internal static classes hold measurement presets as compile-time constants. Each
 * preset pairs a ProbeMeasurementMode with an interval, three counts, two ratios and a
 * StopEventType. Every class declares the same eight core members in the same order, from Mode
 * through Ratio2, so a caller switches presets by changing only the class name it reads from.
 * Presets 11 and 16 add members no other class has, so code that reads those members compiles only
 * against those two classes.
 */
using JALDATIX;

namespace CutometerAnalysis
{
    /// <summary>
    /// These presets are constants, so each value is copied into the code that uses it when that
    /// code is compiled. Members with the same name share a position across presets, which lets
    /// callers read any preset the same way.
    /// </summary>
    internal static class MeasurementPreset01
    {
        /// <summary>
        /// Presets 01, 04, 05, 06, 10, 12, 13 and 15 are identical. Changing one of them does not
        /// change the others.
        /// </summary>
        public const ProbeMeasurementMode Mode = ProbeMeasurementMode.Discrete;
        /// <summary>
        /// Interval is an int, so presets hold whole numbers only. Eleven of the seventeen presets
        /// use 5: every Discrete preset except 02, plus Continuous preset 11. The other six use 0.
        /// </summary>
        public const int Interval = 5;
        /// <summary>
        /// Count1 is 0 and Count2 is 1 in all seventeen presets, so branching on either of them
        /// gives the same path whichever preset is read.
        /// </summary>
        public const int Count1 = 0;
        public const int Count2 = 1;
        /// <summary>
        /// Ratio1 is a double built from a literal rather than from arithmetic, so an exact
        /// comparison such as Ratio1 == 0 is reliable here.
        /// </summary>
        public const double Ratio1 = 0d;
        public const int Count3 = 0;
        public const StopEventType StopEvent = StopEventType.None;
        /// <summary>
        /// Ratio2 ends the shared block. Any member declared after it exists only in the preset
        /// that declares it, as presets 11 and 16 show.
        /// </summary>
        public const double Ratio2 = 0d;
    }

    /// <summary>
    /// This is the only Discrete preset with Interval 0. In every other respect it matches preset
    /// 01.
    /// </summary>
    internal static class MeasurementPreset02
    {
        public const ProbeMeasurementMode Mode = ProbeMeasurementMode.Discrete;
        /// <summary>
        /// With Interval 0, this Discrete preset shares its Interval with Continuous presets 07,
        /// 08, 09, 16 and 17 rather than with the other Discrete presets.
        /// </summary>
        public const int Interval = 0;
        public const int Count1 = 0;
        public const int Count2 = 1;
        public const double Ratio1 = 0d;
        public const int Count3 = 0;
        public const StopEventType StopEvent = StopEventType.None;
        public const double Ratio2 = 0d;
    }

    /// <summary>
    /// This is the only preset with non-zero Ratio1, Count3 and Ratio2. Every other preset sets all
    /// three to zero.
    /// </summary>
    internal static class MeasurementPreset03
    {
        public const ProbeMeasurementMode Mode = ProbeMeasurementMode.Discrete;
        public const int Interval = 5;
        public const int Count1 = 0;
        public const int Count2 = 1;
        /// <summary>
        /// Ratio1 = 1 and Ratio2 = 5 here, so Ratio2 is five times Ratio1. Count3 = 6 is the
        /// largest count value in any preset.
        /// </summary>
        public const double Ratio1 = 1d;
        public const int Count3 = 6;
        public const StopEventType StopEvent = StopEventType.None;
        public const double Ratio2 = 5d;
    }

    internal static class MeasurementPreset04
    {
        /// <summary>
        /// Preset 04's eight values equal preset 01's, so code reading only the core members gets
        /// identical results from either class.
        /// </summary>
        public const ProbeMeasurementMode Mode = ProbeMeasurementMode.Discrete;
        public const int Interval = 5;
        public const int Count1 = 0;
        public const int Count2 = 1;
        public const double Ratio1 = 0d;
        public const int Count3 = 0;
        public const StopEventType StopEvent = StopEventType.None;
        public const double Ratio2 = 0d;
    }

    internal static class MeasurementPreset05
    {
        public const ProbeMeasurementMode Mode = ProbeMeasurementMode.Discrete;
        public const int Interval = 5;
        public const int Count1 = 0;
        public const int Count2 = 1;
        public const double Ratio1 = 0d;
        public const int Count3 = 0;
        public const StopEventType StopEvent = StopEventType.None;
        public const double Ratio2 = 0d;
    }

    internal static class MeasurementPreset06
    {
        public const ProbeMeasurementMode Mode = ProbeMeasurementMode.Discrete;
        public const int Interval = 5;
        public const int Count1 = 0;
        public const int Count2 = 1;
        public const double Ratio1 = 0d;
        public const int Count3 = 0;
        public const StopEventType StopEvent = StopEventType.None;
        public const double Ratio2 = 0d;
    }

    internal static class MeasurementPreset07
    {
        /// <summary>
        /// Every Continuous preset except 11 uses Interval 0.
        /// </summary>
        public const ProbeMeasurementMode Mode = ProbeMeasurementMode.Continuous;
        /// <summary>
        /// Preset 07's eight values match 08, 09 and 17 exactly, and match 16 apart from 16's extra
        /// flags. A change meant for all of these Continuous presets has to be repeated in each
        /// class.
        /// </summary>
        public const int Interval = 0;
        public const int Count1 = 0;
        public const int Count2 = 1;
        public const double Ratio1 = 0d;
        public const int Count3 = 0;
        public const StopEventType StopEvent = StopEventType.None;
        public const double Ratio2 = 0d;
    }

    internal static class MeasurementPreset08
    {
        public const ProbeMeasurementMode Mode = ProbeMeasurementMode.Continuous;
        public const int Interval = 0;
        public const int Count1 = 0;
        public const int Count2 = 1;
        public const double Ratio1 = 0d;
        public const int Count3 = 0;
        public const StopEventType StopEvent = StopEventType.None;
        public const double Ratio2 = 0d;
    }

    internal static class MeasurementPreset09
    {
        public const ProbeMeasurementMode Mode = ProbeMeasurementMode.Continuous;
        public const int Interval = 0;
        public const int Count1 = 0;
        public const int Count2 = 1;
        public const double Ratio1 = 0d;
        public const int Count3 = 0;
        public const StopEventType StopEvent = StopEventType.None;
        public const double Ratio2 = 0d;
    }

    internal static class MeasurementPreset10
    {
        public const ProbeMeasurementMode Mode = ProbeMeasurementMode.Discrete;
        public const int Interval = 5;
        public const int Count1 = 0;
        public const int Count2 = 1;
        public const double Ratio1 = 0d;
        public const int Count3 = 0;
        public const StopEventType StopEvent = StopEventType.None;
        public const double Ratio2 = 0d;
    }

    /// <summary>
    /// This is the only Continuous preset with Interval 5. It is also the only one that declares
    /// TimeoutSeconds, EnableFlag and RetryCount.
    /// </summary>
    internal static class MeasurementPreset11
    {
        /// <summary>
        /// Apart from Mode, preset 11's core members equal those of the identical Discrete presets
        /// such as 01. Code that ignores Mode cannot tell them apart.
        /// </summary>
        public const ProbeMeasurementMode Mode = ProbeMeasurementMode.Continuous;
        public const int Interval = 5;
        public const int Count1 = 0;
        public const int Count2 = 1;
        public const double Ratio1 = 0d;
        public const int Count3 = 0;
        public const StopEventType StopEvent = StopEventType.None;
        public const double Ratio2 = 0d;
        /// <summary>
        /// Code that names MeasurementPreset11.TimeoutSeconds, EnableFlag or RetryCount stops
        /// compiling if the class name is switched to another preset. The values are 60 seconds,
        /// true and 10.
        /// </summary>
        public const int TimeoutSeconds = 60;
        public const bool EnableFlag = true;
        public const int RetryCount = 10;
    }

    internal static class MeasurementPreset12
    {
        public const ProbeMeasurementMode Mode = ProbeMeasurementMode.Discrete;
        public const int Interval = 5;
        public const int Count1 = 0;
        public const int Count2 = 1;
        public const double Ratio1 = 0d;
        public const int Count3 = 0;
        public const StopEventType StopEvent = StopEventType.None;
        public const double Ratio2 = 0d;
    }

    internal static class MeasurementPreset13
    {
        public const ProbeMeasurementMode Mode = ProbeMeasurementMode.Discrete;
        public const int Interval = 5;
        public const int Count1 = 0;
        public const int Count2 = 1;
        public const double Ratio1 = 0d;
        public const int Count3 = 0;
        public const StopEventType StopEvent = StopEventType.None;
        public const double Ratio2 = 0d;
    }

    internal static class MeasurementPreset14
    {
        /// <summary>
        /// Preset 14 starts with the same values as preset 01, and only StopEvent below sets it
        /// apart.
        /// </summary>
        public const ProbeMeasurementMode Mode = ProbeMeasurementMode.Discrete;
        public const int Interval = 5;
        public const int Count1 = 0;
        public const int Count2 = 1;
        public const double Ratio1 = 0d;
        public const int Count3 = 0;
        /// <summary>
        /// This is the only preset whose StopEvent is Spread. In every other respect it matches
        /// preset 01.
        /// </summary>
        public const StopEventType StopEvent = StopEventType.Spread;
        /// <summary>
        /// Ratio2 stays 0 here, so switching from preset 01 to 14 changes only what StopEvent
        /// reports.
        /// </summary>
        public const double Ratio2 = 0d;
    }

    internal static class MeasurementPreset15
    {
        /// <summary>
        /// Preset 15 is the last Discrete preset. Its eight values equal preset 01's, so the two
        /// are interchangeable for any reader of the core members.
        /// </summary>
        public const ProbeMeasurementMode Mode = ProbeMeasurementMode.Discrete;
        public const int Interval = 5;
        public const int Count1 = 0;
        public const int Count2 = 1;
        public const double Ratio1 = 0d;
        public const int Count3 = 0;
        public const StopEventType StopEvent = StopEventType.None;
        public const double Ratio2 = 0d;
    }

    /// <summary>
    /// This is the only preset that declares FlagA, FlagB and FlagC. All three are true.
    /// </summary>
    internal static class MeasurementPreset16
    {
        public const ProbeMeasurementMode Mode = ProbeMeasurementMode.Continuous;
        public const int Interval = 0;
        public const int Count1 = 0;
        public const int Count2 = 1;
        public const double Ratio1 = 0d;
        public const int Count3 = 0;
        public const StopEventType StopEvent = StopEventType.None;
        public const double Ratio2 = 0d;
        /// <summary>
        /// FlagA, FlagB and FlagC are bool constants, so a test such as if
        /// (MeasurementPreset16.FlagA) has its outcome fixed at compile time.
        /// </summary>
        public const bool FlagA = true;
        public const bool FlagB = true;
        public const bool FlagC = true;
    }

    internal static class MeasurementPreset17
    {
        /// <summary>
        /// Preset 17 repeats preset 07's values. Together with 08 and 09, that makes four
        /// Continuous presets with the same core and no extra members.
        /// </summary>
        public const ProbeMeasurementMode Mode = ProbeMeasurementMode.Continuous;
        public const int Interval = 0;
        public const int Count1 = 0;
        public const int Count2 = 1;
        public const double Ratio1 = 0d;
        public const int Count3 = 0;
        public const StopEventType StopEvent = StopEventType.None;
        public const double Ratio2 = 0d;
    }
}
