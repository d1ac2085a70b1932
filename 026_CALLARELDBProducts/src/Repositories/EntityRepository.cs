using JALDATIX.Application.Domain;
using JALDATIX.Nhibernate.UnitOfWork;
using NHibernate.Linq;
using System.Data;

namespace CALLAREL.DB.Products.Repositories
{
    /// <summary>
    /// GenericRepository's way for the entities that are not aggregate roots (products, managers,
    /// editors), which its constraint leaves out: every operation starts from an emptied session
    /// and the writes commit at once.
    /// </summary>
    public abstract class EntityRepository<TEntity> where TEntity : Entity<Guid>
    {
        protected readonly NhibernateUnitOfWork _unitOfWork;

        protected EntityRepository(NhibernateUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
        }

        public virtual async Task<IList<TEntity>> GetAllAsync()
        {
            BeginNewSession();
            return await _unitOfWork.Session.Query<TEntity>().OrderBy(x => x.Id).ToListAsync();
        }

        public virtual Task<TEntity> GetByIdAsync(Guid id)
        {
            BeginNewSession();
            return _unitOfWork.Session.GetAsync<TEntity>(id);
        }

        public virtual async Task SaveAsync(TEntity entity)
        {
            BeginNewSession();
            await _unitOfWork.Session.SaveAsync(entity);
            await _unitOfWork.CommitAsync();
        }

        public virtual async Task UpdateAsync(TEntity entity)
        {
            BeginNewSession();
            await _unitOfWork.Session.UpdateAsync(entity);
            await _unitOfWork.CommitAsync();
        }

        public virtual async Task SaveOrUpdateAsync(TEntity entity)
        {
            BeginNewSession();
            await _unitOfWork.Session.SaveOrUpdateAsync(entity);
            await _unitOfWork.CommitAsync();
        }

        public virtual async Task DeleteAsync(TEntity entity)
        {
            BeginNewSession();
            await _unitOfWork.Session.DeleteAsync(entity);
            await _unitOfWork.CommitAsync();
        }

        /// <summary>
        /// Clears an open session, else opens one with its transaction.
        /// </summary>
        protected void BeginNewSession()
        {
            if (_unitOfWork.Session != null && _unitOfWork.Session.IsOpen)
                _unitOfWork.Session.Clear();
            else
                _unitOfWork.BeginTransaction(IsolationLevel.Unspecified);
        }
    }
}
