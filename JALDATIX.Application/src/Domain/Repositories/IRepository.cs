/*
 * Declares storage operations for one kind of aggregate root, keyed by TId. Every operation has a
 * synchronous and a Task-returning form, except CreateSQLQuery and LazyLoad. The constraint limits
 * repositories to types marked IAggregateRoot, and the one-parameter variant fixes the key to int.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JALDATIX.Application.Domain.Repositories
{
    /// <summary>
    /// Loads and stores the aggregates of one kind.
    /// </summary>
    public interface IRepository<TAggregateRoot, TId> where TAggregateRoot : IAggregateRoot
    {
        TAggregateRoot GetById(TId id);
        Task<TAggregateRoot> GetByIdAsync(TId id);
        TAggregateRoot Load(TId id);
        Task<TAggregateRoot> LoadAsync(TId id);
        IList<TAggregateRoot> GetAll();
        Task<IList<TAggregateRoot>> GetAllAsync();
        /// <summary>
        /// The query is a plain string, and its rows are returned typed as aggregate roots.
        /// </summary>
        IList<TAggregateRoot> CreateSQLQuery(string query);
        void LazyLoad(TAggregateRoot entity, object proxy);
        void Save(TAggregateRoot aggregateRoot);
        Task SaveAsync(TAggregateRoot aggregateRoot);
        void Update(TAggregateRoot aggregateRoot);
        Task UpdateAsync(TAggregateRoot aggregateRoot);
        void SaveOrUpdate(TAggregateRoot aggregateRoot);
        Task SaveOrUpdateAsync(TAggregateRoot aggregateRoot);
        void Delete(TAggregateRoot aggregateRoot);
        Task DeleteAsync(TAggregateRoot aggregateRoot);
    }

    /// <summary>
    /// A repository of aggregates with an integer Id.
    /// </summary>
    public interface IRepository<TAggregateRoot> : IRepository<TAggregateRoot, int> where TAggregateRoot : IAggregateRoot
    {
    }
}
