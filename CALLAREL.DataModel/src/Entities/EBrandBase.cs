/*
 * A brand aggregate keyed by a Guid, whose Id alone decides equality, so two brands with different
 * names but the same Id are equal. Timestamps are stamped in UTC at construction and Updated
 * refreshes LastUpdated. The Set methods overwrite the Id, timestamps or read-only flag directly.
 */
using JALDATIX.Application.Domain;

namespace CALLAREL.DataModel.Entities;

/// <summary>
/// The base of a <see cref="EBrandBase"/>.
/// </summary>
public abstract class EBrandBase : Entity<Guid>, IAggregateRoot, IBrand, IEquatable<EBrandBase>
{
	/// <inheritdoc />		
	public virtual string Name { get; set; }

	/// <inheritdoc />		
	public virtual string? Description { get; set; }

	/// <inheritdoc />		
	public virtual string? ImagePath { get; set; }

	/// <inheritdoc />		
	public virtual bool IsFavorite { get; set; }

	/// <inheritdoc />		
	public virtual bool IsNew { get; private set; }

	/// <inheritdoc />		
	public virtual bool IsCustomized { get; private set; }

	/// <inheritdoc />		
	public virtual bool IsHidden { get; set; }

	/// <inheritdoc />		
	public virtual bool IsReadOnly { get; private set; }

	/// <inheritdoc />		
	public virtual DateTime Created { get; private set; }

	/// <inheritdoc />		
	public virtual DateTime LastUpdated { get; private set; }

	/// <inheritdoc />		
	public virtual DateTime LastCustomized { get; private set; }

	/// <inheritdoc />	
	public EBrandBase()
	{
		Created = DateTime.UtcNow;
		// Copying Created instead of reading the clock again makes both timestamps identical for a
		// fresh instance.
		LastUpdated = Created;
	}

	/// <inheritdoc />		
	public virtual void SetId(Guid id)
	{
		// Replaces the Id that equality is based on, so a brand compares differently after this
		// call.
		Id = id;
	}

	/// <inheritdoc />		
	public virtual void SetCreated(DateTime created)
	{
		Created = created;
	}

	/// <inheritdoc />		
	public virtual void SetLastUpdated(DateTime lastUpdated)
	{
		LastUpdated = lastUpdated;
	}

	/// <inheritdoc />		
	public virtual void SetIsReadOnly(bool value)
	{
		IsReadOnly = value;
	}

	/// <inheritdoc />		
	public virtual void Updated()
	{
		// Uses UTC like the constructor, so LastUpdated stays comparable with Created.
		LastUpdated = DateTime.UtcNow;
	}

	/// <inheritdoc />		
	public virtual void Acknowledge()
	{
		IsNew = false;
	}

	/// <inheritdoc />
	public override bool Equals(Entity<Guid> other)
	{
		// Null or a non-brand entity fails the pattern match and compares unequal; a brand is
		// passed on to the Id comparison below.
		return other is EBrandBase brand && Equals(brand);
	}

	/// <inheritdoc />
	public virtual bool Equals(IBrand other)
	{
		// An IBrand implemented by a type outside this hierarchy is never equal here, even with a
		// matching Id.
		return other is EBrandBase brand && Equals(brand);
	}

	/// <inheritdoc />
	public virtual bool Equals(EBrandBase other) => other is not null && Id == other.Id;

	/// <inheritdoc />
	public override string ToString() => Name;
}
