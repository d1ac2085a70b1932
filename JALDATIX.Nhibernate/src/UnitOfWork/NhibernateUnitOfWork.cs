/*
 * Wraps a single NHibernate session in a unit of work. BeginTransaction opens the session from the
 * configurator's factory and starts an NHibernate transaction unless an ambient
 * System.Transactions transaction exists. Commit and CommitAsync flush the session, then either
 * just release it (ambient case) or commit its own transaction, rolling back on failure. Rollback
 * and RollbackAsync do the matching cleanup, and every one of these paths that reaches a session
 * disposes it and sets Session to null, so BeginTransaction must run again before the object is
 * reused. The flag captured in BeginTransaction decides which path each later call takes.
 */
using JALDATIX.Application.UnitOfWorks;
using JALDATIX.Nhibernate.Configurations;
using NHibernate;
using System;
using System.Data;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using Transaction = System.Transactions.Transaction;
using NHTransaction = NHibernate.ITransaction;

namespace JALDATIX.Nhibernate.UnitOfWork
{
    public class NhibernateUnitOfWork : IUnitOfWork
    {
        #region Field
        /// <summary>
        /// Thằng config nhibernate chịu trách nhiệm tạo session
        /// </summary>
        private readonly INhibernateConfigurator _configurator;

        /// <summary>
        /// UnitOfWork có nằm trong một transaction boundary cha hay không
        /// </summary>
        private bool _isExternalTransactionActive = false;

        /// <summary>
        /// NHibernate session instance cho UnitOfWork này.
        /// </summary>
        private ISession _session;

        #endregion

        #region Property
        /// <summary>
        /// NH Session
        /// </summary>
        public ISession Session
        {
            get { return _session; }
            private set
            {
                // A null value means no open session; HasSession and the rollback guards rely on
                // that.
                _session = value;
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public NhibernateUnitOfWork(
            INhibernateConfigurator configurator
          )
        {
            _configurator = configurator;
        }
        #endregion

        #region Function
        /// <summary>
        /// Flush thay đổi trên NHibernate session
        /// </summary>
        protected virtual void Flush()
        {
            Session.Flush();
        }

        /// <inheritdoc />
        protected virtual async Task FlushAsync()
        {
            await Session.FlushAsync();
        }

        protected virtual void Clear()
        {
            Session.Clear();
        }

        protected virtual void Close()
        {
            Session.Close();
        }

        /// <summary>
        /// Disposes the unit of work.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Disposing commits rather than rolls back whatever session is still open; after
            // Commit or Rollback has already run, Session is null and this returns without work.
            if (disposing)
            {

                if (!HasSession())
                {
                    return;
                }

                Commit();
            }
        }

        private bool HasSession()
        {
            return Session != null;
        }

        /// <summary>
        /// Begins transaction if it's not begun before.
        /// </summary>
        /// <param name="isolationLevel">Isolation level for the transaction</param>
        /// <remarks>If an outer unit of work open a isolated transaction, altering isolation level of this transaction is 
        ///not supported, in that case isolationLevel parameter will be ignored</remarks>
        public void BeginTransaction(IsolationLevel isolationLevel = IsolationLevel.Unspecified)
        {
            // Recorded once per session: a non-null Transaction.Current means an ambient
            // System.Transactions scope, and Commit and Rollback then skip NHibernate's own
            // transaction entirely.
            _isExternalTransactionActive = Transaction.Current != null;

            // Each call opens a fresh session and replaces whatever the field held.
            Session = _configurator.GetSessionFactory().OpenSession();
            if (_isExternalTransactionActive)
            {
                return;
            }

            // The isolation level is applied only here, so it has no effect when an ambient
            // transaction was detected above.
            Session.BeginTransaction(isolationLevel);
        }

        public void Commit()
        {
            try
            {

                // Flushing first sends pending changes to the database before any commit; on
                // failure Rollback disposes the session and the exception is rethrown.
                Flush();
            }
            catch (HibernateException exception)
            {
                Rollback();
                throw exception;
            }
            catch
            {
                Rollback();
                throw;
            }

            // With an ambient transaction there is no NHibernate transaction to commit; the outer
            // transaction is left to its owner and only the session is released.
            if (_isExternalTransactionActive)
            {
                Session.Dispose();
                Session = null;
                return;
            }

            // This is the transaction started by BeginTransaction on the same session.
            NHTransaction tran = Session.GetCurrentTransaction();
            try
            {
                tran.Commit();
            }
            catch
            {
                // Errors from the rollback are swallowed so that the original commit exception is
                // the one that propagates.
                try
                {
                    tran.Rollback();
                }
                catch
                {
                    // ignored
                }

                throw;
            }
            finally
            {
                // The finally block runs on success and failure alike, so after this path Session
                // is always null.
                tran.Dispose();
                Session.Dispose();
                Session = null;
            }
        }

        /// <inheritdoc />
        public async Task CommitAsync()
        {

            try
            {
                // Same sequence as Commit, using the asynchronous NHibernate calls.
                await FlushAsync();
            }
            catch (HibernateException exception)
            {
                await RollbackAsync();
                throw exception;
            }
            catch
            {
                await RollbackAsync();
                throw;
            }

            if (_isExternalTransactionActive)
            {
                Session.Dispose();
                Session = null;
                return;
            }

            NHTransaction tran = Session.GetCurrentTransaction();
            try
            {
                await tran.CommitAsync();
            }
            catch (Exception ex)
            {
                try
                {
                    await tran.RollbackAsync();
                }
                catch
                {
                    //ignored
                }

                // ExceptionDispatchInfo rethrows the commit exception with its original stack
                // trace after the rollback attempt.
                ExceptionDispatchInfo.Capture(ex).Throw();
            }
            finally
            {
                tran.Dispose();
                Session.Dispose();
                Session = null;
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) does the commit; SuppressFinalize follows the standard dispose
            // pattern.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Rallback 
        /// </summary>
        public void Rollback()
        {
            // This guard lets Rollback be called more than once, for example from Commit's catch
            // block after a session was already released.
            if (!HasSession()) // Làm gì có session nữa mà rollback.
            {
                return;
            }

            if (_isExternalTransactionActive)
            {
                Session.Dispose();
                Session = null;
                return;
            }

            NHTransaction tran = Session.GetCurrentTransaction();
            try
            {
                // Rollback failures are ignored; the finally block still disposes the transaction
                // and session.
                tran.Rollback();
            }
            catch
            {
            }
            finally
            {
                tran.Dispose();
                Session.Dispose();
                Session = null;
            }
        }

        /// <inheritdoc />
        public async Task RollbackAsync()
        {
            // Mirrors Rollback: a missing session means nothing is left to undo.
            if (!HasSession())
            {
                return;
            }

            if (_isExternalTransactionActive)
            {
                Session.Dispose();
                Session = null;
                return;
            }

            var tran = Session.GetCurrentTransaction();
            try
            {
                await tran.RollbackAsync();
            }
            catch
            {
            }
            finally
            {
                tran.Dispose();
                Session.Dispose();
                Session = null;
            }
        }

        #endregion
    }
}
