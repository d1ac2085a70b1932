/*
 * Decides whether a ProfileInterpretation can be measured by one device type, or by at least one
 * device in a set. The single-device method holds the whole table as a nested switch. Its outer
 * arm picks the interpretation, and the inner switch lists the device types that can supply it.
 * The set-based method only asks the single-device method about each device in turn.
 * Interpretations not in the table, and devices not listed under an interpretation, give false.
 */
using CALLAREL.DataModel.Definitions.Enums;
using System.Collections.Generic;
using System.Linq;

namespace CALLAREL.DataModel.Extensions
{
    public static class ProfileInterpretationExtensions
    {
        public static bool IsMeasureableWithDevices(this ProfileInterpretation interpretation,
                                                     IEnumerable<CALLARELDeviceType>? devices)
        {
            // A null collection makes the conditional call yield null, and comparing with == true
            // turns that into false; an empty collection also gives false. Any stops at the first
            // device that qualifies.
            return devices?.Any(d => interpretation.IsMeasureableWithDevice(d)) == true;
        }

        public static bool IsMeasureableWithDevice(this ProfileInterpretation interpretation,
                                                    CALLARELDeviceType device)
        {
            // MDS is accepted for ten of the fourteen interpretations. Barrier, Microcirculation,
            // PhValue and Porphyrin each accept exactly one device type: TEWLProbe,
            // TemperatureProbe, PhProbe and Visiopor. For example, Sebum with Visioscope matches
            // its inner list and returns true, while Barrier with MDS reaches the inner default
            // and returns false. Visioface is listed under Pores, Complexion, Spots and Wrinkles
            // but not under ScalinessEvenness. The fourteen interpretations here are the same ones
            // that InterpretationSelectionFactory gives range lists for.
            return interpretation switch
            {
                ProfileInterpretation.Moisture => device switch
                {
                    CALLARELDeviceType.MoistureProbe or CALLARELDeviceType.MDS => true,
                    _ => false,
                },
                ProfileInterpretation.Barrier => device switch
                {
                    CALLARELDeviceType.TEWLProbe => true,
                    _ => false,
                },
                ProfileInterpretation.PigmentationSkinTone => device switch
                {
                    CALLARELDeviceType.PigmentationProbe or CALLARELDeviceType.MDS => true,
                    _ => false,
                },
                ProfileInterpretation.Redness => device switch
                {
                    CALLARELDeviceType.PigmentationProbe or CALLARELDeviceType.MDS => true,
                    _ => false,
                },
                ProfileInterpretation.Sebum => device switch
                {
                    CALLARELDeviceType.SebumProbe or CALLARELDeviceType.Visioscope or CALLARELDeviceType.MDS => true,
                    _ => false,
                },
                ProfileInterpretation.Elasticity => device switch
                {
                    CALLARELDeviceType.ElasticityProbe or CALLARELDeviceType.MDS => true,
                    _ => false,
                },
                ProfileInterpretation.Microcirculation => device switch
                {
                    CALLARELDeviceType.TemperatureProbe => true,
                    _ => false,
                },
                ProfileInterpretation.PhValue => device switch
                {
                    CALLARELDeviceType.PhProbe => true,
                    _ => false,
                },
                ProfileInterpretation.Pores => device switch
                {
                    CALLARELDeviceType.Visioscope or CALLARELDeviceType.Visioface or CALLARELDeviceType.MDS => true,
                    _ => false,
                },
                ProfileInterpretation.Complexion => device switch
                {
                    CALLARELDeviceType.Visioscope or CALLARELDeviceType.Visioface or CALLARELDeviceType.MDS => true,
                    _ => false,
                },
                ProfileInterpretation.Spots => device switch
                {
                    CALLARELDeviceType.Visioscope or CALLARELDeviceType.Visioface or CALLARELDeviceType.MDS => true,
                    _ => false,
                },
                ProfileInterpretation.Wrinkles => device switch
                {
                    CALLARELDeviceType.Visioscope or CALLARELDeviceType.Visioface or CALLARELDeviceType.MDS => true,
                    _ => false,
                },
                ProfileInterpretation.ScalinessEvenness => device switch
                {
                    CALLARELDeviceType.Visioscope or CALLARELDeviceType.MDS => true,
                    _ => false,
                },
                ProfileInterpretation.Porphyrin => device switch
                {
                    CALLARELDeviceType.Visiopor => true,
                    _ => false,
                },
                _ => false
            };
        }
    }
}
