using JALDATIX.Application.Domain;
using CALLAREL.DataModel.Definitions.Enums;
using System;
using System.Collections.Generic;

namespace CALLAREL.DataModel.Entities
{
    /// <summary>
    /// Represents the headless repository of a measuring session entity.
    /// </summary>
    public interface ISession: IEntity<int>
    {
        /// <summary>
        /// Gets or sets the date and time when this measuring session was created.
        /// </summary>
        DateTime CreationTime { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="AnalysisType"/> of this measuring session.
        /// </summary>
        AnalysisType? AnalysisType { get; set; }

        /// <summary>
        /// Gets or sets the customer associated with this measuring session.
        /// </summary>
        ESubject Customer { get; set; }

        /// <summary>
        /// Gets or sets the list of <see cref="SkinConcern"/>s associated with this measuring session.
        /// </summary>
        List<SkinConcern> SkinConcerns { get; set; }

        /// <summary>
        /// Gets or sets the name of the operator in the context of this measuring session.
        /// </summary>
        string OperatorName { get; set; }

        /// <summary>
        /// Gets or sets the remark in the context of this measuring session.
        /// </summary>
        string Remark { get; set; }

        /// <summary>
        /// Gets or sets the product report groups as JSON data in the context of this measuring session.
        /// </summary>
        string ProductReportGroupsAsDtoJson { get; set; }
    }
}
