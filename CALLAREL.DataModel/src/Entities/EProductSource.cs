/*
 * Aggregate root keyed by a Guid that holds a named source's user login, password, access code,
 * manager, brands and used device types, plus UTC creation and update timestamps. Both
 * constructors stamp Created and LastUpdated with the same instant and start UsedDevices empty. No
 * setter moves LastUpdated forward, so it changes only when Updated() is called. IEquatable
 * equality looks at UserId alone.
 */
using JALDATIX.Application.Domain;
using JALDATIX.Standard.Helpers;
using CALLAREL.DataModel.Definitions.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLAREL.DataModel.Entities
{
    public class EProductSource : Entity<Guid>, IAggregateRoot, IProductSource, IEquatable<EProductSource>
    {
        public virtual String Name { get; protected set; }

        public virtual Guid UserId { get; protected set; }

        public virtual String UserLogin { get; protected set; }

        public virtual String UserPassword { get; protected set; }

        public virtual String AccessCode { get; protected set; }

        public virtual IManager Manager { get; protected set; }

        public virtual DateTime Created { get; protected set; }

        public virtual DateTime LastUpdated { get; protected set; }

        public virtual IList<EBrandBase> Brands { get; set; }

        public virtual List<CALLARELDeviceType> UsedDevices { get; set; }

        /// <summary>
        /// Assigns only the timestamps and UsedDevices; Name, user data, Manager and Brands stay
        /// unassigned.
        /// </summary>
        protected EProductSource()
        {
            Created = DateTime.UtcNow;
            LastUpdated = Created;
            UsedDevices = new List<CALLARELDeviceType>(Enumerable.Empty<CALLARELDeviceType>());
        }

        public EProductSource(String name, Guid userId, String userPassword, String userLogin, String accessCode, IManager manager)
        {
            Created = DateTime.UtcNow;
            LastUpdated = Created;

            Name = name;
            UserId = userId;
            UserPassword = userPassword;
            UserLogin = userLogin;
            AccessCode = accessCode;
            Manager = manager;
            UsedDevices = new List<CALLARELDeviceType>(Enumerable.Empty<CALLARELDeviceType>());
        }

        public virtual void Updated()
        {
            LastUpdated = DateTime.UtcNow;
        }

        /// <summary>
        /// Two sources with the same UserId are equal even when their Name or credentials differ.
        /// </summary>
        public virtual Boolean Equals(EProductSource other)
        {
            return UserId == other.UserId;
        }

        /// <summary>
        /// Returns Name, which stays null for an instance built through the protected constructor.
        /// </summary>
        public override String ToString()
        {
            return Name;
        }
    }
}
