/*
 * Puts a session step in front of each repository call: an open session is cleared, while a null
 * or closed one makes the unit of work begin a transaction. Deletes and saves or updates then
 * commit through the unit of work; reads and lazy loading leave the session without committing.
 * The async writes run the base synchronous write and its commit together inside Task.Run. The
 * async reads return the base async tasks directly.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JALDATIX.Application.Domain;
using JALDATIX.Application.Domain.Repositories;
using JALDATIX.Nhibernate.UnitOfWork;
using System.Data;
using NHibernate;

namespace JALDATIX.Nhibernate.Repositories
{
    /// <summary>
    /// Every override first calls BeginNewSession, so each operation starts from an emptied
    /// session; the writes then commit at once.
    /// </summary>
    public abstract class GenericRepository<TEntity, ID> : NhibernateRepository<TEntity, ID> where TEntity : Entity<ID>, IAggregateRoot
    {
        protected GenericRepository(NhibernateUnitOfWork unitOfWork) : base(unitOfWork)
        { }

        public override IList<TEntity> CreateSQLQuery(string query)
        {
            try
            {
                // Because the session was just cleared, the native query's results are loaded as
                // new instances rather than reused ones.
                BeginNewSession();
                return base.CreateSQLQuery(query);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        public override void Delete(TEntity aggregateRoot)
        {
            BeginNewSession();
            base.Delete(aggregateRoot);
            // The commit runs only after the base write returns; if the write throws, nothing is
            // committed.
            _unitOfWork.Commit();
        }

        public override Task DeleteAsync(TEntity aggregateRoot)
        {
            // BeginNewSession runs on the calling thread before the task is queued, so the session
            // is already cleared when the pool thread writes.
            BeginNewSession();
            // The delete runs on a pool thread and is committed there, like the synchronous
            // Delete.
            return Task.Run(() => { base.Delete(aggregateRoot); _unitOfWork.Commit(); });
        }

        public override void Save(TEntity entity)
        {
            BeginNewSession();
            base.Save(entity); 
            _unitOfWork.Commit();
        }

        public override void Update(TEntity entity)
        {
            BeginNewSession();
            base.Update(entity);
            _unitOfWork.Commit();
        }

        public override void SaveOrUpdate(TEntity entity)
        {
            BeginNewSession();
            base.SaveOrUpdate(entity);
            _unitOfWork.Commit();
        }

        public override IList<TEntity> GetAll()
        {
            // Reads skip the commit; the returned entities stay attached only until the next call
            // on this repository clears the session.
            BeginNewSession();
            return base.GetAll();
        }

        public override Task<IList<TEntity>> GetAllAsync()
        {
            BeginNewSession();
            // Only the session setup is synchronous here; the task comes straight from the base
            // async query, without Task.Run.
            return base.GetAllAsync();
        }

        public override void LazyLoad(TEntity entity, object proxy)
        {
            // Clearing detaches every entity first, so the base method re-attaches the given
            // entity with Lock before initializing the proxy.
            BeginNewSession();
            base.LazyLoad(entity, proxy);
        }

        public override TEntity GetById(ID id)
        {
            BeginNewSession();
            return base.GetById(id);
        }

        public override Task<TEntity> GetByIdAsync(ID id)
        {
            BeginNewSession();
            return base.GetByIdAsync(id);
        }

        public override TEntity Load(ID id)
        {
            // Load may return an uninitialized proxy, and the next call on this repository clears
            // the session it belongs to.
            BeginNewSession();
            return base.Load(id);
        }

        public override Task<TEntity> LoadAsync(ID id)
        {
            BeginNewSession();
            return base.LoadAsync(id);
        }

        public override Task SaveAsync(TEntity aggregateRoot)
        {
            BeginNewSession();
            // As with DeleteAsync, this write is followed by a commit.
            return Task.Run(() => { base.Save(aggregateRoot); _unitOfWork.Commit(); });
        }

        public override Task UpdateAsync(TEntity aggregateRoot)
        {
            BeginNewSession();
            return Task.Run(() => { base.Update(aggregateRoot); _unitOfWork.Commit(); });
        }

        public override Task SaveOrUpdateAsync(TEntity aggregateRoot)
        {
            BeginNewSession();
            return Task.Run(() => { base.SaveOrUpdate(aggregateRoot); _unitOfWork.Commit(); });
        }

        /// <summary>
        /// Clearing drops every loaded entity and every unflushed change from the session, so
        /// callers must not expect earlier work on this session to survive.
        /// </summary>
        protected void BeginNewSession()
        {
            try
            {
                if (_unitOfWork.Session != null && _unitOfWork.Session.IsOpen)
                {
                    _unitOfWork.Session.Clear();
                }
                else
                {
                    // Taken when the session is null or closed; the unit of work is asked to begin
                    // a transaction with an unspecified isolation level.
                    _unitOfWork.BeginTransaction(IsolationLevel.Unspecified);
                }
            }
            catch(NHibernate.HibernateException e)
            {
                throw e;
            }
        }
    }
}
