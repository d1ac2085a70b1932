/*
 * Report header section bundling the customer entity, a text of institute information and the
 * session entity. All three come from the constructor and have internal setters, so code outside
 * this assembly can read but not replace them.
 */
using CALLAREL.DataModel.Entities;
using JALDATIX.Standard.Reporting;

namespace CALLAREL.Standard.ViewModels.Container
{
    public class ReportHeaderContainer : ReportContainerBase
    {
        #region Customer Property
        ESubject _Customer;
        public ESubject Customer
        {
            get { return _Customer; }
            internal set { SetProperty(ref _Customer, value); }
        }
        #endregion

        #region InstituteInfo Property
        string _InstituteInfo;
        public string InstituteInfo
        {
            get { return _InstituteInfo; }
            internal set { SetProperty(ref _InstituteInfo, value); }
        }
        #endregion

        #region Session Property
        ESession _Session;
        public ESession Session
        {
            get { return _Session; }
            internal set { SetProperty(ref _Session, value); }
        }
        #endregion

        public ReportHeaderContainer(ESubject customer, string instituteInfo, ESession session)
        {
            // The entities are stored by reference, so reading Customer or Session returns the
            // same objects the caller passed in.
            Customer = customer;
            InstituteInfo = instituteInfo;
            Session = session;
        }
    }
}
