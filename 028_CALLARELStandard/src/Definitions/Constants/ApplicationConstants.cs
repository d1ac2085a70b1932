namespace CALLAREL.Standard.Definitions.Constants
{
    using System;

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
    }
}
