using System;
using JALDATIX.Application.Domain;
using JALDATIX.Application.Domain.Repositories;
using System.Collections.Generic;
using JALDATIX.Nhibernate.UnitOfWork;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;
using System.Threading.Tasks;

namespace JALDATIX.Nhibernate.Repositories
{
    /// <summary>
    /// Base nhibernate repository.
    /// Impelements both IRepository and IReadOnlyRepository
    /// </summary>
    public abstract class NhibernateRepository<TAggregateRoot, TId> : IRepository<TAggregateRoot, TId>
        where TAggregateRoot : Entity<TId>, IAggregateRoot
    {
        /// <summary>
        /// Shared by every repository built on the same unit of work; all calls go through its
        /// current Session.
        /// </summary>
        protected readonly NhibernateUnitOfWork _unitOfWork;

        public NhibernateRepository(NhibernateUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Removes entity from nhibernate session
        /// </summary>
        /// <param name="aggregateRoot">Entity object</param>
        public virtual void Delete(TAggregateRoot aggregateRoot)
        {
            // The row is removed only when the session flushes or the transaction commits.
            _unitOfWork.Session.Delete(aggregateRoot);
        }

        /// <summary>
        /// Removes entity from nhibernate session
        /// </summary>
        /// <param name="aggregateRoot">Entity object</param>
        public virtual Task DeleteAsync(TAggregateRoot aggregateRoot)
        {
            try
            {
                // The catch only sees exceptions thrown while starting the call; failures inside
                // the returned task are not caught here.
                return _unitOfWork.Session.DeleteAsync(aggregateRoot);
            }
            catch (NHibernate.HibernateException e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Finds all entities
        /// </summary>
        /// <returns>IList of all objects</returns>
        public virtual IList<TAggregateRoot> GetAll()
        {
            // Ordered by identifier so repeated calls return rows in a stable order.
            return _unitOfWork.Session.CreateCriteria<TAggregateRoot>()
                                    .AddOrder( Order.Asc( Projections.Id() ) )
                                    .List<TAggregateRoot>();
        }

        /// <summary>
        /// Finds all entities
        /// </summary>
        /// <returns>IList of all objects</returns>
        public virtual Task<IList<TAggregateRoot>> GetAllAsync()
        {
            try
            {
                return _unitOfWork.Session.CreateCriteria<TAggregateRoot>()
                                        .AddOrder(Order.Asc(Projections.Id()))
                                        .ListAsync<TAggregateRoot>();
            }
            catch (NHibernate.HibernateException e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Allow to load lazy properties
        /// </summary>
        /// <param name="entity">Entity</param>
        /// <param name="proxy">The proxy of the lazy property to get (property.PropertyName)</param>
        public virtual void LazyLoad(TAggregateRoot entity, object proxy)
        {
            // Transient entities have no row to load from, and proxies that are already
            // initialized need no work, so both are skipped.
            if (!entity.IsTransient() && !NHibernateUtil.IsInitialized(proxy))
            {
                // The unit of work's own session is used and left open, so later calls can still
                // use it.
                ISession session = _unitOfWork.Session;
                {
                    //attach the entity to the session
                    session.Lock(entity, LockMode.None);
                    NHibernateUtil.Initialize(proxy);
                }
            }
        }

        /// <summary>
        /// Force the load 
        /// </summary>
        /// <param name="id">Id of the entity</param>
        /// <returns>The object</returns>
        public virtual TAggregateRoot GetById(TId id)
        {
            // Get queries at once and returns null when no row has this id.
            return _unitOfWork.Session.Get<TAggregateRoot>(id);
        }

        /// <summary>
        /// Force the load 
        /// </summary>
        /// <param name="id">Id of the entity</param>
        /// <returns>The object</returns>
        public virtual Task<TAggregateRoot> GetByIdAsync(TId id)
        {
            try
            {
                return _unitOfWork.Session.GetAsync<TAggregateRoot>(id);
            }
            catch (NHibernate.HibernateException e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Load only when called
        /// </summary>
        /// <param name="id">Id of the entity</param>
        /// <returns>The object</returns>
        public virtual TAggregateRoot Load(TId id)
        {
            // Load may hand back an uninitialized proxy; a missing row shows up only when the
            // proxy is first used.
            return _unitOfWork.Session.Load<TAggregateRoot>(id);
        }

        /// <summary>
        /// Load only when called
        /// </summary>
        /// <param name="id">Id of the entity</param>
        /// <returns>The object</returns>
        public virtual Task<TAggregateRoot> LoadAsync(TId id)
        {
            try
            {
                return _unitOfWork.Session.LoadAsync<TAggregateRoot>(id);
            }
            catch (NHibernate.HibernateException e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Saves or Update an entity
        /// </summary>
        /// <param name="aggregateRoot">Entity object</param>
        public virtual void SaveOrUpdate(TAggregateRoot aggregateRoot)
        {
            _unitOfWork.Session.SaveOrUpdate(aggregateRoot);
        }

        public virtual Task SaveOrUpdateAsync(TAggregateRoot aggregateRoot)
        {
            try
            {
                return _unitOfWork.Session.SaveOrUpdateAsync(aggregateRoot);
            }
            catch (NHibernate.HibernateException e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Persist this entity
        /// </summary>
        /// <param name="aggregateRoot">Entity</param>
        public virtual void Save(TAggregateRoot aggregateRoot)
        {
            _unitOfWork.Session.Save(aggregateRoot);
        } 
        
        public virtual Task SaveAsync(TAggregateRoot aggregateRoot)
        {
            try
            {
                return _unitOfWork.Session.SaveAsync(aggregateRoot);
            }
            catch (NHibernate.HibernateException e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Update entity to db
        /// </summary>
        /// <param name="aggregateRoot">Entity object</param>
        public virtual void Update(TAggregateRoot aggregateRoot)
        {
            _unitOfWork.Session.Update(aggregateRoot);
        }  

        public virtual Task UpdateAsync(TAggregateRoot aggregateRoot)
        {
            try
            {
                return _unitOfWork.Session.UpdateAsync(aggregateRoot);
            }
            catch (NHibernate.HibernateException e)
            {
                throw e;
            }
        }

        /// <summary>
        /// http://stackoverflow.com/questions/3615270/nhibernate-native-query-with-bypass-orm
        /// ISQLQuery qry = Session.CreateSQLQuery("select * from abc table");
        ///qry.AddEntity(typeof(ABC));
        ///qry.SetFirstResult(0); - optional
        ///qry.SetMaxResults(100500); - optional
        ///IList<ABC> items = qry.List<ABC>();
        /// </summary>
        /// <returns>The sql query.</returns>
        public virtual IList<TAggregateRoot> CreateSQLQuery(string query)
        {
            try
            {
                 // AddEntity maps each result row onto TAggregateRoot, so the query must return
                 // all of its mapped columns.
                 return _unitOfWork.Session.CreateSQLQuery(query).AddEntity(typeof(TAggregateRoot)).List<TAggregateRoot>();
            }
            catch(Exception e)
            {
                // Any failure is written to the console and handed on to the caller.
                Console.WriteLine(e.Message);
                throw;
            }
        }
    }

    /// <summary>
    /// Shorthand for aggregates whose identifier is an int.
    /// </summary>
    public class NhibernateRepository<TAggregateRoot> : NhibernateRepository<TAggregateRoot, int>, IRepository<TAggregateRoot>
        where TAggregateRoot : Entity, IAggregateRoot
    {
        public NhibernateRepository(NhibernateUnitOfWork unitOfWork) : base(unitOfWork)
        { }
    }
}
