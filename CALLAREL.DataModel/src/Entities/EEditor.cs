using JALDATIX.Application.Domain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLAREL.DataModel.Entities
{
    /// <summary>
    /// Represents an editor in a database.
    /// </summary>
    public class EEditor : Entity<Guid>, IAggregateRoot, IEditor, IEquatable<EEditor>
    {
        /// <summary>
        /// Name of the editor.
        /// </summary>
        public virtual string Name {get; protected set; }
        /// <summary>
        /// UserId of the editor. => FK
        /// </summary>
        public virtual Guid UserId { get; protected set; }
        /// <summary>
        /// <see cref="IProductSource"/> the editor is assigned to. => FK
        /// </summary>
        public virtual IProductSource ProductSource { get; protected set; }
        /// <summary>
        /// List of <see cref="EBrandBase"/>s the editor is assigned to.
        /// </summary>
        public virtual IList<EBrandBase> Brands { get; set; }


        /// <summary>
        /// Initializes a new instance of <see cref="EEditor"/>.
        /// </summary>
        protected EEditor() { }
        /// <summary>
        /// Initializes a new instance of <see cref="EEditor"/>.
        /// </summary>
        /// <param name="name">Name of the <see cref="EEditor"/>.</param>
        /// <param name="userId">UserId of the <see cref="EEditor"/>.</param>
        /// <param name="productSource"><see cref="IProductSource"/> the <see cref="EEditor"/> is assigned to.</param>
        public EEditor(string name, Guid userId, IProductSource productSource)
        {
            // Brands is not set by this constructor and stays null.
            this.Name = name;
            this.UserId = userId;
            this.ProductSource = productSource;
        }
        /// <summary>
        /// Initializes a new instance of <see cref="EEditor"/>.
        /// </summary>
        /// <param name="name">Name of the <see cref="EEditor"/>.</param>
        /// <param name="userId">UserId of the <see cref="EEditor"/>.</param>
        /// <param name="productSource"><see cref="IProductSource"/> the <see cref="EEditor"/> is assigned to.</param>
        /// <param name="brands">List of <see cref="EBrandBase"/>s the <see cref="EEditor"/> is assigned to.</param>
        public EEditor(string name, Guid userId, IProductSource productSource, IEnumerable<EBrandBase> brands)
        {
            this.Name = name;
            this.UserId = userId;
            this.ProductSource = productSource;
            // ToList copies the sequence, so later changes to the caller's collection do not reach
            // Brands. A null brands throws.
            this.Brands = brands.ToList();
        }


        /// <summary>
        /// Editors are equal by UserId, not by Id. Two editor rows for the same user compare equal.
        /// </summary>
        public virtual bool Equals(EEditor other) => this.UserId == other.UserId;

        /// <summary>
        /// Returns Name as is, which may be null.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
