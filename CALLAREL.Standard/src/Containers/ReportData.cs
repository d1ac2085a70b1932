/*
 * Bundles the inputs for a report: a file path, institute text, the session, the customer and skin
 * concerns. All are set by the constructor and stay writable.
 */
using System.Collections.Generic;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;

namespace CALLAREL.Standard.Containers
{
    public class ReportData
    {
        public string FilePath { get; set; }
        public string InstituteInfo { get; set; }
        public ESession Session { get; set; }
        public ESubject Customer { get; set; }
        public IEnumerable<SkinConcern> Concerns { get; set; }

        /// <summary>
        /// Stores each argument as given, without null checks, so the concerns sequence is shared
        /// with the caller.
        /// </summary>
        public ReportData(string filepath, string instituteInfo, ESession session, ESubject customer, IEnumerable<SkinConcern> concerns)
        {
            FilePath = filepath;
            InstituteInfo = instituteInfo;
            Session = session;
            Customer = customer;
            Concerns = concerns;
        }
    }
}
