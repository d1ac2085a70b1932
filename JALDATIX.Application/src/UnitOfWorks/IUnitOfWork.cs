using System;
using System.Data;
using System.Threading.Tasks;

namespace JALDATIX.Application.UnitOfWorks
{
    /// <summary>
    /// A piece of work on the store that is committed or rolled back as a whole.
    /// </summary>
    public interface IUnitOfWork : IDisposable
    {
        void BeginTransaction(IsolationLevel isolationLevel = IsolationLevel.Unspecified);
        void Commit();
        Task CommitAsync();
        void Rollback();
    }
}
