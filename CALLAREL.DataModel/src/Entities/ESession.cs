/*
 * Aggregate root for one analysis session that links a customer subject, an optional analysis
 * type, skin concerns, operator name and remark, and a report payload kept as a JSON string. Both
 * constructors take CreationTime from local time, not UTC.
 */
using JALDATIX.Application.Domain;
using Newtonsoft.Json;
using CALLAREL.DataModel.Definitions.Enums;
using System;
using System.Collections.Generic;

namespace CALLAREL.DataModel.Entities
{
    public class ESession : Entity, ISession, IAggregateRoot
    {
        #region ISession Members

        public virtual DateTime CreationTime { get; set; }

        public virtual Nullable<AnalysisType> AnalysisType { get; set; }

        public virtual ESubject Customer { get; set; }

        public virtual List<SkinConcern> SkinConcerns { get; set; }

        public virtual String OperatorName { get; set; }

        public virtual String Remark { get; set; }

        public virtual String ProductReportGroupsAsDtoJson { get; set; }

        #endregion ISession Members

        /// <summary>
        /// Leaves AnalysisType and SkinConcerns null.
        /// </summary>
        public ESession()
        {
            CreationTime = DateTime.Now;
        }

        public ESession(AnalysisType analysisType, Nullable<DateTime> creationTime = default(Nullable<DateTime>), ESubject customer = default(ESubject), List<SkinConcern> skinConcerns = default(List<SkinConcern>), String operatorName = default(String), String remark = default(String))
        {
            AnalysisType = analysisType;
            // A null creationTime falls back to the current local time, and any supplied value is
            // kept as given.
            CreationTime = creationTime == null ? DateTime.Now : creationTime.Value;
            Customer = customer;
            SkinConcerns = skinConcerns;
            OperatorName = operatorName;
            Remark = remark;
        }
    }
}
