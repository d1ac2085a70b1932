/*
 * Gathers, as compile-time constants grouped per enum, the names of the
 * SkinTypeInterpretationRange and SkinTypeInterpretation members together with further spellings
 * of them. Being const, every value can serve as a switch case label or an attribute argument.
 */
namespace CALLAREL.DataModel.Definitions.Enums
{
    /// <summary>
    /// The identifiers under which the history stored interpretations and their ranges: the
    /// current names, and the older German, legacy and legacy-code forms they are read from.
    /// </summary>
    public static class SkinTypeStringLiterals
    {
        /// <summary>
        /// Range identifiers: all eight members have a current and a German form, only the Spots
        /// and Sebum members a legacy form, and only the three Sebum members a legacy code.
        /// </summary>
        public static class SkinTypeInterpretationRange
        {
            /// <summary>
            /// Taken with nameof, so these equal the enum member names and follow a rename; strings
            /// stored under an old member name would then no longer equal them.
            /// </summary>
            public const string MicrocirculationReduced = nameof(Enums.SkinTypeInterpretationRange.MicrocirculationReduced);
            public const string MicrocirculationNormal = nameof(Enums.SkinTypeInterpretationRange.MicrocirculationNormal);
            public const string SpotsFew = nameof(Enums.SkinTypeInterpretationRange.SpotsFew);
            public const string SpotsMedium = nameof(Enums.SkinTypeInterpretationRange.SpotsMedium);
            public const string SpotsPronounced = nameof(Enums.SkinTypeInterpretationRange.SpotsPronounced);
            public const string SebumOily = nameof(Enums.SkinTypeInterpretationRange.SebumOily);
            public const string SebumLowOil = nameof(Enums.SkinTypeInterpretationRange.SebumLowOil);
            public const string SebumBalanced = nameof(Enums.SkinTypeInterpretationRange.SebumBalanced);

            /// <summary>
            /// Fixed literals, unaffected by enum renames.
            /// </summary>
            public const string MicrocirculationReducedDE = "Mikrozirkulation reduziert";
            public const string MicrocirculationNormalDE = "Mikrozirkulation normal";
            public const string SpotsFewDE = "Wenige Flecken";
            public const string SpotsMediumDE = "Mittlere Flecken";
            public const string SpotsPronouncedDE = "Ausgeprägte Flecken";
            public const string SebumOilyDE = "Fettig";
            public const string SebumLowOilDE = "Fettarm";
            public const string SebumBalancedDE = "Ausgeglichen";

            /// <summary>
            /// The Microcirculation members have no entry in this group.
            /// </summary>
            public const string SpotsFewLegacy = "Spots few";
            public const string SpotsMediumLegacy = "Spots medium";
            public const string SpotsPronouncedLegacy = "Spots pronounced";
            public const string SebumOilyLegacy = "Sebum oily";
            public const string SebumLowOilLegacy = "Sebum low oil";
            public const string SebumBalancedLegacy = "Sebum balanced";

            public const string SebumOilyLegacyCode = "SEBUM_OILY";
            public const string SebumLowOilLegacyCode = "SEBUM_LOW_OIL";
            public const string SebumBalancedLegacyCode = "SEBUM_BALANCED";
        }

        /// <summary>
        /// Interpretation identifiers: each of the five members has only a current and a German
        /// form, no legacy ones.
        /// </summary>
        public static class SkinTypeInterpretation
        {
            /// <summary>
            /// As for ranges, nameof ties these to the enum member names.
            /// </summary>
            public const string PoresFine = nameof(Enums.SkinTypeInterpretation.PoresFine);
            public const string PoresCoarse = nameof(Enums.SkinTypeInterpretation.PoresCoarse);
            public const string SpotsDistinct = nameof(Enums.SkinTypeInterpretation.SpotsDistinct);
            public const string Wrinkles = nameof(Enums.SkinTypeInterpretation.Wrinkles);
            public const string Complexion = nameof(Enums.SkinTypeInterpretation.Complexion);

            public const string PoresFineDE = "Poren fein";
            public const string PoresCoarseDE = "Poren grob";
            public const string SpotsDistinctDE = "Flecken deutlich";
            public const string WrinklesDE = "Falten";
            public const string ComplexionDE = "Teint";
        }
    }
}
