/*
 * Base for query handlers: takes the unit of work's NHibernate session once, at construction, and
 * shares it with subclasses through a protected field.
 */
using JALDATIX.Application.Queries;
using JALDATIX.Nhibernate.UnitOfWork;
using System.Collections.Generic;
using System.Linq;

namespace JALDATIX.Nhibernate.Queries
{
    public abstract class BaseNhibernateQueryHandler<TQuery> : IQueryHandler<TQuery> where TQuery : IQuery
    {
        protected NHibernate.ISession Session;

        protected BaseNhibernateQueryHandler(NhibernateUnitOfWork unitOfWork)
        {
            Session = unitOfWork.Session;
        }

        /// <summary>
        /// Returns an empty sequence unless a subclass overrides it.
        /// </summary>
        public virtual IEnumerable<TResult> Execute<TResult>(TQuery query)
        {
            return Enumerable.Empty<TResult>();
        }
    }
}
