using System.Collections.Generic;

namespace JALDATIX.Application.Queries
{
    /// <summary>
    /// The parameters of a query.
    /// </summary>
    public interface IQuery
    {
    }

    /// <summary>
    /// Runs queries of one kind.
    /// </summary>
    public interface IQueryHandler<TQuery> where TQuery : IQuery
    {
        IEnumerable<TResult> Execute<TResult>(TQuery query);
    }
}
