/*
 * Report section carrying a set of skin concerns and a flag for whether a recommendation is shown.
 * Both are fixed at construction, since the setters are internal.
 */
using System.Collections.Generic;
using JALDATIX.Standard.Reporting;
using CALLAREL.DataModel.Definitions.Enums;

namespace CALLAREL.Standard.ViewModels.Container
{
    public class ReportConcernsContainer : ReportContainerBase
    {
        #region Concerns Property
        IEnumerable<SkinConcern> _Concerns;
        public IEnumerable<SkinConcern> Concerns
        {
            get { return _Concerns; }
            internal set { SetProperty(ref _Concerns, value); }
        }
        #endregion

        #region ShowRecommendation Property
        bool _ShowRecommendation;
        public bool ShowRecommendation
        {
            get { return _ShowRecommendation; }
            internal set
            {
                SetProperty(ref _ShowRecommendation, value);
            }
        }
        #endregion

        public ReportConcernsContainer(IEnumerable<SkinConcern> concerns, bool showRecommendation)
        {
            // The sequence is kept as passed, not copied, so a lazy query would run again each
            // time Concerns is enumerated.
            Concerns = concerns;
            ShowRecommendation = showRecommendation;
        }
    }
}
