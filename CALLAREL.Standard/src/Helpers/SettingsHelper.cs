/*
 * Loads, saves and builds default values for the application's settings objects, which are stored
 * through the ISettingsService that MvvmCross resolves on each call. Each ApplicationSettingsBase
 * subtype is stored under its own Setting key, and SaveApplicationSetting maps an object's runtime
 * type back to that key. Most GetDefault methods first look for a settings file in the variant
 * settings folder and use hard-coded values only when that file is absent. The interpretation
 * defaults are built as one entry per combination of interpretation, category, age group and
 * measure point, with the ranges taken from InterpretationsHelper.
 */
using CALLAREL.DataModel.Serializables.Settings.Base;
using System.Collections.Generic;
using System.IO;
using System;
using System.Linq;
using System.Threading.Tasks;
using JALDATIX.Standard.Helpers;

using MvvmCross;
using Newtonsoft.Json;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Standard.Definitions.Constants;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.Services;

namespace CALLAREL.Standard.Helpers
{
    public static partial class SettingsHelper
    {
        /// <summary>
        /// The stored value is converted with "as bool?", so a missing value, a null or a value of
        /// any other type counts as false.
        /// </summary>
        public static bool IsAdvancedSettingsActive => Mvx.IoCProvider.Resolve<ISettingsService>().GetSetting(Setting.IsAdvancedSettingsActive)
            as bool? == true;

        /// <summary>
        /// The &amp;&amp; short-circuits, so the product settings are loaded only when advanced
        /// settings are active.
        /// </summary>
        public static bool IsProductRecommendationActive => IsAdvancedSettingsActive
            && LoadApplicationSetting<ProductSettings>().UseProductRecommendation;

        /// <summary>
        /// Runs the synchronous loader on a thread-pool thread, so it does the same work as
        /// LoadAllApplicationSettings.
        /// </summary>
        public async static Task<List<ApplicationSettingsBase>> LoadAllApplicationSettingsAsync()
        {
            return await Task.Run(LoadAllApplicationSettings);
        }

        public static List<ApplicationSettingsBase> LoadAllApplicationSettings()
        {
            ISettingsService settingsService = Mvx.IoCProvider.Resolve<ISettingsService>();
            List<ApplicationSettingsBase> loadedApplicationSettings = new List<ApplicationSettingsBase>();
            // These seven keys are the ones that SaveApplicationSetting can also write, so a
            // settings type added there needs its key added here as well.
            List<Setting> settingsList = new List<Setting>
            {
                Setting.GeneralSettings,
                Setting.ConcernSettings,
                Setting.LayoutSettings,
                Setting.DeviceSettings,
                Setting.AnalysisSettings,
                Setting.InterpretationSettings,
                Setting.ProductSettings,
            };
            IEnumerable<object> settings = settingsService.GetSettings(settingsList);
            foreach (var setting in settings)
            {
                // Values that are not ApplicationSettingsBase, including nulls, are skipped, so
                // the result can hold fewer than seven entries.
                if (setting is ApplicationSettingsBase application)
                {
                    loadedApplicationSettings.Add(application);
                }
            }

            return loadedApplicationSettings;
        }

        /// <summary>
        /// Returns null (the default for this reference type) when the file is missing or the JSON
        /// deserializes to null. Read or parse errors from File.ReadAllText or JsonConvert are not
        /// caught and reach the caller.
        /// </summary>
        public static TApplicationSetting? LoadApplicationSettingFromFile<TApplicationSetting>(string filepath) where TApplicationSetting : ApplicationSettingsBase
        {
            if (File.Exists(filepath))
            {
                var settings = JsonConvert.DeserializeObject<TApplicationSetting>(File.ReadAllText(filepath));
                if (settings is not null)
                {
                    return settings;
                }
            }

            return default(TApplicationSetting);
        }

        /// <summary>
        /// Wraps the synchronous batch save in Task.Run, so the caller can await it off the calling
        /// thread.
        /// </summary>
        public static Task SaveApplicationSettingsAsync(IEnumerable<ApplicationSettingsBase> settingsToSave)
        {
            return Task.Run(() => SaveApplicationSettings(settingsToSave));
        }

        /// <summary>
        /// Items are saved one at a time in enumeration order. An exception from one item stops the
        /// save of the items after it.
        /// </summary>
        public static void SaveApplicationSettings(IEnumerable<ApplicationSettingsBase> settingsToSave)
        {
            foreach (var setting in settingsToSave)
            {
                SaveApplicationSetting(setting);
            }
        }

