/*
 * Report section holding only a title string, set by the constructor. Its setter is internal, so
 * outside code cannot change it.
 */
using JALDATIX.Standard.Reporting;

namespace CALLAREL.Standard.ViewModels.Container
{
    public class ReportTitleContainer : ReportContainerBase
    {
        #region Title Property
        string _Title;
        public string Title
        {
            get { return _Title; }
            internal set { SetProperty(ref _Title, value); }
        }
        #endregion

        public ReportTitleContainer(string title)
        {
            Title = title;
        }
    }
}
