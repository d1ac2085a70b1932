/*
 * Abstract base for analysis takes that holds a local-time creation stamp, a remark and the owning
 * session. SoftReset is abstract, so each concrete take defines how its values are cleared.
 */
using JALDATIX.Application.Domain;
using System;

namespace CALLAREL.DataModel.Entities
{
    /// <summary>
    /// Base class only used for inheritance
    /// </summary>
    public abstract class ETakeBase : Entity, ITake, IAggregateRoot
    {
        public virtual DateTime CreationTime { get; set; }

        public virtual String Remark { get; set; }

        public virtual ISession Session { get; set; }

        public abstract void SoftReset();

        public ETakeBase()
        {
            CreationTime = DateTime.Now;
        }
    }
}
