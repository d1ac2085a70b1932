/*
 * Bundles the data behind a face/body report: an InterpretationsContainer and the list of take
 * view models, each exposed as a property whose setter notifies on change.
 */
using JALDATIX.Standard.Classes;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.Standard.Containers;
using CALLAREL.Standard.ViewModels.Entities.Take;
using System.Collections.Generic;

namespace CALLAREL.Standard.ViewModels.Container
{
    public class FaceBodyReportContainer : Notifier
    {
        #region interpretations

        InterpretationsContainer runtime_interpretations;
        public InterpretationsContainer Interpretations { get => runtime_interpretations; internal set => SetProperty(ref runtime_interpretations, value, nameof(Interpretations)); }

        #endregion

        #region takes

        /// <summary>
        /// Setting Takes replaces the whole list. Adding to or removing from the list afterwards
        /// goes through the list itself and does not pass through this setter.
        /// </summary>
        List<SkinAnalysisETakeViewModelBase> runtime_takes;
        /// <summary>
        /// Get the <see cref="SkinAnalysisETakeViewModelBase"/>s of the report.
        /// </summary>
        public List<SkinAnalysisETakeViewModelBase> Takes { get => runtime_takes; internal set => SetProperty(ref runtime_takes, value, nameof(Takes)); }

        #endregion

        #region ctor

        public FaceBodyReportContainer
        (
            InterpretationsContainer interpretations,
            List<SkinAnalysisETakeViewModelBase> takes
        )
        {
            Interpretations = interpretations;
            Takes = takes;
        }

        #endregion
    }
}
