/*
 * Builds the concrete measurement event-args object for a probe event from a generic type
 * argument, so callers name the event-args type they want rather than constructing it. Each method
 * takes the requested type, compares it by exact equality against a fixed set of known event-args
 * classes, and constructs the first match. The sample is narrowed with `as` to that class's sample
 * type, and the caller's event type and probe-state snapshot are passed through unchanged. An
 * unrecognised type argument yields null, so callers must check the result before raising or using
 * it.
 */
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Interfaces;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using System;

namespace CutometerAnalysis
{
    /// <summary>
    /// Stateless, so both factory methods can be called from any context without setup.
    /// </summary>
    internal static class ProbeEventArgsFactory
    {
        /// <summary>
        /// Returns the event args as the non-generic base; callers that need members of T must cast
        /// the result. For example, CreateSimpleEventArgs&lt;CL400MeasurementEventArgs,
        /// CL400Sample&gt;(type, s, snap) returns new CL400MeasurementEventArgs(type, s, snap),
        /// while a T outside the chain returns null.
        /// </summary>
        public static SimpleProbeMeasurementEventArgsBase CreateSimpleEventArgs<T, TType>( SimpleProbeMeasurementEventType type, TType sample, JALDATIX.ProbeState snapshot ) where T : SimpleProbeMeasurementEventArgsBase<TType> where TType : ProbeSampleBase
        {
            // Read once so every branch of the chain compares against the same Type instance.
            Type tType = typeof( T );
            // Matching is exact Type equality, so a subclass of a listed event-args type used as T
            // falls through to null. The sample is not null-checked here, and `as` gives null when
            // it is not the expected sample class, so the event args can be built with a null
            // sample.
            return tType == typeof( CM825MeasurementEventArgs )
                            ? new CM825MeasurementEventArgs( type, sample as CM825Sample, snapshot )
                            : tType == typeof( JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs.MX18MeasurementEventArgs )
                                ? new JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs.MX18MeasurementEventArgs( type, sample as MX18Sample, snapshot )
                                : tType == typeof( JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs.CL400MeasurementEventArgs )
                                    ? new JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs.CL400MeasurementEventArgs( type, sample as CL400Sample, snapshot )
                                    : tType == typeof( JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs.CL440MeasurementEventArgs )
                                        ? new JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs.CL440MeasurementEventArgs( type, sample as CL440Sample, snapshot )
                                        : tType == typeof( JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs.GL200MeasurementEventArgs )
                                            ? new JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs.GL200MeasurementEventArgs( type, sample as GL200Sample, snapshot )
                                            : tType == typeof( JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs.ST500MeasurementEventArgs )
                                                ? new JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs.ST500MeasurementEventArgs( type, sample as ST500Sample, snapshot )
                                                : tType == typeof( JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs.RTH100MeasurementEventArgs )
                                                    ? new JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs.RTH100MeasurementEventArgs( type, sample as RTH100Sample, snapshot )
                                                    : tType == typeof( JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs.PH905MeasurementEventArgs )
                                                        ? new JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs.PH905MeasurementEventArgs( type, sample as PH905Sample, snapshot )
                                                        : tType == typeof( JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs.IDM800MeasurementEventArgs )
                                                            ? new JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs.IDM800MeasurementEventArgs( type, sample as IDM800Sample, snapshot )
                                                            : tType == typeof( JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs.FR700MeasurementEventArgs )
                                                                ? new JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs.FR700MeasurementEventArgs( type, sample as FR700Sample, snapshot )
                                                                : tType == typeof( JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs.TMBaseMeasurementEventArgs )
                                                                    ? new JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs.TMBaseMeasurementEventArgs( type, sample as TMBaseSample, snapshot )
                                                                    : tType == typeof( JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs.TM330TMeasurementEventArgs )
                                                                        ? new JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs.TM330TMeasurementEventArgs( type, sample as TM330TSample, snapshot )
                                                                        : tType == typeof( JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs.TMNanoMeasurementEventArgs )
                                                                            ? new JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs.TMNanoMeasurementEventArgs( type, sample as TMNanoSample, snapshot )
                                                                            : tType == typeof( JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs.TMHexMeasurementEventArgs )
                                                                                ? new JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs.TMHexMeasurementEventArgs( type, sample as TMHexSample, snapshot )
                                                                                : default;
        }

        /// <summary>
        /// Advanced counterpart of CreateSimpleEventArgs that covers the SM815, MB560 and MPA580
        /// event-args types. The `class` constraint on TSample is what lets the `as` casts below
        /// compile.
        /// </summary>
        public static AdvancedProbeMeasurementEventArgsBase CreateAdvancedEventArgs<TArg, TSample>( AdvancedProbeMeasurementEventType type, TSample sample, JALDATIX.ProbeState snapshot ) where TArg : AdvancedProbeMeasurementEventArgsBase<TSample> where TSample : class, IProbeSample
        {
            // Read once so each comparison in the chain below uses the same Type instance.
            Type tType = typeof( TArg );
            // Unlike the simple variant, a null sample short-circuits to null before any type is
            // compared. If the sample is not null but TArg matches none of the three listed types,
            // the inner default also yields null.
            return sample != null
                ? tType == typeof( SM815MeasurementEventArgs )
                    ? new SM815MeasurementEventArgs( type, sample as SM815Sample, snapshot )
                    : tType == typeof( MB560MeasurementEventArgs )
                       ? new MB560MeasurementEventArgs( type, sample as MB560Sample, snapshot )
                       : tType == typeof( MPA580MeasurementEventArgs )
                            ? new MPA580MeasurementEventArgs( type, sample as MPA580Sample, snapshot )
                            : default
                : default;
        }
    }
}
