/*
 * Gives query handlers the ADO.NET connection of the session that the base constructor has already
 * taken from the unit of work.
 */
using JALDATIX.Application.Queries;
using JALDATIX.Nhibernate.UnitOfWork;
using System.Data.Common;

namespace JALDATIX.Nhibernate.Queries
{
    public abstract class BaseAdoNetQueryHandler<TQuery> : BaseNhibernateQueryHandler<TQuery> where TQuery : IQuery
    {
        protected DbConnection Connection;

        protected BaseAdoNetQueryHandler(NhibernateUnitOfWork unitOfWork) : base(unitOfWork)
        {
            Connection = Session.Connection;
        }
    }
}
