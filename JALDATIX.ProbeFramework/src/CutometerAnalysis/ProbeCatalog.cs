/*
 * Holds pairs of string constants, each pairing a probe model designation with the display label
 * for it. Nothing in the class maps one to the other, so a caller has to choose the matching pair
 * by name. Being const, each value is copied into the code that uses it when that code is
 * compiled.
 */
namespace CutometerAnalysis
{
    /// <summary>
    /// Model designations and display labels of the supported probes.
    /// </summary>
    internal static class ProbeCatalog
    {
        /// <summary>
        /// CK999 is the only model paired with the plain "undefined" label. Every other label names
        /// a product.
        /// </summary>
        public const string ModelCK999 = "CK999";
        public const string LabelUndefined = "undefined";
        public const string ModelCM825 = "CM 825";
        /// <summary>
        /// Several labels contain the registered sign ®, which is a non-ASCII character. Any exact
        /// comparison or display of these labels has to keep that character as written.
        /// </summary>
        public const string LabelCorneometer = "Corneometer®";
        public const string ModelMX18 = "MX 18";
        public const string LabelMexameter = "Mexameter®";
        public const string ModelTM300 = "TM 300";
        /// <summary>
        /// LabelTewameterTM300, LabelTewameterNano, LabelTewameterPS and LabelTewameterHex all hold
        /// the same text. A label therefore cannot tell these four models apart; only the model
        /// string does.
        /// </summary>
        public const string LabelTewameterTM300 = "Tewameter®";
        public const string ModelTMNano = "TM Nano";
        public const string LabelTewameterNano = "Tewameter®";
        public const string ModelVT310 = "VT 310";
        public const string LabelInvitroTewameter = "Invitro Tewameter®";
        public const string ModelPS = "PS";
        public const string LabelTewameterPS = "Tewameter®";
        public const string ModelTM330T = "TM 330T";
        /// <summary>
        /// This label differs from the shared Tewameter® text only by its suffix, so a comparison
        /// that matches on the prefix would also catch the other Tewameter models.
        /// </summary>
        public const string LabelTewameterTriple = "Tewameter® Triple";
        public const string ModelTMHex = "TM Hex";
        public const string LabelTewameterHex = "Tewameter®";
        public const string ModelSM815 = "SM 815";
        public const string LabelSebumeter = "Sebumeter®";
        public const string ModelMPA580 = "MPA 580";
        public const string LabelCutometer = "Cutometer®";
        public const string ModelCL400 = "CL 400";
        public const string LabelColorimeter = "Skin-Colorimeter";
        public const string ModelCL440 = "CL 440";
        public const string LabelColorimeterFlex = "Skin-Colorimeter Flex";
        public const string ModelGL200 = "GL 200";
        public const string LabelGlossymeter = "Skin-Glossymeter";
        public const string ModelST500 = "ST 500";
        public const string LabelThermometer = "Skin-Thermometer";
        public const string ModelPH905 = "PH 905";
        public const string LabelPHMeter = "Skin-pH-Meter®";
        public const string ModelIDM800 = "IDM 800";
        public const string LabelIndentometer = "Indentometer";
        public const string ModelFR700 = "FR 700";
        public const string LabelFrictiometer = "Frictiometer";
        public const string ModelMB560 = "MB 560";
        public const string LabelMeibometer = "Meibometer®";
        public const string ModelRTH100 = "RTH 100";
        public const string LabelThermoHygrometer = "ThermoHygrometer";
        /// <summary>
        /// Most designations put a space between the letters and the digits, but CTMini and CK999
        /// have none. Exact matches must use the text exactly as written here.
        /// </summary>
        public const string ModelCTMini = "CTMini";
        public const string LabelCutometerMini = "Cutometer® Mini";
    }
}
