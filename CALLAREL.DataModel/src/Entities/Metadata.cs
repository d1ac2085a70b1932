using JALDATIX.Application.Domain;

namespace CALLAREL.DataModel.Entities
{
	/// <summary>
	/// <see cref="Metadata"/> for the system.
	/// </summary>
	public class Metadata : Entity, IAggregateRoot, IMetadata
	{
		/// <summary>
		/// <see cref="Metadata"/> version number.
		/// </summary>
		public virtual string VersionNumber { get; set; }
	}
}
