using JALDATIX.Application.Domain;
using System;

namespace CALLAREL.DataModel.Entities
{
    /// <summary>
    /// Represents the headless repository of a measuring session's take entity.
    /// </summary>
    public interface ITake : IEntity<int>
    {
        /// <summary>
        /// Gets or sets the date and time of taking the measurements.
        /// </summary>
        public DateTime CreationTime { get; set; }

        /// <summary>
        /// Gets or sets the remark about this take.
        /// </summary>
        string Remark { get; set; }

        /// <summary>
        /// Gets or sets the measuring session associated to this take.
        /// </summary>
        ISession Session { get; set; }
    }
}
