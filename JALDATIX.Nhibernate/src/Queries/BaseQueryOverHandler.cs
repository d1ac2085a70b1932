/*
 * Runs a query that each subclass builds as a QueryOver, through its underlying criteria, either
 * synchronously or asynchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JALDATIX.Application.Queries;
using JALDATIX.Nhibernate.UnitOfWork;
using NHibernate;

namespace JALDATIX.Nhibernate.Queries
{
    public abstract class BaseQueryOverHandler<TQuery> : BaseNhibernateQueryHandler<TQuery> where TQuery : JALDATIX.Application.Queries.IQuery
    {
        protected BaseQueryOverHandler(NhibernateUnitOfWork unitOfWork) : base(unitOfWork) { }

        public override IEnumerable<TResult> Execute<TResult>(TQuery query)
        {
            var queryOver = GetQueryOver<TResult>(query);
            // Future defers the query until the result is enumerated, and batches it with other
            // pending future queries of the same session.
            return queryOver.UnderlyingCriteria.Future<TResult>();
        }

        public virtual Task<IEnumerable<TResult>> ExecuteAsync<TResult>(TQuery query)
        {
            var queryOver = GetQueryOver<TResult>(query);
            // GetEnumerableAsync runs the deferred query and returns the task.
            return queryOver.UnderlyingCriteria.Future<TResult>().GetEnumerableAsync();
        }

        /// <summary>
        /// Subclasses build the query here; both Execute methods call it.
        /// </summary>
        protected abstract IQueryOver GetQueryOver<TResult>(TQuery query);
    }
}