        public static Task SaveApplicationSettingAsync(ApplicationSettingsBase applicationSetting)
        {
            return Task.Run(() => SaveApplicationSetting(applicationSetting));
        }

        /// <summary>
        /// Maps the runtime type of the object to its storage key. Type patterns also match
        /// subclasses, and the first matching arm wins.
        /// </summary>
        public static void SaveApplicationSetting(ApplicationSettingsBase applicationSetting)
        {
            ISettingsService settingsService = Mvx.IoCProvider.Resolve<ISettingsService>();
            // The cast on the discard arm makes the whole switch produce a nullable Setting, so
            // unknown types can be told apart.
            var enumSetting = applicationSetting switch
            {
                GeneralSettings => Setting.GeneralSettings,
                ConcernSettings => Setting.ConcernSettings,
                LayoutSettings => Setting.LayoutSettings,
                DeviceSettings => Setting.DeviceSettings,
                AnalysisSettings => Setting.AnalysisSettings,
                InterpretationSettings => Setting.InterpretationSettings,
                ProductSettings => Setting.ProductSettings,
                _ => (Setting?)null,
            };
            // Objects of any type not listed above are ignored without an error.
            if (!enumSetting.HasValue)
            {
                return;
            }

            settingsService.SetSetting(enumSetting.Value, applicationSetting);
        }

        /// <summary>
        /// Unlike the other defaults, the general defaults are never read from a variant file and
        /// are always built from these literals.
        /// </summary>
        public static GeneralSettings GetDefaultGeneralSettings()
        {
            bool useAnimations = true;
            bool useCustomerPictures = true;
            bool useAudioSignals = false;
            string privacyPolicyUrl = string.Empty;
            bool showDeviceHandlingInfo = true;
            return new GeneralSettings(useAnimations, useCustomerPictures, useAudioSignals, privacyPolicyUrl, showDeviceHandlingInfo);
        }

        public static ConcernSettings GetDefaultConcernSettings()
        {
            // A concern file in the variant settings folder takes precedence over the values
            // below.
            if(TryLoadSetting(out ConcernSettings settings, DefaultSettingsFilenames.Concern))
            {
                return settings;
            }

            bool useConcerns = true;
            // Every defined SkinConcern value is shown by default.
            List<SkinConcern> shownConcerns = Enum.GetValues(typeof(SkinConcern)).OfType<SkinConcern>().ToList();
            bool showInformation = true;
            bool showRecommendation = true;
            return new ConcernSettings(useConcerns, shownConcerns, showInformation, showRecommendation);
        }

        public static DeviceSettings GetDefaultDeviceSettings()
        {
            // A device file in the variant settings folder replaces all of the values below,
            // including the device names.
            if(TryLoadSetting(out DeviceSettings settings, DefaultSettingsFilenames.Device))
            {
                return settings;
            }

            uint sebumTimer = 15u;
            bool syncPigmentationRedness = false;
            PigmentationScale pigmentationScale = PigmentationScale.All;
            uint sebufixTimer = 15u;
            // These three values are passed to the constructor as they stand.
            var visioporParameter = new VisioporColorParameter(-45, 65, 150);

            // The device names are carried over from the currently stored device settings, so
            // restoring defaults resets only the timers, the pigmentation settings and the
            // Visiopor colours.
            var deviceSettings = LoadApplicationSetting<DeviceSettings>();
            // When no device settings are stored, the shorter constructor is used and no device
            // names are passed.
            if(deviceSettings is not null)
            {
                return new DeviceSettings(sebumTimer, syncPigmentationRedness, pigmentationScale, sebufixTimer, visioporParameter, deviceSettings.VisioscopeName, deviceSettings.VisioporName, deviceSettings.VisiofaceName);
            }

            return new DeviceSettings(sebumTimer, syncPigmentationRedness, pigmentationScale, sebufixTimer, visioporParameter);
        }

        public static LayoutSettings GetDefaultLayoutSettings()
        {
            // Layout defaults use the archive-based overload rather than the JSON file loader.
            if(TryLoadSetting(out LayoutSettings settings))
            {
                return settings;
            }

            var accentColorCode = ApplicationConstants.DEFAULT_ACCENT_COLOR_CODE;
            string? logoPath = null;
            var applicationTitle = ApplicationConstants.APPLICATION_NAME;
            string? instituteInfo = null;
            // Both eyecatcher paths come from FileStructureHelper, so the defaults follow its
            // folder layout.
            var eyecatcherVideoPath = FileStructureHelper.EyecatcherVideoFileNamePath;
            List<string> eyecatcherImagePaths = FileStructureHelper.EyecatcherImagesFileNamePaths;
            bool useEyecatcherVideo = true;

            return new LayoutSettings(accentColorCode, logoPath, applicationTitle, instituteInfo, eyecatcherVideoPath, eyecatcherImagePaths, useEyecatcherVideo);
        }

