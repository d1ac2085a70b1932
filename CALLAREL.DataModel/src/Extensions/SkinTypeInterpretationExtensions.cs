/*
 * Decides whether a skin interpretation can be measured with one device, or with any device in a
 * set, using a fixed table of interpretation-to-device pairs. The set check asks the single-device
 * check for each device and stops at the first match. Any pairing absent from the table, including
 * an interpretation with no arm, yields false.
 */
using CALLAREL.DataModel.Definitions.Enums;

// ReSharper disable once CheckNamespace
namespace CALLAREL.DataModel.Extensions
{
	public static class SkinTypeInterpretationExtensions
	{
		/// <summary>
		/// A null device list is treated like an empty one, and both give false.
		/// </summary>
		public static bool IsMeasureableWithDevices(
			this SkinTypeInterpretation interpretation,
			IEnumerable<CALLARELDeviceType>? devices)
		{
			// Any stops at the first match: for Moisture with TEWLProbe then MDS, TEWLProbe is
			// checked and fails, then MDS returns true and later devices are not inspected.
			return devices?.Any(d => interpretation.IsMeasureableWithDevice(d))
				?? false;
		}

		/// <summary>
		/// A pure lookup with no side effects, so the result depends only on the two enum values.
		/// </summary>
		public static bool IsMeasureableWithDevice(
			this SkinTypeInterpretation interpretation,
			CALLARELDeviceType device)
		{
			// The outer switch picks the interpretation and the inner switch lists the devices
			// that can measure it. MDS appears under most interpretations but not Barrier,
			// Temperature, Microcirculation, PhValue or Porphyrin. Visioface appears only under
			// the pore, complexion, spot and wrinkle entries, not under CrowsFeet. For example,
			// Redness with MDS is true, while Redness with TEWLProbe falls to the inner default
			// and is false. An interpretation with no outer arm hits the final discard and is
			// unmeasurable with every device, so a new enum value needs its own arm here.
			return interpretation switch
			{
				SkinTypeInterpretation.Moisture => device switch
				{
					CALLARELDeviceType.MoistureProbe => true,
					CALLARELDeviceType.MDS => true,
					_ => false,
				},
				SkinTypeInterpretation.Barrier => device switch
				{
					CALLARELDeviceType.TEWLProbe => true,
					_ => false,
				},
				SkinTypeInterpretation.Pigmentation => device switch
				{
					CALLARELDeviceType.PigmentationProbe => true,
					CALLARELDeviceType.MDS => true,
					_ => false,
				},
				SkinTypeInterpretation.PigmentationSkinTone => device switch
				{
					CALLARELDeviceType.PigmentationProbe => true,
					CALLARELDeviceType.MDS => true,
					_ => false,
				},
				SkinTypeInterpretation.Redness => device switch
				{
					CALLARELDeviceType.PigmentationProbe => true,
					CALLARELDeviceType.MDS => true,
					_ => false,
				},
				SkinTypeInterpretation.Sebum => device switch
				{
					CALLARELDeviceType.SebumProbe => true,
					CALLARELDeviceType.Visioscope => true,
					CALLARELDeviceType.MDS => true,
					_ => false,
				},
				SkinTypeInterpretation.SebumCombined => device switch
				{
					CALLARELDeviceType.SebumProbe => true,
					CALLARELDeviceType.Visioscope => true,
					CALLARELDeviceType.MDS => true,
					_ => false,
				},
				SkinTypeInterpretation.Elasticity => device switch
				{
					CALLARELDeviceType.ElasticityProbe => true,
					CALLARELDeviceType.MDS => true,
					_ => false,
				},
				SkinTypeInterpretation.Temperature => device switch
				{
					CALLARELDeviceType.TemperatureProbe => true,
					_ => false,
				},
				SkinTypeInterpretation.Microcirculation => device switch
				{
					CALLARELDeviceType.TemperatureProbe => true,
					_ => false,
				},
				SkinTypeInterpretation.PhValue => device switch
				{
					CALLARELDeviceType.PhProbe => true,
					_ => false,
				},
				SkinTypeInterpretation.PoresCoarse => device switch
				{
					CALLARELDeviceType.Visioscope => true,
					CALLARELDeviceType.Visioface => true,
					CALLARELDeviceType.MDS => true,
					_ => false,
				},
				SkinTypeInterpretation.PoresFine => device switch
				{
					CALLARELDeviceType.Visioscope => true,
					CALLARELDeviceType.Visioface => true,
					CALLARELDeviceType.MDS => true,
					_ => false,
				},
				SkinTypeInterpretation.PoresCombined => device switch
				{
					CALLARELDeviceType.Visioscope => true,
					CALLARELDeviceType.Visioface => true,
					CALLARELDeviceType.MDS => true,
					_ => false,
				},
				SkinTypeInterpretation.Complexion => device switch
				{
					CALLARELDeviceType.Visioscope => true,
					CALLARELDeviceType.Visioface => true,
					CALLARELDeviceType.MDS => true,
					_ => false,
				},
				SkinTypeInterpretation.SpotsDistinct => device switch
				{
					CALLARELDeviceType.Visioscope => true,
					CALLARELDeviceType.Visioface => true,
					CALLARELDeviceType.MDS => true,
					_ => false,
				},
				SkinTypeInterpretation.SpotStructures => device switch
				{
					CALLARELDeviceType.Visioscope => true,
					CALLARELDeviceType.Visioface => true,
					CALLARELDeviceType.MDS => true,
					_ => false,
				},
				SkinTypeInterpretation.Wrinkles => device switch
				{
					CALLARELDeviceType.Visioscope => true,
					CALLARELDeviceType.Visioface => true,
					CALLARELDeviceType.MDS => true,
					_ => false,
				},
				SkinTypeInterpretation.CrowsFeet => device switch
				{
					CALLARELDeviceType.Visioscope => true,
					CALLARELDeviceType.MDS => true,
					_ => false,
				},
				SkinTypeInterpretation.ScalinessAmount => device switch
				{
					CALLARELDeviceType.Visioscope => true,
					CALLARELDeviceType.MDS => true,
					_ => false,
				},
				SkinTypeInterpretation.ScalinessEvenness => device switch
				{
					CALLARELDeviceType.Visioscope => true,
					CALLARELDeviceType.MDS => true,
					_ => false,
				},
				SkinTypeInterpretation.SebufixSebum => device switch
				{
					CALLARELDeviceType.Visioscope => true,
					CALLARELDeviceType.MDS => true,
					_ => false,
				},
				SkinTypeInterpretation.FreeImageCapture => device switch
				{
					CALLARELDeviceType.Visioscope => true,
					CALLARELDeviceType.MDS => true,
					_ => false,
				},
				SkinTypeInterpretation.Porphyrin => device switch
				{
					CALLARELDeviceType.Visiopor => true,
					_ => false,
				},
				_ => false,
			};
		}
	}
}
