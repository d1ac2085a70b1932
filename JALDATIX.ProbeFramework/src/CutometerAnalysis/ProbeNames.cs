/*
 * Maps each ProbeModel value to two strings from StringTable: a display name and a short code.
 * Both methods are stateless switch expressions, so they can be called in any order. Several
 * hardware variants share one name entry, while the code mapping keeps some of them apart, so a
 * name alone does not tell you the exact model.
 */
using JALDATIX.ProbeFramework.Definitions.Enums;
using Strings;

namespace CutometerAnalysis
{
    /// <summary>
    /// Nothing is cached here. Every call asks StringTable again and passes its result through as
    /// is.
    /// </summary>
    internal static class ProbeNames
    {
        #region Localizations
        /// <summary>
        /// Returns the display name for a model. The four Cutometer sizes share LookupString04, and
        /// the four Indentometer sizes share LookupString07, so the name leaves out the size.
        /// Tewameter, TewameterNano, TewameterPS and TewameterHex share LookupString12, while
        /// TewameterInvitro and TewameterTriple each have their own entry. Any ProbeModel value not
        /// listed falls to the discard arm and gets LookupString17 instead of throwing.
        /// </summary>
        public static string GetProbeName(ProbeModel probeModel) =>
            probeModel switch
            {
                ProbeModel.Colorimeter => StringTable.LookupString01(),
                ProbeModel.ColorimeterFlex => StringTable.LookupString02(),
                ProbeModel.Corneometer => StringTable.LookupString03(),
                ProbeModel.Cutometer2mm => StringTable.LookupString04(),
                ProbeModel.Cutometer4mm => StringTable.LookupString04(),
                ProbeModel.Cutometer6mm => StringTable.LookupString04(),
                ProbeModel.Cutometer8mm => StringTable.LookupString04(),
                ProbeModel.Frictiometer => StringTable.LookupString05(),
                ProbeModel.Glossymeter => StringTable.LookupString06(),
                ProbeModel.Indentometer1mm => StringTable.LookupString07(),
                ProbeModel.Indentometer2mm => StringTable.LookupString07(),
                ProbeModel.Indentometer3mm => StringTable.LookupString07(),
                ProbeModel.Indentometer5mm => StringTable.LookupString07(),
                ProbeModel.Meibometer => StringTable.LookupString08(),
                ProbeModel.Mexameter => StringTable.LookupString09(),
                ProbeModel.PHmeter => StringTable.LookupString10(),
                ProbeModel.Sebumeter => StringTable.LookupString11(),
                ProbeModel.Tewameter => StringTable.LookupString12(),
                ProbeModel.TewameterInvitro => StringTable.LookupString13(),
                ProbeModel.TewameterNano => StringTable.LookupString12(),
                ProbeModel.TewameterPS => StringTable.LookupString12(),
                ProbeModel.TewameterTriple => StringTable.LookupString14(),
                ProbeModel.Thermometer => StringTable.LookupString15(),
                ProbeModel.TewameterHex => StringTable.LookupString12(),
                ProbeModel.ThermoHygrometer => StringTable.LookupString16(),
                _ => StringTable.LookupString17(),
            };

        /// <summary>
        /// Returns the short code for a model. The Cutometer sizes still share one entry
        /// (LookupString21), and so do the Indentometer sizes (LookupString24). Every Tewameter
        /// variant, though, has its own code, so Tewameter and TewameterNano give the same name but
        /// different codes. Unlisted values map to LookupString37. A new ProbeModel value needs an
        /// arm in both switches, or it quietly gets the fallback string.
        /// </summary>
        public static string GetProbeCode(ProbeModel probeModel) =>
            probeModel switch
            {
                ProbeModel.Colorimeter => StringTable.LookupString18(),
                ProbeModel.ColorimeterFlex => StringTable.LookupString19(),
                ProbeModel.Corneometer => StringTable.LookupString20(),
                ProbeModel.Cutometer2mm => StringTable.LookupString21(),
                ProbeModel.Cutometer4mm => StringTable.LookupString21(),
                ProbeModel.Cutometer6mm => StringTable.LookupString21(),
                ProbeModel.Cutometer8mm => StringTable.LookupString21(),
                ProbeModel.Frictiometer => StringTable.LookupString22(),
                ProbeModel.Glossymeter => StringTable.LookupString23(),
                ProbeModel.Indentometer1mm => StringTable.LookupString24(),
                ProbeModel.Indentometer2mm => StringTable.LookupString24(),
                ProbeModel.Indentometer3mm => StringTable.LookupString24(),
                ProbeModel.Indentometer5mm => StringTable.LookupString24(),
                ProbeModel.Meibometer => StringTable.LookupString25(),
                ProbeModel.Mexameter => StringTable.LookupString26(),
                ProbeModel.PHmeter => StringTable.LookupString27(),
                ProbeModel.Sebumeter => StringTable.LookupString28(),
                ProbeModel.Tewameter => StringTable.LookupString29(),
                ProbeModel.TewameterInvitro => StringTable.LookupString30(),
                ProbeModel.TewameterNano => StringTable.LookupString31(),
                ProbeModel.TewameterPS => StringTable.LookupString32(),
                ProbeModel.TewameterTriple => StringTable.LookupString33(),
                ProbeModel.Thermometer => StringTable.LookupString34(),
                ProbeModel.TewameterHex => StringTable.LookupString35(),
                ProbeModel.ThermoHygrometer => StringTable.LookupString36(),
                _ => StringTable.LookupString37(),
            };
        #endregion
    }
}
