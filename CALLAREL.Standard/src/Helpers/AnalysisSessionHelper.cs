/*
 * Works out which analyses and which face/body measure points to offer from the connected devices
 * and the stored analysis settings, and navigates when a session is left or when only one analysis
 * is possible. GetPossibleAnalyses decides each analysis by asking whether a device of the right
 * kind is connected and, through the Has… and IsFaceBodyMeasurementTypeUsed checks, whether at
 * least one of its measurement types is switched on. The two properties and
 * NavigateToSinglePossibleAnalysis are built on that list.
 * GetCurrentlyPossibleFaceBodyMeasurePoints handles each connected device separately: it subtracts
 * that device's incompatible points from the global compatible list, merges the results, removes
 * duplicates and sorts them. The class holds no state, and every call resolves the DeviceManager
 * and reloads the settings again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALDATIX.Device.Camera;
using JALDATIX.ProbeFramework.Interfaces;
using JALDATIX.Standard.Services;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.Standard.Managers;
using CALLAREL.Standard.ViewModels;
using CALLAREL.DataModel.Definitions;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Localization;
using CALLAREL.Standard.Inventories;
using CALLAREL.Standard.Definitions.Constants;
using CALLAREL.Standard.Services;
using CALLAREL.DataModel.Entities;

namespace CALLAREL.Standard.Helpers
{
    public static class AnalysisSessionHelper
    {
        /// <summary>
        /// Contains the information whether there is any analysis possible.
        /// </summary>
        public static bool IsAnyAnalysisPossible => GetPossibleAnalyses().Any();

        /// <summary>
        /// Contains the information whether only a single analysis is possible or not.
        /// </summary>
        public static bool IsOnlySingleAnalysisPossible => GetPossibleAnalyses().Count() == 1;

        /// <summary>
        /// Get the currently possible and sort them based on the defined sorting order.
        /// </summary>
        public static List<PhysicalMeasurePoint> GetCurrentlyPossibleFaceBodyMeasurePoints()
        {
            // Collects the points contributed by every device in turn, so it holds duplicates
            // until the Distinct call near the end.
            var compatibleMeasurePoints = new List<PhysicalMeasurePoint>();
            var deviceManager = Mvx.IoCProvider.Resolve<DeviceManager>();
            var analysisSettings = SettingsHelper.LoadApplicationSetting<AnalysisSettings>();
            // Simple mode means the advanced settings are off. In that mode the single-type lookup
            // treats every analysis type as switched on, whatever the settings lists contain.
            var isSimpleModeActive = !SettingsHelper.IsAdvancedSettingsActive;
            var connectedProbeWrappers = deviceManager.GetConnectedProbeWrappers();
            // The MDS 3k and MDS device checks in the else branch run only when no probe wrapper
            // is connected. The hand camera and porphyrin camera checks further down run in both
            // cases.
            if (connectedProbeWrappers != null && connectedProbeWrappers.Any())
            {
                foreach (var probeWrapper in connectedProbeWrappers)
                {
                    // It stays null for a wrapper type not listed below, and such a probe then
                    // contributes nothing.
                    IEnumerable<PhysicalMeasurePoint> incompatibleMeasurePoints = null;

                    // Each wrapper type is mapped to the skin analysis types it measures. Calls
                    // that pass a single type bind to the single-type overload rather than the
                    // params overload.
                    if (probeWrapper is JALDATIX.ProbeFramework.Serializables.ProbeWrapper.CM825Wrapper)
                    {
                        incompatibleMeasurePoints = GetIncompatibleFaceBodyMeasurePoints(analysisSettings, isSimpleModeActive,
                            SkinAnalysisType.Moisture);
                    }
                    else if (probeWrapper is JALDATIX.ProbeFramework.Serializables.ProbeWrapper.TM300Wrapper)
                    {
                        incompatibleMeasurePoints = GetIncompatibleFaceBodyMeasurePoints(analysisSettings, isSimpleModeActive,
                            SkinAnalysisType.Barrier);
                    }
                    else if (probeWrapper is JALDATIX.ProbeFramework.Serializables.ProbeWrapper.SM815Wrapper)
                    {
                        incompatibleMeasurePoints = GetIncompatibleFaceBodyMeasurePoints(analysisSettings, isSimpleModeActive,
                            SkinAnalysisType.Sebum);
                    }
                    else if (probeWrapper is JALDATIX.ProbeFramework.Serializables.ProbeWrapper.CutoProbeWrapperBase)
                    {
                        incompatibleMeasurePoints = GetIncompatibleFaceBodyMeasurePoints(analysisSettings, isSimpleModeActive,
                            SkinAnalysisType.Elasticity);
                    }
                    else if (probeWrapper is JALDATIX.ProbeFramework.Serializables.ProbeWrapper.MX18Wrapper)
                    {
                        // Passing two types binds to the params overload, which concatenates the
                        // incompatible lists of both types into one.
                        incompatibleMeasurePoints = GetIncompatibleFaceBodyMeasurePoints(analysisSettings, isSimpleModeActive,
                            SkinAnalysisType.Pigmentation, SkinAnalysisType.Redness);
                    }
                    else if (probeWrapper is JALDATIX.ProbeFramework.Serializables.ProbeWrapper.ST500Wrapper)
                    {
                        // Only Temperature is used here, although the availability check for the
                        // same probe also looks at Microcirculation.
                        incompatibleMeasurePoints = GetIncompatibleFaceBodyMeasurePoints(analysisSettings, isSimpleModeActive,
                            SkinAnalysisType.Temperature);
                    }
                    else if (probeWrapper is JALDATIX.ProbeFramework.Serializables.ProbeWrapper.PH905Wrapper)
                    {
                        incompatibleMeasurePoints = GetIncompatibleFaceBodyMeasurePoints(analysisSettings, isSimpleModeActive,
                            SkinAnalysisType.PhValue);
                    }

                    // A null here comes from an unmatched wrapper type, from a type switched off
                    // in advanced mode, or from a combined list that is empty. Such a probe adds
                    // nothing, whereas the four-argument overload below adds the full compatible
                    // list for a null.
                    if (incompatibleMeasurePoints != null)
                    {
                        // Example: with the CM825 and SM815 probes both connected, each adds the
                        // compatible list minus its own incompatible points. After the Distinct
                        // call, a point is therefore offered when at least one connected probe can
                        // measure it.
                        AddPossibleFaceBodyMeasurePoints(compatibleMeasurePoints, incompatibleMeasurePoints);
                    }
                }
            }
            else
            {
                // Probes attached through the MDS 3k connection are identified by name. A name
                // that matches none of the cases leaves incompatibleMeasurePoints null and is
                // skipped.
                var tcpClient = deviceManager.GetConnectedMDS3kProbes();
                // With no MDS 3k connection, the code falls through to the plain MDS device check.
                if (tcpClient != null)
                {
                    foreach (var probeName in tcpClient.ConnectedProbes.Select(x => x.Name))
                    {
                        IEnumerable<PhysicalMeasurePoint> incompatibleMeasurePoints = null;

                        // The switch compares each probe name with the string constants using
                        // ordinary case-sensitive string equality.
                        switch (probeName)
                        {
                            case ApplicationConstants.CM_825_PROBE_ID:
                                incompatibleMeasurePoints = GetIncompatibleFaceBodyMeasurePoints(analysisSettings,
                                    isSimpleModeActive, SkinAnalysisType.Moisture);
                                break;
                            case ApplicationConstants.TM_300_PROBE_ID:
                                incompatibleMeasurePoints = GetIncompatibleFaceBodyMeasurePoints(analysisSettings,
                                    isSimpleModeActive, SkinAnalysisType.Barrier);
                                break;
                            case ApplicationConstants.SM_815_PROBE_ID:
                                incompatibleMeasurePoints = GetIncompatibleFaceBodyMeasurePoints(analysisSettings,
                                    isSimpleModeActive, SkinAnalysisType.Sebum);
                                break;
                            case ApplicationConstants.CUTOMETER_DUO_PROBE_ID:
                                incompatibleMeasurePoints = GetIncompatibleFaceBodyMeasurePoints(analysisSettings,
                                    isSimpleModeActive, SkinAnalysisType.Elasticity);
                                break;
                            // As in the wrapper branch, this two-type call merges the Pigmentation
                            // and Redness lists through the params overload.
                            case ApplicationConstants.MX_18_PROBE_ID:
                                incompatibleMeasurePoints = GetIncompatibleFaceBodyMeasurePoints(analysisSettings,
                                    isSimpleModeActive, SkinAnalysisType.Pigmentation, SkinAnalysisType.Redness);
                                break;
                            case ApplicationConstants.ST_500_PROBE_ID:
                                incompatibleMeasurePoints = GetIncompatibleFaceBodyMeasurePoints(analysisSettings,
                                    isSimpleModeActive, SkinAnalysisType.Temperature);
                                break;
                            case ApplicationConstants.PH_905_PROBE_ID:
                                incompatibleMeasurePoints = GetIncompatibleFaceBodyMeasurePoints(analysisSettings,
                                    isSimpleModeActive, SkinAnalysisType.PhValue);
                                break;
                        }

                        if (incompatibleMeasurePoints != null)
                        {
                            AddPossibleFaceBodyMeasurePoints(compatibleMeasurePoints, incompatibleMeasurePoints);
                        }
                    }
                }
                else if (deviceManager.GetConnectedMDSDevice() != null)
                {
                    // Each of the five types goes through the four-argument overload. A type that
                    // yields null, for example one switched off in advanced mode, therefore adds
                    // the whole compatible list instead of nothing.
                    AddPossibleFaceBodyMeasurePoints(compatibleMeasurePoints, analysisSettings,
                        isSimpleModeActive, SkinAnalysisType.Moisture);

                    AddPossibleFaceBodyMeasurePoints(compatibleMeasurePoints, analysisSettings,
                        isSimpleModeActive, SkinAnalysisType.Sebum);

                    AddPossibleFaceBodyMeasurePoints(compatibleMeasurePoints, analysisSettings,
                        isSimpleModeActive, SkinAnalysisType.Elasticity);

                    AddPossibleFaceBodyMeasurePoints(compatibleMeasurePoints, analysisSettings,
                        isSimpleModeActive, SkinAnalysisType.Pigmentation);

                    AddPossibleFaceBodyMeasurePoints(compatibleMeasurePoints, analysisSettings,
                        isSimpleModeActive, SkinAnalysisType.Redness);
                }
            }

            // Complexion and FreeImageCapture have no case in the lookup switch, so they always
            // yield null. Whenever a hand camera is connected, they therefore add the full
            // compatible list.
            if (deviceManager.GetConnectedHandCamera() != null)
            {
                AddPossibleFaceBodyMeasurePoints(compatibleMeasurePoints, analysisSettings,
                    isSimpleModeActive, SkinAnalysisType.Complexion);

                AddPossibleFaceBodyMeasurePoints(compatibleMeasurePoints, analysisSettings,
                    isSimpleModeActive, SkinAnalysisType.Pores);

                AddPossibleFaceBodyMeasurePoints(compatibleMeasurePoints, analysisSettings,
                    isSimpleModeActive, SkinAnalysisType.Scaliness);

                AddPossibleFaceBodyMeasurePoints(compatibleMeasurePoints, analysisSettings,
                    isSimpleModeActive, SkinAnalysisType.Sebufix);

                AddPossibleFaceBodyMeasurePoints(compatibleMeasurePoints, analysisSettings,
                    isSimpleModeActive, SkinAnalysisType.Spots);

                AddPossibleFaceBodyMeasurePoints(compatibleMeasurePoints, analysisSettings,
                    isSimpleModeActive, SkinAnalysisType.Wrinkles);

                AddPossibleFaceBodyMeasurePoints(compatibleMeasurePoints, analysisSettings,
                    isSimpleModeActive, SkinAnalysisType.FreeImageCapture);
            }

            // Any non-null porphyrin camera counts here. The camera-type check used in HasVisiopor
            // is not applied.
            if (deviceManager.GetConnectedPorphyrinCamera() != null)
            {
                AddPossibleFaceBodyMeasurePoints(compatibleMeasurePoints, analysisSettings,
                    isSimpleModeActive, SkinAnalysisType.Porphyrin);
            }

            // Removes the duplicates that several devices added, using the default equality of
            // PhysicalMeasurePoint.
            compatibleMeasurePoints = compatibleMeasurePoints.Distinct().ToList();
            // Sorts by the key that SortOrderHelper assigns to each point. List.Sort is not
            // stable, so two different points with the same key may come out in either order.
            compatibleMeasurePoints.Sort((p1, p2) =>
                SortOrderHelper.SortPhysicalMeasurePoints(p1).CompareTo(SortOrderHelper.SortPhysicalMeasurePoints(p2)));

            return compatibleMeasurePoints;
        }

        /// <summary>
        /// Appends the global compatible points minus the given incompatible ones. The Except call
        /// also removes duplicates within what it adds.
        /// </summary>
        private static void AddPossibleFaceBodyMeasurePoints(List<PhysicalMeasurePoint> compatibleMeasurePoints,
            IEnumerable<PhysicalMeasurePoint> incompatibleMeasurePoints)
        {
            if (incompatibleMeasurePoints == null)
            {
                //Set all compatible, because connected device seems to do more than we know.
                compatibleMeasurePoints.AddRange(ApplicationConstants.FACEBODYANALYSIS_COMPATIBLE_MEASUREPOINTS);
            }
            else
            {
                //Show only the compatible ones, because connected device seems to only measure some areas.
                compatibleMeasurePoints.AddRange(ApplicationConstants.FACEBODYANALYSIS_COMPATIBLE_MEASUREPOINTS
                    .Except(incompatibleMeasurePoints));
            }
        }

        /// <summary>
        /// Looks up a single type and appends its compatible points. Unlike the probe loops, it
        /// passes a null result on, so a null here adds every compatible point.
        /// </summary>
        private static void AddPossibleFaceBodyMeasurePoints(List<PhysicalMeasurePoint> compatibleMeasurePoints,
            AnalysisSettings analysisSettings, bool isSimpleModeActive,
            SkinAnalysisType skinAnalysisType)
        {
            var incompatibleMeasurePoints =
                GetIncompatibleFaceBodyMeasurePoints(analysisSettings, isSimpleModeActive, skinAnalysisType);
            AddPossibleFaceBodyMeasurePoints(compatibleMeasurePoints, incompatibleMeasurePoints);
        }

        /// <summary>
        /// Concatenates the incompatible lists of several types. A type that yields null
        /// contributes nothing.
        /// </summary>
        private static IEnumerable<PhysicalMeasurePoint> GetIncompatibleFaceBodyMeasurePoints(
            AnalysisSettings analysisSettings, bool isSimpleModeActive,
            params SkinAnalysisType[] skinAnalysisTypes)
        {
            var incompatibleMeasurePoints = new List<PhysicalMeasurePoint>();
            foreach (var skinAnalysisType in skinAnalysisTypes)
            {
                // Two explicit arguments plus one enum value bind to the single-type overload, so
                // this is not a recursive call back into this method.
                var incompatibleMeasurePointsOfType =
                    GetIncompatibleFaceBodyMeasurePoints(analysisSettings, isSimpleModeActive, skinAnalysisType);
                if (incompatibleMeasurePointsOfType != null)
                {
                    incompatibleMeasurePoints.AddRange(incompatibleMeasurePointsOfType);
                }
            }

            // An empty combination is returned as null, so callers treat it the same way as a type
            // that is switched off or unknown.
            if (incompatibleMeasurePoints.Any())
            {
                return incompatibleMeasurePoints;
            }

            return null;
        }

        /// <summary>
        /// Returns the incompatible list for one type. It returns null when the type is switched
        /// off in advanced mode or has no case in the switch.
        /// </summary>
        private static IEnumerable<PhysicalMeasurePoint> GetIncompatibleFaceBodyMeasurePoints(
            AnalysisSettings analysisSettings, bool isSimpleModeActive,
            SkinAnalysisType skinAnalysisType)
        {
            var settingActive = true;
            // Only in advanced mode do the settings lists decide. In simple mode settingActive
            // stays true.
            if (!isSimpleModeActive)
            {
                settingActive = IsFaceBodyMeasurementTypeUsed(analysisSettings, skinAnalysisType);
            }

            if (settingActive)
            {
                switch (skinAnalysisType)
                {
                    case SkinAnalysisType.Moisture:
                        return ApplicationConstants.MOISTURE_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;
                    case SkinAnalysisType.Barrier:
                        return ApplicationConstants.BARRIER_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;
                    case SkinAnalysisType.Sebum:
                        return ApplicationConstants.SEBUM_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;
                    case SkinAnalysisType.Elasticity:
                        return ApplicationConstants.ELASTICITY_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;
                    case SkinAnalysisType.Redness:
                        return ApplicationConstants.REDNESS_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;
                    case SkinAnalysisType.Pigmentation:
                        return ApplicationConstants.PIGMENTATION_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;
                    case SkinAnalysisType.Temperature:
                        return ApplicationConstants.TEMPERATURE_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;
                    // Microcirculation shares the temperature list.
                    case SkinAnalysisType.Microcirculation:
                        return ApplicationConstants.TEMPERATURE_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;
                    case SkinAnalysisType.PhValue:
                        return ApplicationConstants.PH_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;
                    case SkinAnalysisType.Pores:
                        return ApplicationConstants.PORES_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;
                    case SkinAnalysisType.Spots:
                        return ApplicationConstants.SPOTS_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;
                    case SkinAnalysisType.Wrinkles:
                        return ApplicationConstants.WRINKLES_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;
                    // CrowsFeet shares the wrinkles list.
                    case SkinAnalysisType.CrowsFeet:
                        return ApplicationConstants.WRINKLES_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;
                    // Scaliness maps to the desquamation list.
                    case SkinAnalysisType.Scaliness:
                        return ApplicationConstants.DESQUAMATION_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;
                    case SkinAnalysisType.Sebufix:
                        return ApplicationConstants.SEBUFIX_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;
                    case SkinAnalysisType.Porphyrin:
                        return ApplicationConstants.PORPHYRIN_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS;
                    // Types such as Complexion and FreeImageCapture fall through to here.
                    default:
                        return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Ask the user whether he really wants to quit the session.
        /// </summary>
        public static async void AskUserQuitSessionAndNavigateHome(IMvxNavigationService navigationService,
            AnalysisSessionInventory sessionInventory)
        {
            // Because the method is async void, callers cannot await it or catch its exceptions.
            // It returns to them at this first await, while the dialog is still open.
            if (await DialogHelper.PerformYesNoDialogAsync(StatusMessages.Text_LeaveSessionQuestion))
            {
                // The session is reset only after the user confirms with Yes, and before
                // navigating. On No, nothing changes.
                sessionInventory.ResetSessionInventory();
                await navigationService.Navigate<HomeViewModel>();
            }
        }

        /// <summary>
        /// Ask the user whether he really wants to quit the session.
        /// </summary>
        public static async void AskUserQuitSessionAndNavigateCustomerData(IMvxNavigationService navigationService,
            AnalysisSessionInventory sessionInventory, ESubject customer)
        {
            if (await DialogHelper.PerformYesNoDialogAsync(StatusMessages.Text_LeaveSessionQuestion))
            {
                sessionInventory.ResetSessionInventory();
                // The customer is wrapped in the parameters object that CustomerDataViewModel
                // receives on navigation.
                var vmParameter = new CustomerDataVMParameters(customer);

                await navigationService.Navigate<CustomerDataViewModel, CustomerDataVMParameters>(vmParameter);
            }
        }

        /// <summary>
        /// Skip the analysis selection view and navigate directly, because only a single analysis is possible.
        /// </summary>
        public static async void NavigateToSinglePossibleAnalysis(IMvxNavigationService navigationService)
        {
            // Recomputes the list from the current devices and settings. Nothing happens unless
            // exactly one analysis results.
            var possibleAnalyses = GetPossibleAnalyses();
            if (possibleAnalyses != null && possibleAnalyses.Count() == 1)
            {
                var analysis = possibleAnalyses.First();

                // In simple mode concerns are always used. In advanced mode the ConcernSettings
                // flag decides.
                var needsConcerns = true;
                if (SettingsHelper.IsAdvancedSettingsActive)
                {
                    needsConcerns = SettingsHelper.LoadApplicationSetting<ConcernSettings>().UseConcerns;
                }

                // The current analysis is set before any navigation, so the next view model can
                // read it.
                Mvx.IoCProvider.Resolve<AnalysisSessionInventory>().SetCurrentAnalysis(analysis);

                if (!needsConcerns)
                {
                    // An analysis type with no case here is still stored as the current analysis,
                    // but no navigation happens.
                    switch (analysis)
                    {
                        case AnalysisType.FaceBodyMeasurements:
                            await navigationService.Navigate<FaceBodyMeasurementsViewModel>();
                            break;
                        case AnalysisType.Porphyrine:
                            await navigationService.Navigate<PorphyrinAnalysisViewModel>();
                            break;
                        case AnalysisType.Visioface:
                            await navigationService.Navigate<VisioFaceCaptureViewModel>();
                            break;
                        case AnalysisType.FacialSkinTour:
                            await navigationService.Navigate<FacialSkinTourAnalysisViewModel>();
                            break;
                    }
                }
                else
                {
                    // With concerns enabled, every navigable analysis goes through the concern
                    // selection first, carrying the chosen analysis type.
                    switch (analysis)
                    {
                        case AnalysisType.FacialSkinTour:
                            await navigationService.Navigate<SelectSkinConcernsViewModel,
                                SelectSkinConcernsVMParameters>(
                                new SelectSkinConcernsVMParameters(AnalysisType.FacialSkinTour));
                            break;

                        case AnalysisType.FaceBodyMeasurements:
                            await navigationService.Navigate<SelectSkinConcernsViewModel,
                                SelectSkinConcernsVMParameters>(
                                new SelectSkinConcernsVMParameters(AnalysisType.FaceBodyMeasurements));
                            break;

                        case AnalysisType.Porphyrine:
                            await navigationService.Navigate<SelectSkinConcernsViewModel,
                                SelectSkinConcernsVMParameters>(
                                new SelectSkinConcernsVMParameters(AnalysisType.Porphyrine));
                            break;

                        case AnalysisType.Visioface:
                            await navigationService.Navigate<SelectSkinConcernsViewModel,
                                SelectSkinConcernsVMParameters>(
                                new SelectSkinConcernsVMParameters(AnalysisType.Visioface));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Get possible analyses which can be displayed based on connected devices and settings.
        /// </summary>
        /// <returns>A list of possible analyses.</returns>
        public static List<AnalysisType> GetPossibleAnalyses()
        {
            // Reads the devices and settings fresh on each call. Both properties at the top call
            // this method again each time they are read.
            var deviceManager = Mvx.IoCProvider.Resolve<DeviceManager>();
            var analysisSettings = SettingsHelper.LoadApplicationSetting<AnalysisSettings>();
            var possibleAnalyses = new List<AnalysisType>();

            //First check if there is a device
            if (!deviceManager.IsAnyDeviceAvailable)
            {
                // Returns an empty list, never null, so callers can call Count and Any directly.
                return possibleAnalyses;
            }

            //Check for Facial Skin Tour and Face & Body analysis
            if (deviceManager.IsAnyFacialSkinTourDeviceConnected &&
                GetFacialSkinTourAvailability(deviceManager, analysisSettings))
            {
                // In advanced mode each of the two analyses needs its own Use flag. In simple mode
                // both are added once the device and availability checks pass.
                if (SettingsHelper.IsAdvancedSettingsActive)
                {
                    if (analysisSettings.UseFacialSkinTour)
                    {
                        possibleAnalyses.Add(AnalysisType.FacialSkinTour);
                    }

                    if (analysisSettings.UseFaceBodyMeasurements)
                    {
                        possibleAnalyses.Add(AnalysisType.FaceBodyMeasurements);
                    }
                }


                else
                {
                    // Example: in simple mode with a hand camera connected and one of its
                    // measurement types listed as used, the list becomes FacialSkinTour, then
                    // FaceBodyMeasurements.
                    possibleAnalyses.Add(AnalysisType.FacialSkinTour);
                    possibleAnalyses.Add(AnalysisType.FaceBodyMeasurements);
                }
            }

            //Check Porphyrin analysis
            if (deviceManager.IsAnyPorphyrinAnalysisDeviceConnected)
            {
                // Porphyrin is offered only when FacialSkinTour was not added above, so the two
                // analyses never appear together.
                if (!possibleAnalyses.Any(x => x == AnalysisType.FacialSkinTour)
                    && GetPorphyrineAvailability(deviceManager, analysisSettings))
                {
                    // Unlike the facial skin tour, porphyrin needs its Use flag in simple mode
                    // too.
                    if (analysisSettings.UsePorphyrine)
                    {
                        if (SettingsHelper.IsAdvancedSettingsActive)
                        {
                            if (analysisSettings.UsePorphyrine)
                            {
                                possibleAnalyses.Add(AnalysisType.Porphyrine);
                            }

                            if (analysisSettings.UseFaceBodyMeasurements)
                            {
                                // FaceBodyMeasurements may already be present from the facial skin
                                // tour block, so it is added only when missing.
                                if (!possibleAnalyses.Any(x => x == AnalysisType.FaceBodyMeasurements))
                                {
                                    possibleAnalyses.Add(AnalysisType.FaceBodyMeasurements);
                                }
                            }
                        }
                        else
                        {
                            possibleAnalyses.Add(AnalysisType.Porphyrine);
                            if (!possibleAnalyses.Any(x => x == AnalysisType.FaceBodyMeasurements))
                            {
                                possibleAnalyses.Add(AnalysisType.FaceBodyMeasurements);
                            }
                        }
                    }
                }
            }

            //Check Visioface analysis
            if (deviceManager.IsAnyVisiofaceAnalysisDeviceConnected &&
                GetVisiofaceAvailability(deviceManager, analysisSettings)
                && analysisSettings.UseVisioface)
            {
                // Both branches add Visioface. The outer condition already requires UseVisioface
                // in either mode.
                if (SettingsHelper.IsAdvancedSettingsActive && analysisSettings.UseVisioface)
                {
                    possibleAnalyses.Add(AnalysisType.Visioface);
                }
                else
                {
                    possibleAnalyses.Add(AnalysisType.Visioface);
                }
            }

            // Entries keep the order in which they were added: FacialSkinTour,
            // FaceBodyMeasurements, Porphyrine, Visioface. Example: in advanced mode with only
            // UseVisioface set and a Visioface device whose Pores type is used, the result is just
            // Visioface, so IsOnlySingleAnalysisPossible is true.
            return possibleAnalyses;
        }

        /// <summary>
        /// True as soon as any device group has a connected device with at least one of its types
        /// used. The checks stop at the first match, and they read the settings lists even in
        /// simple mode.
        /// </summary>
        private static bool GetFacialSkinTourAvailability(DeviceManager deviceManager,
            AnalysisSettings analysisSettings)
        {
            if (HasCutoOrVisioOrPMeterConnected(deviceManager, analysisSettings))
            {
                return true;
            }

            if (HasMds3KConnected(deviceManager, analysisSettings))
            {
                return true;
            }

            if (HasVisiopor(deviceManager, analysisSettings))
            {
                return true;
            }

            if (HasMds3(deviceManager, analysisSettings))
            {
                return true;
            }

            if (HasBrScan(deviceManager, analysisSettings))
            {
                return true;
            }


            return false;
        }

        /// <summary>
        /// Requires only a Visiopor-type porphyrin camera. No measurement type setting is
        /// consulted.
        /// </summary>
        private static bool GetPorphyrineAvailability(DeviceManager deviceManager, AnalysisSettings analysisSettings)
        {
            if (HasVisioporConnected(deviceManager, analysisSettings))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Delegates to the Visioface check, which needs a connected device and at least one
        /// Visioface type in use.
        /// </summary>
        private static bool GetVisiofaceAvailability(DeviceManager deviceManager, AnalysisSettings analysisSettings)
        {
            if (HasVisiofaceConnected(deviceManager, analysisSettings))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// result is overwritten for each matching wrapper, and the loop breaks on the first true.
        /// It therefore returns true when any connected probe has a used type, and false for an
        /// empty or null wrapper list.
        /// </summary>
        private static bool HasCutoOrVisioOrPMeterConnected(DeviceManager deviceManager,
            AnalysisSettings analysisSettings)
        {
            var result = false;

            var connectedProbeWrappers = deviceManager.GetConnectedProbeWrappers();
            if (connectedProbeWrappers != null && connectedProbeWrappers.Any())
            {
                foreach (var probeWrapper in connectedProbeWrappers)
                {
                    if (probeWrapper is JALDATIX.ProbeFramework.Serializables.ProbeWrapper.CM825Wrapper)
                    {
                        result = IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.Moisture);
                    }
                    else if (probeWrapper is JALDATIX.ProbeFramework.Serializables.ProbeWrapper.TM300Wrapper)
                    {
                        result = IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.Barrier);
                    }
                    else if (probeWrapper is JALDATIX.ProbeFramework.Serializables.ProbeWrapper.SM815Wrapper)
                    {
                        result = IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.Sebum);
                    }
                    else if (probeWrapper is JALDATIX.ProbeFramework.Serializables.ProbeWrapper.CutoProbeWrapperBase)
                    {
                        result = IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.Elasticity);
                    }
                    else if (probeWrapper is JALDATIX.ProbeFramework.Serializables.ProbeWrapper.MX18Wrapper)
                    {
                        // The array argument binds to the params overload, which checks both types
                        // against both settings lists.
                        result = IsFaceBodyMeasurementTypeUsed(analysisSettings,
                            new[] { SkinAnalysisType.Pigmentation, SkinAnalysisType.Redness });
                    }
                    else if (probeWrapper is JALDATIX.ProbeFramework.Serializables.ProbeWrapper.ST500Wrapper)
                    {
                        // Two separate type arguments bind to the two-type overload. That overload
                        // looks for Microcirculation only in the facial skin tour list and for
                        // Temperature only in the face/body list.
                        result = IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.Microcirculation,
                            SkinAnalysisType.Temperature);
                    }
                    else if (probeWrapper is JALDATIX.ProbeFramework.Serializables.ProbeWrapper.PH905Wrapper)
                    {
                        result = IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.PhValue);
                    }

                    // Breaking here keeps a later probe with no used type from resetting result to
                    // false.
                    if (result)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the same pattern as the wrapper check, keyed on probe names from the MDS 3k
        /// connection. A name with no case leaves result unchanged.
        /// </summary>
        private static bool HasMds3KConnected(DeviceManager deviceManager, AnalysisSettings analysisSettings)
        {
            var result = false;

            var tcpClient = deviceManager.GetConnectedMDS3kProbes();
            if (tcpClient != null)
            {
                foreach (var probeName in tcpClient.ConnectedProbes.Select(x => x.Name))
                {
                    switch (probeName)
                    {
                        case ApplicationConstants.CM_825_PROBE_ID:
                            result = IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.Moisture);
                            break;
                        case ApplicationConstants.TM_300_PROBE_ID:
                            result = IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.Barrier);
                            break;
                        case ApplicationConstants.SM_815_PROBE_ID:
                            result = IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.Sebum);
                            break;
                        case ApplicationConstants.CUTOMETER_DUO_PROBE_ID:
                            result = IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.Elasticity);
                            break;
                        case ApplicationConstants.MX_18_PROBE_ID:
                            result = IsFaceBodyMeasurementTypeUsed(analysisSettings,
                                new[] { SkinAnalysisType.Pigmentation, SkinAnalysisType.Redness });
                            break;
                        case ApplicationConstants.ST_500_PROBE_ID:
                            result = IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.Microcirculation,
                                SkinAnalysisType.Temperature);
                            break;
                        case ApplicationConstants.PH_905_PROBE_ID:
                            result = IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.PhValue);
                            break;
                    }

                    if (result)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        private static bool HasMds3(DeviceManager deviceManager, AnalysisSettings analysisSettings)
        {
            // A connected MDS device counts when any listed type is used, including the camera
            // types. The measure-point builder, by contrast, gives this device only five types.
            if (deviceManager.GetConnectedMDSDevice() != null)
            {
                if (IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.Moisture))
                {
                    return true;
                }
                else if (IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.Sebum))
                {
                    return true;
                }
                else if (IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.Elasticity))
                {
                    return true;
                }
                else if (IsFaceBodyMeasurementTypeUsed(analysisSettings,
                             new[] { SkinAnalysisType.Pigmentation, SkinAnalysisType.Redness }))
                {
                    return true;
                }
                else if (IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.Complexion))
                {
                    return true;
                }
                else if (IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.Pores))
                {
                    return true;
                }
                else if (IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.Scaliness))
                {
                    return true;
                }
                else if (IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.Sebufix))
                {
                    return true;
                }
                else if (IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.Spots))
                {
                    return true;
                }
                else if (IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.CrowsFeet,
                             SkinAnalysisType.Wrinkles))
                {
                    return true;
                }
                else if (IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.FreeImageCapture))
                {
                    return true;
                }
            }


            return false;
        }


        /// <summary>
        /// Requires both a connected hand camera and at least one camera measurement type in use.
        /// </summary>
        private static bool HasBrScan(DeviceManager deviceManager, AnalysisSettings analysisSettings)
        {
            if (deviceManager.GetConnectedHandCamera() != null)
            {
                if (HasBrScanActive(analysisSettings))
                {
                    return true;
                }
            }

            return false;
        }

        private static bool HasBrScanActive(AnalysisSettings analysisSettings)
        {
            if (IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.Complexion))
            {
                return true;
            }

            if (IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.Pores))
            {
                return true;
            }

            if (IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.Scaliness))
            {
                return true;
            }

            if (IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.Sebufix))
            {
                return true;
            }

            if (IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.Spots))
            {
                return true;
            }

            // Binds to the two-type overload: CrowsFeet is looked up only in the facial skin tour
            // list and Wrinkles only in the face/body list.
            if (IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.CrowsFeet,
                    SkinAnalysisType.Wrinkles))
            {
                return true;
            }

            if (IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.FreeImageCapture))
            {
                return true;
            }

            return false;
        }

        private static bool HasVisiopor(DeviceManager deviceManager, AnalysisSettings analysisSettings)
        {
            // Matches a Visiopor camera object or an imaging TCP camera whose CameraType is
            // Visiopor. Any other porphyrin camera fails this check.
            if (deviceManager.GetConnectedPorphyrinCamera() is Visiopor or Device.ImagingTcpCamera { CameraType: Device.ImgCamType.Visiopor })
            {
                if (IsFaceBodyMeasurementTypeUsed(analysisSettings, SkinAnalysisType.Porphyrin))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Performs the same camera match as HasVisiopor, without the Porphyrin setting check.
        /// </summary>
        private static bool HasVisioporConnected(DeviceManager deviceManager, AnalysisSettings analysisSettings)
        {
            if (deviceManager.GetConnectedPorphyrinCamera() is Visiopor or Device.ImagingTcpCamera { CameraType: Device.ImgCamType.Visiopor })
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only Pores, Spots, Wrinkles and Complexion are checked, and only against the Visioface
        /// settings list.
        /// </summary>
        private static bool HasVisiofaceConnected(DeviceManager deviceManager, AnalysisSettings analysisSettings)
        {
            if (deviceManager.IsAnyVisiofaceAnalysisDeviceConnected)
            {
                if (IsVisiofaceMeasurementTypeUsed(analysisSettings, SkinAnalysisType.Pores))
                {
                    return true;
                }
                else if (IsVisiofaceMeasurementTypeUsed(analysisSettings, SkinAnalysisType.Spots))
                {
                    return true;
                }
                else if (IsVisiofaceMeasurementTypeUsed(analysisSettings, SkinAnalysisType.Wrinkles))
                {
                    return true;
                }
                else if (IsVisiofaceMeasurementTypeUsed(analysisSettings, SkinAnalysisType.Complexion))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when the type appears in either the facial skin tour list or the face/body list.
        /// </summary>
        private static bool IsFaceBodyMeasurementTypeUsed(AnalysisSettings analysisSettings,
            SkinAnalysisType skinAnalysisType)
        {
            return analysisSettings.UsedFacialSkinTourMeasurements.Any(x => x == skinAnalysisType) ||
                   analysisSettings.UsedFaceBodyMeasurementMeasurements.Any(x => x == skinAnalysisType);
        }

        /// <summary>
        /// Unlike the other overloads, this one does not check each type in both lists. The first
        /// type is looked up only in the facial skin tour list and the second only in the face/body
        /// list.
        /// </summary>
        private static bool IsFaceBodyMeasurementTypeUsed(AnalysisSettings analysisSettings,
            SkinAnalysisType skinAnalysisType1, SkinAnalysisType skinAnalysisType2)
        {
            return analysisSettings.UsedFacialSkinTourMeasurements.Any(x => x == skinAnalysisType1) ||
                   analysisSettings.UsedFaceBodyMeasurementMeasurements.Any(x => x == skinAnalysisType2);
        }

        /// <summary>
        /// True when any given type is used under the single-type rule. An empty array gives false.
        /// </summary>
        private static bool IsFaceBodyMeasurementTypeUsed(AnalysisSettings analysisSettings,
            params SkinAnalysisType[] skinAnalysisTypes)
        {
            if (skinAnalysisTypes.Any(x => IsFaceBodyMeasurementTypeUsed(analysisSettings, x)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Consults only the Visioface list, so types switched on for the other analyses do not
        /// count here.
        /// </summary>
        private static bool IsVisiofaceMeasurementTypeUsed(AnalysisSettings analysisSettings,
            SkinAnalysisType skinAnalysisType)
        {
            return analysisSettings.UsedVisiofaceMeasurements.Any(x => x == skinAnalysisType);
        }
    }
}
