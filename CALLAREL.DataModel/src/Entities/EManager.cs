using JALDATIX.Application.Domain;
using System;

namespace CALLAREL.DataModel.Entities
{
    /// <summary>
    /// Represents a manager in a database.
    /// </summary>
    public class EManager : Entity<Guid>, IAggregateRoot, IManager, IEquatable<EManager>
    {
        /// <summary>
        /// Name of the manager.
        /// </summary>
        public virtual string Name { get; protected set; }
        /// <summary>
        /// UserId of the manager. => FK
        /// </summary>
        public virtual Guid UserId { get; protected set; }


        /// <summary>
        /// Initializes a new instance of <see cref="EManager"/>.
        /// </summary>
        protected EManager() { }
        /// <summary>
        /// Initializes a new instance of <see cref="EManager"/>.
        /// </summary>
        /// <param name="name">Name of the <see cref="EManager"/>.</param>
        /// <param name="userId">UserId of the <see cref="EManager"/>.</param>
        public EManager(string name, Guid userId)
        {
            // Name and UserId can only be set here or by subclasses, because their setters are
            // protected.
            this.Name = name;
            this.UserId = userId;
        }


        /// <summary>
        /// Managers are equal by UserId, not by Id. Two manager rows for the same user compare
        /// equal.
        /// </summary>
        public virtual bool Equals(EManager other) => this.UserId == other.UserId;

        public override string ToString()
        {
            return Name;
        }
    }
}