        /// <summary>
        /// Every analysis flag defaults to on. The explanation list is the combined set of the
        /// three per-source analysis lists.
        /// </summary>
        public static AnalysisSettings GetDefaultAnalysisSettings()
        {
            bool useFacialSkinTourAnalysis = true;
            List<SkinAnalysisType> facialSkinTourAnalysisTypes = ApplicationConstants.FACIALSKINTOUR_COMPATIBLE_ANALYSES.ToList();
            bool useFaceBodyMeasurementsAnalysis = true;
            List<SkinAnalysisType> faceBodyMeasurementsAnalysisTypes = ApplicationConstants.FACEBODYMEASUREMENTS_COMPATIBLE_ANALYSES.ToList();
            bool useVisioface = true;
            bool useVisiofaceMagnify = true;
            bool usePorphyrine = true;
            bool useSunProtection = true;
            bool useHairAnalysis = true;
            List<SkinAnalysisType> visiofaceAnalysisTypes = ApplicationConstants.VISIOFACE_COMPATIBLE_ANALYSES.ToList();
            bool showAnalysisExplanation = true;
            List<SkinAnalysisType> analysisTypesWithExplanations = GetAllDistinctAnalysisExplanations();
            bool showInterpretation = true;
            List<SkinTypeInterpretation> interpretationsToBeConsidered = GetAllDistinctInterpretations();
            bool showGeneralRecommendations = true;
            return new AnalysisSettings(useFacialSkinTourAnalysis, facialSkinTourAnalysisTypes, useFaceBodyMeasurementsAnalysis, faceBodyMeasurementsAnalysisTypes, useVisioface, useVisiofaceMagnify, visiofaceAnalysisTypes, usePorphyrine, useSunProtection, useHairAnalysis, showAnalysisExplanation, analysisTypesWithExplanations, showInterpretation, interpretationsToBeConsidered, showGeneralRecommendations);
        }

        /// <summary>
        /// Product recommendation defaults to off, so IsProductRecommendationActive stays false
        /// with these values even when advanced settings are active.
        /// </summary>
        public static ProductSettings GetDefaultProductSettings()
        {
            if (TryLoadSetting(out ProductSettings settings, DefaultSettingsFilenames.Product))
            {
                return settings;
            }

            bool useProductRecommendation = false;
            bool automaticOnlineUpdate = false;
            string onlineUpdateAccessCode = string.Empty;
            DateTime? lastOnlineUpdate = null;
            IEnumerable<CALLARELDeviceType> usedDevices = Enumerable.Empty<CALLARELDeviceType>();

            return new ProductSettings(useProductRecommendation, automaticOnlineUpdate, onlineUpdateAccessCode, lastOnlineUpdate, usedDevices);
        }

        /// <summary>
        /// A true result means only that the file exists. The out value is whatever
        /// LoadApplicationSettingFromFile returned for it, and the null-forgiving operator hides
        /// that this can be null.
        /// </summary>
        private static bool TryLoadSetting<TApplicationSetting>(out TApplicationSetting setting, string fileName) where TApplicationSetting : ApplicationSettingsBase
        {
            string settingFilePath = System.IO.Path.Combine(FileStructureHelper.VariantSettingsFolder, fileName);
            if (File.Exists(settingFilePath))
            {
                setting = LoadApplicationSettingFromFile<TApplicationSetting>(settingFilePath)!;
                return true;
            }
            else
            {
                setting = null;
                return false;
            }
        }

        /// <summary>
        /// Returns true only when the file exists and TryImportFromArchive yields a non-null
        /// object. Otherwise the caller falls back to the hard-coded layout values.
        /// </summary>
        private static bool TryLoadSetting(out LayoutSettings setting)
        {
            var settingFilePath = System.IO.Path.Combine(FileStructureHelper.VariantSettingsFolder, DefaultSettingsFilenames.Layout);
            if (File.Exists(settingFilePath))
            {
                var tryLoadedSetting = LayoutSettingsHelper.TryImportFromArchive(settingFilePath);
                if (tryLoadedSetting is not null)
                {
                    setting = tryLoadedSetting;
                    return true;
                }
            }

            setting = null;
            return false;
        }

