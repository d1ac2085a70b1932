namespace JALDATIX.Application.Domain
{
    /// <summary>
    /// An object with an identity.
    /// </summary>
    public interface IEntity<TId>
    {
        TId Id { get; }
    }

    /// <summary>
    /// Marks the entity through which an aggregate is loaded and stored.
    /// </summary>
    public interface IAggregateRoot
    {
    }

    /// <summary>
    /// An entity whose identity is its Id: two entities are equal when they have the same Id, and
    /// an entity that has no Id yet (transient) equals only itself.
    /// </summary>
    public abstract class Entity<TId> : IEntity<TId>
    {
        public virtual TId Id { get; protected set; }

        public virtual bool IsTransient() => Equals(Id, default(TId));

        public virtual bool Equals(Entity<TId> other)
        {
            if (other is null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return !IsTransient() && !other.IsTransient() && Id.Equals(other.Id);
        }

        public override bool Equals(object obj) => Equals(obj as Entity<TId>);

        public override int GetHashCode() => IsTransient() ? base.GetHashCode() : Id.GetHashCode();
    }

    /// <summary>
    /// An entity with an integer Id.
    /// </summary>
    public abstract class Entity : Entity<int>
    {
    }
}
