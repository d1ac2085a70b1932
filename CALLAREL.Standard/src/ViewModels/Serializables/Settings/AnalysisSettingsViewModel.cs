using CALLAREL.DataModel.Serializables.Settings.Base;
using JALDATIX.Standard.Helpers;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Standard.Definitions.Enums;
using System.Collections.Generic;

namespace CALLAREL.Standard.ViewModels.Serializables.Settings
{
    /// <summary>
    /// Analysis settings view model.
    /// </summary>
    public class AnalysisSettingsViewModel : ApplicationSettingsViewModelBase<AnalysisSettings>
    {
        /// <summary>
        /// Use facial skin tour measurements or not.
        /// </summary>
        public bool UseFacialSkinTour
        {
            get => Settings.UseFacialSkinTour;
            set
            {
                if (value != Settings.UseFacialSkinTour)
                {
                    // Turning a module off is refused while VerifyTwoAnalyses counts one or no
                    // modules on. The error event is raised, and the stored value stays on with no
                    // change notification. Turning a module on is never checked.
                    if (!value && !VerifyTwoAnalyses())
                    {
                        OnErrorEvent(SettingsError.CannotDeactivateLastAnalysis);
                        return;
                    }

                    // The value is stored before PropertyChanged and OnSettingsValueChanged, so
                    // listeners of both read the new value.
                    Settings.UseFacialSkinTour = value;
                    RaisePropertyChanged(nameof(UseFacialSkinTour));
                    OnSettingsValueChanged();
                }
            }
        }

        /// <summary>
        /// Used facial skin tour measurements.
        /// </summary>
        public List<SkinAnalysisType> UsedFacialSkinTourMeasurements
        {
            get => Settings.UsedFacialSkinTourMeasurements;
            set
            {
                // Only a list that CheckIfEqualContent reports as different is stored and
                // reported. Assigning an equal list raises nothing.
                if (!UsedFacialSkinTourMeasurements.CheckIfEqualContent(value))
                {
                    Settings.UsedFacialSkinTourMeasurements = value;
                    RaisePropertyChanged(nameof(UsedFacialSkinTourMeasurements));
                    OnSettingsValueChanged();
                }
            }
        }

        /// <summary>
        /// Use Face & Body measurements or not.
        /// </summary>
        public bool UseFaceBodyMeasurements
        {
            get => Settings.UseFaceBodyMeasurements;
            set
            {
                if (value != Settings.UseFaceBodyMeasurements)
                {
                    // Same last-analysis guard as UseFacialSkinTour.
                    if (!value && !VerifyTwoAnalyses())
                    {
                        OnErrorEvent(SettingsError.CannotDeactivateLastAnalysis);
                        return;
                    }

                    Settings.UseFaceBodyMeasurements = value;
                    RaisePropertyChanged(nameof(UseFaceBodyMeasurements));
                    OnSettingsValueChanged();
                }
            }
        }

        /// <summary>
        /// Used Face & Body measurement measurements.
        /// </summary>
        public List<SkinAnalysisType> UsedFaceBodyMeasurementMeasurements
        {
            get => Settings.UsedFaceBodyMeasurementMeasurements;
            set
            {
                if (!UsedFaceBodyMeasurementMeasurements.CheckIfEqualContent(value))
                {
                    Settings.UsedFaceBodyMeasurementMeasurements = value;
                    RaisePropertyChanged(nameof(UsedFaceBodyMeasurementMeasurements));
                    OnSettingsValueChanged();
                }
            }
        }

        /// <summary>
        /// Use Visioface measurements or not.
        /// </summary>
        public bool UseVisioface
        {
            get => Settings.UseVisioface;
            set
            {
                if (value != Settings.UseVisioface)
                {
                    // Same last-analysis guard as UseFacialSkinTour.
                    if (!value && !VerifyTwoAnalyses())
                    {
                        OnErrorEvent(SettingsError.CannotDeactivateLastAnalysis);
                        return;
                    }

                    Settings.UseVisioface = value;
                    RaisePropertyChanged(nameof(UseVisioface));
                    OnSettingsValueChanged();
                }
            }
        }

