/*
 * Report section for a single take, paired with a flag telling whether its measure point is shown.
 * Both values are set by the constructor and can only be changed from within this assembly.
 */
using CALLAREL.Standard.ViewModels.Entities.Take;
using JALDATIX.Standard.Reporting;

namespace CALLAREL.Standard.ViewModels.Container
{
    public class ReportDetailsContainer : ReportContainerBase
    {
        #region Take Property
        ETakeViewModelBase _Take;
        public ETakeViewModelBase Take
        {
            get { return _Take; }
            internal set { SetProperty(ref _Take, value); }
        }
        #endregion

        #region ShowMeasurePoint Property
        bool _ShowMeasurePoint;
        public bool ShowMeasurePoint
        {
            get { return _ShowMeasurePoint; }
            internal set { SetProperty(ref _ShowMeasurePoint, value); }
        }
        #endregion

        public ReportDetailsContainer(ETakeViewModelBase take, bool showMeasurePoint)
        {
            // The take is held by reference, not copied.
            Take = take;
            ShowMeasurePoint = showMeasurePoint;
        }
    }
}