        /// <summary>
        /// Distinct keeps the first occurrence of each value in list order. If the first list is A,
        /// B and the second is B, C, the result is A, B, C.
        /// </summary>
        public static List<SkinAnalysisType> GetAllDistinctAnalysisExplanations()
        {
            var analysis = ApplicationConstants.FACIALSKINTOUR_COMPATIBLE_ANALYSES.ToList();
            analysis.AddRange(ApplicationConstants.FACEBODYMEASUREMENTS_COMPATIBLE_ANALYSES.ToList());
            analysis.AddRange(ApplicationConstants.VISIOFACE_COMPATIBLE_ANALYSES.ToList());

            return analysis.Distinct().ToList();
        }

        /// <summary>
        /// Undefined is excluded, so it is never offered as an interpretation to consider.
        /// </summary>
        public static List<SkinTypeInterpretation> GetAllDistinctInterpretations()
        {
            List<SkinTypeInterpretation> allInterpretations = JALDATIX.Standard.Helpers.EnumHelper.GetAllValues<SkinTypeInterpretation>().ToList();
            // Enum values are unique, so List.Remove, which deletes only the first match, removes
            // Undefined completely.
            allInterpretations.Remove(SkinTypeInterpretation.Undefined);

            return allInterpretations;
        }

        /// <summary>
        /// Builds the Default interpretation settings. The interpretation ranges are populated from <see cref="InterpretationsHelper"/>
        /// </summary>
        public static InterpretationSettings GetDefaultInterpretationSettings()
        {
            // Each entry is one row of interpretation, category, age group and measure point with
            // its default value ranges.
            var defaultIntepretationRanges = new List<InterpretationRangeConfiguration>();

            // Rows are built for every defined AgeGroup value.
            var allAgesList = Enum.GetValues(typeof(AgeGroup)).OfType<AgeGroup>().ToList();


            // Each call builds a fresh sorted list without Undefined, and the per-analysis
            // incompatible points are then removed from it.
            List<PhysicalMeasurePoint> validMeasurepointsForMoisture = GetSortedMeasurePointsList().Except(ApplicationConstants.MOISTURE_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS).ToList();
            List<PhysicalMeasurePoint> validMeasurepointsForSebum = GetSortedMeasurePointsList().Except(ApplicationConstants.SEBUM_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS).ToList();
            List<PhysicalMeasurePoint> validMeasurepointsForSebuFix = GetSortedMeasurePointsList().Except(ApplicationConstants.SEBUFIX_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS).ToList();
            // Except also removes duplicates and keeps the order of the first list, so each of
            // these lists stays in the order of GetSortedMeasurePointsList.
            List<PhysicalMeasurePoint> validMeasurepointsForPH = GetSortedMeasurePointsList().Except(ApplicationConstants.PH_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS).ToList();
            // Rows stored for the forehead stand for every measure point.
            List<PhysicalMeasurePoint> forehead = new List<PhysicalMeasurePoint> { PhysicalMeasurePoint.Forehead };

            // Each call adds age groups times measure points rows. For example, 4 age groups with
            // only the forehead give 4 rows, and with 10 valid points they give 40.
            defaultIntepretationRanges.AddRange(CreateIntepretationRangeConfigurationsFor(SkinTypeInterpretation.Moisture, InterpretationCategory.Probe, allAgesList, validMeasurepointsForMoisture));
            defaultIntepretationRanges.AddRange(CreateIntepretationRangeConfigurationsFor(SkinTypeInterpretation.Sebum, InterpretationCategory.Probe, allAgesList, validMeasurepointsForSebum));
            defaultIntepretationRanges.AddRange(CreateIntepretationRangeConfigurationsFor(SkinTypeInterpretation.Barrier, InterpretationCategory.Probe, allAgesList, forehead));
            defaultIntepretationRanges.AddRange(CreateIntepretationRangeConfigurationsFor(SkinTypeInterpretation.Elasticity, InterpretationCategory.Probe, allAgesList, forehead));
            defaultIntepretationRanges.AddRange(CreateIntepretationRangeConfigurationsFor(SkinTypeInterpretation.PigmentationSkinTone, InterpretationCategory.Probe, allAgesList, forehead));
            defaultIntepretationRanges.AddRange(CreateIntepretationRangeConfigurationsFor(SkinTypeInterpretation.Redness, InterpretationCategory.Probe, allAgesList, forehead));
            defaultIntepretationRanges.AddRange(CreateIntepretationRangeConfigurationsFor(SkinTypeInterpretation.Microcirculation, InterpretationCategory.Probe, allAgesList, forehead));
            defaultIntepretationRanges.AddRange(CreateIntepretationRangeConfigurationsFor(SkinTypeInterpretation.PhValue, InterpretationCategory.Probe, allAgesList, validMeasurepointsForPH));

            // The same interpretation can appear under both the camera and the visioface
            // category. The two are separate entries keyed by category.
            defaultIntepretationRanges.AddRange(CreateIntepretationRangeConfigurationsFor(SkinTypeInterpretation.SebufixSebum, InterpretationCategory.Camera, allAgesList, validMeasurepointsForSebuFix));
            // Nine camera interpretations get forehead-only rows.
            foreach (SkinTypeInterpretation interpretation in new[] { SkinTypeInterpretation.PoresFine, SkinTypeInterpretation.PoresCoarse, SkinTypeInterpretation.SpotsDistinct, SkinTypeInterpretation.SpotStructures, SkinTypeInterpretation.Wrinkles, SkinTypeInterpretation.CrowsFeet, SkinTypeInterpretation.ScalinessAmount, SkinTypeInterpretation.ScalinessEvenness, SkinTypeInterpretation.Porphyrin })
            {
                defaultIntepretationRanges.AddRange(CreateIntepretationRangeConfigurationsFor(interpretation, InterpretationCategory.Camera, allAgesList, forehead));
            }

            // Six visioface interpretations get forehead-only rows. Five of them also appear in
            // the camera list above but are kept apart by their category.
            foreach (SkinTypeInterpretation interpretation in new[] { SkinTypeInterpretation.PoresFine, SkinTypeInterpretation.PoresCoarse, SkinTypeInterpretation.SpotsDistinct, SkinTypeInterpretation.SpotStructures, SkinTypeInterpretation.Wrinkles, SkinTypeInterpretation.Complexion })
            {
                defaultIntepretationRanges.AddRange(CreateIntepretationRangeConfigurationsFor(interpretation, InterpretationCategory.Visioface, allAgesList, forehead));
            }

            return new InterpretationSettings(defaultIntepretationRanges);

            #region Local Functions
            // The static local function captures no outer variables. Age is the outer loop, so the
            // rows for each age group are grouped together and listed in measure-point order.
            static List<InterpretationRangeConfiguration> CreateIntepretationRangeConfigurationsFor(SkinTypeInterpretation interpretation, InterpretationCategory category, List<AgeGroup> ageGroups, List<PhysicalMeasurePoint> measurepoints)
            {
                List<InterpretationRangeConfiguration> returnList = new List<InterpretationRangeConfiguration>();

                foreach (var age in ageGroups)
                {
                    foreach (PhysicalMeasurePoint measurepoint in measurepoints)
                    {
                        // The value ranges come from InterpretationsHelper for this exact
                        // combination, so each row gets its own list.
                        List<InterpretationValueRange<SkinTypeInterpretationRange>> defaultInterpertationRanges = InterpretationsHelper.GetDefaultInterpretationRanges(category, interpretation, age, measurepoint);
                        InterpretationRangeConfiguration intepretationSetup = new InterpretationRangeConfiguration(category, interpretation, age, measurepoint, defaultInterpertationRanges);

                        returnList.Add(intepretationSetup);
                    }
                }

                return returnList;
            }
            #endregion
        }

        /// <summary>
        /// By default, only Undefined is removed. The order is whatever
        /// EnumHelper.GetAllValues returns.
        /// </summary>
        private static List<PhysicalMeasurePoint> GetSortedMeasurePointsList(bool removeUnknownMeasurepoint = true, List<PhysicalMeasurePoint>? measurepointsToRemove = null)
        {
            // A new list is built on every call, so the callers can change it without affecting
            // one another.
            List<PhysicalMeasurePoint> sortedMeasurepoints = JALDATIX.Standard.Helpers.EnumHelper.GetAllValues<PhysicalMeasurePoint>().ToList();
            if (removeUnknownMeasurepoint)
            {
                sortedMeasurepoints.Remove(PhysicalMeasurePoint.Undefined);
            }

            // List.Remove returns false for points that are not present, so unknown or repeated
            // entries in measurepointsToRemove do no harm. The callers in this class use only the
            // default arguments and apply Except instead.
            if (measurepointsToRemove != null)
            {
                foreach (var measurepoint in measurepointsToRemove)
                {
                    sortedMeasurepoints.Remove(measurepoint);
                }
            }

            return sortedMeasurepoints;
        }
    }
}