        /// <summary>
        /// Use Visioface Magnify measurements or not.
        /// </summary>
        public bool UseVisiofaceMagnify
        {
            get => Settings.UseVisiofaceMagnify;
            set
            {
                if (value != Settings.UseVisiofaceMagnify)
                {
                    // Same last-analysis guard as UseFacialSkinTour.
                    if (!value && !VerifyTwoAnalyses())
                    {
                        OnErrorEvent(SettingsError.CannotDeactivateLastAnalysis);
                        return;
                    }

                    Settings.UseVisiofaceMagnify = value;
                    RaisePropertyChanged(nameof(UseVisiofaceMagnify));
                    OnSettingsValueChanged();
                }
            }
        }

        /// <summary>
        /// Used Visioface measurements.
        /// </summary>      
        public List<SkinAnalysisType> UsedVisiofaceMeasurements
        {
            get => Settings.UsedVisiofaceMeasurements;
            set
            {
                if (!UsedVisiofaceMeasurements.CheckIfEqualContent(value))
                {
                    Settings.UsedVisiofaceMeasurements = value;
                    RaisePropertyChanged(nameof(UsedVisiofaceMeasurements));
                    OnSettingsValueChanged();
                }
            }
        }

        /// <summary>
        /// Use porphyrine measurements or not.
        /// </summary>
        public bool UsePorphyrine
        {
            get => Settings.UsePorphyrine;
            set
            {
                // Turning this off is not checked against the last-analysis rule, although
                // VerifyTwoAnalyses counts it as an analysis.
                if (value != Settings.UsePorphyrine)
                {
                    Settings.UsePorphyrine = value;
                    RaisePropertyChanged(nameof(UsePorphyrine));
                    OnSettingsValueChanged();
                }
            }
        }

        /// <summary>
        /// Use Sun Protection measurements or not.
        /// </summary>
        public bool UseSunProtection
        {
            get => Settings.UseSunProtection;
            set
            {
                if (value != Settings.UseSunProtection)
                {
                    Settings.UseSunProtection = value;
                    RaisePropertyChanged(nameof(UseSunProtection));
                    OnSettingsValueChanged();
                }
            }
        }

        /// <summary>
        /// Use Hair Analysis measurements or not.
        /// </summary>
        public bool UseHairAnalysis
        {
            get => Settings.UseHairAnalysis;
            set
            {
                if (value != Settings.UseHairAnalysis)
                {
                    Settings.UseHairAnalysis = value;
                    RaisePropertyChanged(nameof(UseHairAnalysis));
                    OnSettingsValueChanged();
                }
            }
        }

        /// <summary>
        /// Show analysis explanations or not.
        /// </summary>
        public bool ShowAnalysisExplanation
        {
            get => Settings.ShowAnalysisExplanation;
            set
            {
                if (value != Settings.ShowAnalysisExplanation)
                {
                    Settings.ShowAnalysisExplanation = value;
                    RaisePropertyChanged(nameof(ShowAnalysisExplanation));
                    OnSettingsValueChanged();
                }
            }
        }

        /// <summary>
        /// Shown analysis explanations.
        /// </summary>
        public List<SkinAnalysisType> ShownAnalysisExplanations
        {
            get => Settings.ShownAnalysisExplanations;
            set
            {
                // Stored independently of ShowAnalysisExplanation. Switching that flag off leaves
                // this list unchanged.
                if (!ShownAnalysisExplanations.CheckIfEqualContent(value))
                {
                    Settings.ShownAnalysisExplanations = value;
                    RaisePropertyChanged(nameof(ShownAnalysisExplanations));
                    OnSettingsValueChanged();
                }
            }
        }

        /// <summary>
        /// Show skin type interpretations or not.
        /// </summary>
        public bool ShowInterpretation
        {
            get => Settings.ShowInterpretation;
            set
            {
                if (value != Settings.ShowInterpretation)
                {
                    Settings.ShowInterpretation = value;
                    RaisePropertyChanged(nameof(ShowInterpretation));
                    OnSettingsValueChanged();
                }
            }
        }

