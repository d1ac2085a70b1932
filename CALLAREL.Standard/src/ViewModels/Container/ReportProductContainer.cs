/*
 * Report section for one product with an optional title. The title is null unless it is given to
 * the constructor or set later.
 */
using CALLAREL.DataModel.Entities;
using JALDATIX.Standard.Reporting;

namespace CALLAREL.Standard.ViewModels.Container
{
    public class ReportProductContainer : ReportContainerBase
    {
        #region Title Property
        string _Title;
        public string Title
        {
            get { return _Title; }
            internal set { SetProperty(ref _Title, value); }
        }
        #endregion

        #region Product Property
        EProductBase _Product;
        public EProductBase Product
        {
            get { return _Product; }
            internal set { SetProperty(ref _Product, value); }
        }
        #endregion

        public ReportProductContainer(EProductBase product, string title = null)
        {
            Product = product;
            Title = title;
        }

        /// <summary>
        /// Public way to change the title, since the Title setter itself is internal. For example,
        /// SetTitle(null) clears it.
        /// </summary>
        public void SetTitle(string title)
            => Title = title;
    }
}
