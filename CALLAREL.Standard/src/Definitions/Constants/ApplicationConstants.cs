namespace CALLAREL.Standard.Definitions.Constants
{
    using System;
    using System.Linq;

    using MvvmCross;

    using CALLAREL.DataModel.Definitions.Enums;
    using CALLAREL.Standard.Containers;

    /// <summary>
    /// Holds application-wide identity strings, trial limits, product web API routes and
    /// compatibility tables. Several of these tables are static readonly fields, so they can only
    /// be assigned in a static constructor.
    /// </summary>
    public static class ApplicationConstants
    {
        #region Identification

        /// <summary>
        /// Specifies the global name of sca instances, needed to prevent multiple instances.
        /// </summary>
        public static readonly string MUTEX_NAME;
        /// <summary>
        /// This full name and the short form below are literal constants. Referencing assemblies
        /// bake them in at compile time, so changing them requires rebuilding those assemblies.
        /// </summary>
        public const string APPLICATION_NAME = "Skin Competence System";
        public const string APPLICATION_NAME_SHORT = "CALLAREL";
        /// <summary>
        /// The application and database version strings are compile-time constants. Consumers that
        /// compare against them pick up a change only after they are recompiled.
        /// </summary>
        public const string APPLICATION_VERSION = "1.2.1.10";
        public const string DATABASE_VERSION = "1.0.3";
        public const string PRODUCT_DATABASE_VERSION = "1.0.0";
        public const string COPYRIGHTYEAR = "2026";
        /// <summary>
        /// The accent colour of the layout until the user picks another.
        /// </summary>
        public const string DEFAULT_ACCENT_COLOR_CODE = "#B79838";
        public static readonly string COPYRIGHTYEAR_CURRENT;
        #endregion

        #region Cultures

        /// <summary>
        /// Lists the culture names the application accepts. Any culture not listed here is treated
        /// as unsupported.
        /// </summary>
        public static readonly string[] COMPATIBLE_CULTURES;
        #endregion

        #region Trial usage

        /// <summary>
        /// Sets the number of measurements allowed during trial use before a licence is required.
        /// </summary>
        public const int MAX_NUMBER_FREE_MEASUREMENTS = 10;
        #endregion

        #region Probes

        /// <summary>
        /// The names probes are reported under by the MDS 3000 (their model codes), which are also
        /// the keys of its measurement events.
        /// </summary>
        public const string CM_825_PROBE_ID = "CM 825";
        public const string TM_300_PROBE_ID = "TM 300";
        public const string SM_815_PROBE_ID = "SM 815";
        public const string MX_18_PROBE_ID = "MX 18";
        public const string ST_500_PROBE_ID = "ST 500";
        public const string PH_905_PROBE_ID = "PH 905";
        public const string CUTOMETER_DUO_PROBE_ID = "CTMini";
        #endregion

        #region WebAPI

        /// <summary>
        /// Because this is a const bool, branches that test it are resolved at compile time.
        /// </summary>
        public const bool USE_PRODUCTS = true;
        /// <summary>
        /// The endpoint constants below are relative paths that get appended to this base address.
        /// That is why the base must keep its trailing slash: without it, relative URI resolution
        /// would replace the last path segment.
        /// </summary>
        public const string PRODUCT_WEBAPI_URL = "https://callarel.products.example/";
        public const string PRODUCT_WEBAPI_TOKEN_ENDPOINT = "auth/token";
        public const string PRODUCT_WEBAPI_CHECKUPDATE_ENDPOINT = "productsource/checkupdate";
        public const string PRODUCT_WEBAPI_GETPRODUCTS_ENDPOINT = "productsource/getproducts";
        #endregion

        /// <summary>
        /// Readonly, so it is assigned once during type initialisation.
        /// </summary>
        public static readonly string LICENSE_PARAMETERS;
        /// <summary>
        /// The password of the trial counter, passed to the licence check with the parameters.
        /// </summary>
        public static readonly string PUBLIC_KEY;
        /// <summary>
        /// This is a mutable static field, so every reader shares whatever value was last assigned
        /// to it.
        /// </summary>
        public static int VISIOFACE_PREVIEW_SIZE;

        /// <summary>
        /// Readonly value that is fixed once the type has been initialised.
        /// </summary>
        public static readonly string LOADIMAGEPIN;

        /// <summary>
        /// Array of measure points that are compatible with face body analysis.
        /// </summary>
        public static readonly PhysicalMeasurePoint[] FACEBODYANALYSIS_COMPATIBLE_MEASUREPOINTS;

        #region Incompatible measure points analysis

        /// <summary>
        /// Array of measure points that are incompatible with skin analysis type moisture.
        /// </summary>
        public static readonly PhysicalMeasurePoint[] MOISTURE_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;

        /// <summary>
        /// Array of measure points that are incompatible with skin analysis type melanin.
        /// </summary>
        public static readonly PhysicalMeasurePoint[] PIGMENTATION_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;

        /// <summary>
        /// Array of measure points that are incompatible with skin analysis type sebum.
        /// </summary>
        public static readonly PhysicalMeasurePoint[] SEBUM_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;

        /// <summary>
        /// Array of measure points that are incompatible with skin analysis type redness.
        /// </summary>
        public static readonly PhysicalMeasurePoint[] REDNESS_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;

        /// <summary>
        /// Array of measure points that are incompatible with skin analysis type temperature.
        /// </summary>
        public static readonly PhysicalMeasurePoint[] TEMPERATURE_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;

        /// <summary>
        /// Array of measure points that are incompatible with skin analysis type barrier.
        /// </summary>
        public static readonly PhysicalMeasurePoint[] BARRIER_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;

        /// <summary>
        /// Array of measure points that are incompatible with skin analysis type elasticity.
        /// </summary>
        public static readonly PhysicalMeasurePoint[] ELASTICITY_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;

        /// <summary>
        /// Array of measure points that are incompatible with skin analysis type pH.
        /// </summary>
        public static readonly PhysicalMeasurePoint[] PH_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;

        /// <summary>
        /// Array of measure points that are incompatible with skin analysis type spots.
        /// </summary>
        public static readonly PhysicalMeasurePoint[] SPOTS_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;

        /// <summary>
        /// Array of measure points that are incompatible with skin analysis type sebufix.
        /// </summary>
        public static readonly PhysicalMeasurePoint[] SEBUFIX_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;

        /// <summary>
        /// Array of measure points that are incompatible with skin analysis type desquamation.
        /// </summary>
        public static readonly PhysicalMeasurePoint[] DESQUAMATION_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;

        /// <summary>
        /// Array of measure points that are incompatible with skin analysis type porphyrin.
        /// </summary>
        public static readonly PhysicalMeasurePoint[] PORPHYRIN_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;

        /// <summary>
        /// Array of measure points that are incompatible with skin analysis type wrinkles.
        /// </summary>
        public static readonly PhysicalMeasurePoint[] WRINKLES_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;

        /// <summary>
        /// Array of measure points that are incompatible with skin analysis type pores.
        /// </summary>
        public static readonly PhysicalMeasurePoint[] PORES_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;
        #endregion

        /// <summary>
        /// Array of compatible skin analysis types for facial skintour type.
        /// </summary>
        public static readonly SkinAnalysisType[] FACIALSKINTOUR_COMPATIBLE_ANALYSES;

        /// <summary>
        /// Array of compatible skin analysis types for face body measurements type.
        /// </summary>
        public static readonly SkinAnalysisType[] FACEBODYMEASUREMENTS_COMPATIBLE_ANALYSES;

        /// <summary>
        /// Array of compatible skin analysis types for visioface type.
        /// </summary>
        public static readonly SkinAnalysisType[] VISIOFACE_COMPATIBLE_ANALYSES;

        /// <summary>
        /// Array of interpretation groups represents groups with at least one skin type.
        /// </summary>
        public static readonly SkinTypeInterpretationGroup[] INTERPRETATION_GROUPS;

        #region SkinTypes

        #region Product categories

        /// <summary>
        /// Array of product categories for facial skintour type.
        /// </summary>
        public static readonly ProductCategory[] FACIALSKINTOUR_PRODUCT_CATEGORIES;

        /// <summary>
        /// Array of product categories for visioface type.
        /// </summary>
        public static readonly ProductCategory[] VISIOFACE_PRODUCT_CATEGORIES;

        /// <summary>
        /// Array of product categories for sun protection counselling type.
        /// </summary>
        public static readonly ProductCategory[] SUNPROTECTIONCOUNSELLING_PRODUCT_CATEGORIES;

        /// <summary>
        /// Array of product categories for hair analysis type.
        /// </summary>
        public static readonly ProductCategory[] HAIRANALYSIS_PRODUCT_CATEGORIES;

        /// <summary>
        /// Array of product categories for VisioPor type.
        /// </summary>
        public static readonly ProductCategory[] VISIOPOR_PRODUCT_CATEGORIES;
        #endregion
        #endregion

        static ApplicationConstants()
        {
            MUTEX_NAME = APPLICATION_NAME;
            COPYRIGHTYEAR_CURRENT = DateTime.Now.Year.ToString();
            COMPATIBLE_CULTURES = new[] { "en-GB", "de-DE" };
            // No licence key is built into the program, so only the trial can run.
            LICENSE_PARAMETERS = string.Empty;
            PUBLIC_KEY = string.Empty;
            VISIOFACE_PREVIEW_SIZE = 800;
            LOADIMAGEPIN = "0000";

            FACEBODYANALYSIS_COMPATIBLE_MEASUREPOINTS = new[]
            {
                PhysicalMeasurePoint.Forehead, PhysicalMeasurePoint.EyeRegion, PhysicalMeasurePoint.Temple,
                PhysicalMeasurePoint.LeftCheek, PhysicalMeasurePoint.RightCheek, PhysicalMeasurePoint.Cheeks,
                PhysicalMeasurePoint.Chin, PhysicalMeasurePoint.NeckDecollete, PhysicalMeasurePoint.Chest,
                PhysicalMeasurePoint.Back, PhysicalMeasurePoint.Arms, PhysicalMeasurePoint.Hands,
                PhysicalMeasurePoint.Legs, PhysicalMeasurePoint.Feet
            };

            // Every skin analysis leaves out the scalp; those looking at sebum and the pores also
            // leave out the limbs.
            var scalp = new[] { PhysicalMeasurePoint.HairScalp };
            var scalpAndLimbs = new[]
            {
                PhysicalMeasurePoint.HairScalp, PhysicalMeasurePoint.Arms, PhysicalMeasurePoint.Hands,
                PhysicalMeasurePoint.Legs, PhysicalMeasurePoint.Feet
            };
            MOISTURE_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS = scalp;
            PIGMENTATION_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS = scalp;
            SEBUM_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS = scalpAndLimbs;
            REDNESS_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS = scalp;
            TEMPERATURE_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS = scalp;
            BARRIER_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS = scalp;
            ELASTICITY_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS = scalp;
            PH_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS = scalp;
            SPOTS_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS = scalp;
            SEBUFIX_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS = scalpAndLimbs;
            DESQUAMATION_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS = scalp;
            PORPHYRIN_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS = scalpAndLimbs;
            WRINKLES_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS = scalp;
            PORES_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS = scalpAndLimbs;

            FACIALSKINTOUR_COMPATIBLE_ANALYSES = new[]
            {
                SkinAnalysisType.Moisture, SkinAnalysisType.Barrier, SkinAnalysisType.Sebum, SkinAnalysisType.Elasticity,
                SkinAnalysisType.Redness, SkinAnalysisType.Pigmentation, SkinAnalysisType.Temperature,
                SkinAnalysisType.Microcirculation, SkinAnalysisType.PhValue, SkinAnalysisType.Pores, SkinAnalysisType.Spots,
                SkinAnalysisType.Wrinkles, SkinAnalysisType.CrowsFeet, SkinAnalysisType.Scaliness, SkinAnalysisType.Sebufix
            };
            FACEBODYMEASUREMENTS_COMPATIBLE_ANALYSES = FACIALSKINTOUR_COMPATIBLE_ANALYSES
                .Concat(new[] { SkinAnalysisType.FreeImageCapture, SkinAnalysisType.Porphyrin }).ToArray();
            VISIOFACE_COMPATIBLE_ANALYSES = new[]
            {
                SkinAnalysisType.Pores, SkinAnalysisType.Spots, SkinAnalysisType.Wrinkles, SkinAnalysisType.Complexion
            };

            // Pairs of values of one analysis, shown next to each other.
            INTERPRETATION_GROUPS = new[]
            {
                new SkinTypeInterpretationGroup(SkinTypeInterpretation.Pigmentation, SkinTypeInterpretation.PigmentationSkinTone),
                new SkinTypeInterpretationGroup(SkinTypeInterpretation.PoresCoarse, SkinTypeInterpretation.PoresFine),
                new SkinTypeInterpretationGroup(SkinTypeInterpretation.SpotsDistinct, SkinTypeInterpretation.SpotStructures),
                new SkinTypeInterpretationGroup(SkinTypeInterpretation.ScalinessAmount, SkinTypeInterpretation.ScalinessEvenness)
            };

            FACIALSKINTOUR_PRODUCT_CATEGORIES = new[]
            {
                ProductCategory.Cleansing, ProductCategory.Daycare, ProductCategory.Nightcare, ProductCategory.RefreshmentToning,
                ProductCategory.SupplementaryFacialCare, ProductCategory.NutritionalSupplement, ProductCategory.FacialTreatment,
                ProductCategory.OtherFacialCare, ProductCategory.MakeUpCosmetics
            };
            VISIOFACE_PRODUCT_CATEGORIES = FACIALSKINTOUR_PRODUCT_CATEGORIES;
            VISIOPOR_PRODUCT_CATEGORIES = FACIALSKINTOUR_PRODUCT_CATEGORIES;
            SUNPROTECTIONCOUNSELLING_PRODUCT_CATEGORIES = new[]
            {
                ProductCategory.SunProtection, ProductCategory.AfterSun, ProductCategory.SupplementarySunCare,
                ProductCategory.NutritionalSupplementSun
            };
            HAIRANALYSIS_PRODUCT_CATEGORIES = new[]
            {
                ProductCategory.Shampoo, ProductCategory.Conditioner, ProductCategory.IntensiveHairCare, ProductCategory.Styling,
                ProductCategory.NutritionalSupplementHair, ProductCategory.HairTreatment
            };
        }
    }
}