        /// <summary>
        /// Shown skin type interpretations.
        /// </summary>
        public List<SkinTypeInterpretation> ShownInterpretations
        {
            get => Settings.ShownInterpretations;
            set
            {
                if (!ShownInterpretations.CheckIfEqualContent(value))
                {
                    Settings.ShownInterpretations = value;
                    RaisePropertyChanged(nameof(ShownInterpretations));
                    OnSettingsValueChanged();
                }
            }
        }

        /// <summary>
        /// Show general recommendations or not.
        /// </summary>
        public bool ShowGeneralRecommendations
        {
            get => Settings.ShowGeneralRecommendations;
            set
            {
                if (value != Settings.ShowGeneralRecommendations)
                {
                    Settings.ShowGeneralRecommendations = value;
                    RaisePropertyChanged(nameof(ShowGeneralRecommendations));
                    OnSettingsValueChanged();
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalysisSettingsViewModel"/> class.
        /// </summary>
        /// <param name="settings">Settings data model.</param>
        public AnalysisSettingsViewModel(AnalysisSettings settings) : base(settings) { }

        /// <summary>
        /// Verifies if at least two analyses are enabled.
        /// </summary>
        /// <returns>True if at least two analyses are enabled, else false.</returns>
        private bool VerifyTwoAnalyses()
        {
            // Counts the seven Use flags checked below. The check runs before the new value is
            // stored, so the module being turned off is still counted. With two modules on, the
            // count is 2 and turning one off is allowed. With one on, the count is 1 and it is
            // refused.
            var count = 0;

            if (UseFacialSkinTour)
                count++;
            if (UseFaceBodyMeasurements)
                count++;
            if (UseVisioface)
                count++;
            if (UseVisiofaceMagnify)
                count++;
            if (UsePorphyrine)
                count++;
            if (UseSunProtection)
                count++;
            if (UseHairAnalysis)
                count++;

            // A count of zero is also refused, so once no module is on, no guarded module can be
            // turned off.
            if (count <= 1)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Replaces the current settings with the settings passed.
        /// </summary>
        /// <param name="other">Other settings.</param>
        public override void ReplaceSettings(AnalysisSettings other)
        {
            // Modules that other has on are turned on first, so the guarded setters below only
            // refuse turning a module off when other has no module on at all.
            if (other.UseFacialSkinTour) UseFacialSkinTour = true;
            if (other.UseFaceBodyMeasurements) UseFaceBodyMeasurements = true;
            if (other.UseVisioface) UseVisioface = true;
            if (other.UseVisiofaceMagnify) UseVisiofaceMagnify = true;
            if (other.UsePorphyrine) UsePorphyrine = true;
            if (other.UseSunProtection) UseSunProtection = true;
            if (other.UseHairAnalysis) UseHairAnalysis = true;

            UseFacialSkinTour = other.UseFacialSkinTour;
            // Each property that actually changes raises its own PropertyChanged and
            // OnSettingsValueChanged, so a replacement can report many changes one after another.
            UsedFacialSkinTourMeasurements = other.UsedFacialSkinTourMeasurements;

            UseFaceBodyMeasurements = other.UseFaceBodyMeasurements;
            UsedFaceBodyMeasurementMeasurements = other.UsedFaceBodyMeasurementMeasurements;

            UseVisioface = other.UseVisioface;
            UseVisiofaceMagnify = other.UseVisiofaceMagnify;
            UsedVisiofaceMeasurements = other.UsedVisiofaceMeasurements;

            UsePorphyrine = other.UsePorphyrine;
            UseSunProtection = other.UseSunProtection;
            UseHairAnalysis = other.UseHairAnalysis;

            ShowAnalysisExplanation = other.ShowAnalysisExplanation;
            ShownAnalysisExplanations = other.ShownAnalysisExplanations;

            ShowInterpretation = other.ShowInterpretation;
            ShownInterpretations = other.ShownInterpretations;

            ShowGeneralRecommendations = other.ShowGeneralRecommendations;
        }
    }
}
