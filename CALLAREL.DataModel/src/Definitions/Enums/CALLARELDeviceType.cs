/*
 * Identifies the probe or device type that made a measurement: probes get localized labels, and
 * the camera devices get fixed brand names.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CALLAREL.Localization;

namespace CALLAREL.DataModel.Definitions.Enums
{
    /// <summary>
    /// Stored in JSON by name; Undefined comes first, so it is value 0, the default of an unset
    /// field.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum CALLARELDeviceType
    {
        Undefined,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_MoistureProbe))]
        MoistureProbe,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_ElasticityProbe))]
        ElasticityProbe,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_TEWLProbe))]
        TEWLProbe,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_SebumProbe))]
        SebumProbe,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_PigmentationProbe))]
        PigmentationProbe,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_TemperatureProbe))]
        TemperatureProbe,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_PhProbe))]
        PhProbe,
        /// <summary>
        /// These labels are literal strings and look the same in every language.
        /// </summary>
        [Display(Name = "Visioscope®")]
        Visioscope, 
        [Display(Name = "Visiopor®")]
        Visiopor, 
        [Display(Name = "VisioFace®")]
        Visioface,
        [Display(Name = "Multi Dermascope MDS")]
        MDS,
        [Display(Name = "Multi Dermascope MDS 3000")]
        MDS3k,
        /// <summary>
        /// Reuses the ElasticityProbe resource key, so both elasticity probes show the same label.
        /// </summary>
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_ElasticityProbe))]
        ElasticityProbeMini
    }
}
