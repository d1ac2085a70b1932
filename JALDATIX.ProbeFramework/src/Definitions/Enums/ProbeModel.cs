/*
 * Names the probe models a wrapper can report through its ProbeModel property; some entries are
 * variants of one instrument, such as Cutometer2mm to Cutometer8mm.
 */
namespace JALDATIX.ProbeFramework.Definitions.Enums
{
    public enum ProbeModel
    {
        /// <summary>
        /// Unknown is zero and so is the default value; values are implicit and sequential, so
        /// inserting a member renumbers those after it.
        /// </summary>
        Unknown,
        Colorimeter,
        ColorimeterFlex,
        Corneometer,
        Cutometer2mm,
        Cutometer4mm,
        Cutometer6mm,
        Cutometer8mm,
        Frictiometer,
        Glossymeter,
        Indentometer1mm,
        Indentometer2mm,
        Indentometer3mm,
        Indentometer5mm,
        Meibometer,
        Mexameter,
        PHmeter,
        Reviscometer,
        Sebumeter,
        Tewameter,
        TewameterInvitro,
        TewameterNano,
        TewameterPS,
        TewameterTriple,
        Thermometer,
        TewameterHex,
        ThermoHygrometer,
        CutometerMini,
    }
}
