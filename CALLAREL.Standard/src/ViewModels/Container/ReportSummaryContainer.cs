/*
 * Report summary section that pairs an InterpretationsContainer with a title and an optional
 * remark, which stays null when omitted. Values come from the constructor, and the setters are
 * internal.
 */
using JALDATIX.Standard.Reporting;

namespace CALLAREL.Standard.ViewModels.Container
{
    public class ReportSummaryContainer : ReportContainerBase
    {
        #region Interpretations Property
        InterpretationsContainer _Interpretations;
        public InterpretationsContainer Interpretations
        {
            get { return _Interpretations; }
            internal set { SetProperty(ref _Interpretations, value); }
        }
        #endregion

        #region Title Property
        string _Title;
        public string Title
        {
            get { return _Title; }
            internal set { SetProperty(ref _Title, value); }
        }
        #endregion

        #region Remark Property
        string _Remark;
        public string Remark
        {
            get { return _Remark; }
            internal set { SetProperty(ref _Remark, value); }
        }
        #endregion

        public ReportSummaryContainer(InterpretationsContainer interpretations, string title, string remark = null)
        {
            // The interpretations container is kept by reference, so its flags and lists are read
            // from the same instance the caller built. Its Interpretations and Takes setters are
            // public, so those lists can still be reassigned.
            Interpretations = interpretations;
            Title = title;
            Remark = remark;
        }
    }
}
