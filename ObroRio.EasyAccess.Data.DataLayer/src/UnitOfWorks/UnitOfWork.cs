/*
 * Wraps a data context so that saves run inside one database transaction, together with raw SQL
 * commands that subclasses queue through AddSqlCommand. SaveChangesInTransaction runs an optional
 * check first, then the before-save hook, the context save, and the after-save hook that replays
 * the queued commands, and only then commits. Any exception rolls the whole transaction back and
 * is rethrown. Queued commands are disposed and cleared after every save attempt, whether it
 * succeeded or failed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Exceptions;
using ObroRio.EasyAccess.Data.DataLayer.Contexts;

namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks
{
    public class UnitOfWork : IUnitOfWork
    {
        /// <summary>
        /// Commands wait here until the next save, which runs them after the entity changes and
        /// then disposes them, so each queued command runs at most once.
        /// </summary>
        private readonly ICollection<DbCommand> commands = new Collection<DbCommand>();
        private readonly SoltaTra context;

        #region Constructor

        public UnitOfWork(string connectionStringName)
        {
            this.context = new SoltaTra(connectionStringName);
        }
        #endregion

        #region Properties

        public ISoltaTra Context
        {
            get { return this.context; }
        }

        protected SoltaTra SoltaTra
        {
            get { return this.context; }
        }
        #endregion

        #region Methods

        public int SaveChanges(int lockingPlanId)
        {
            // Serializable isolation keeps the state row read below stable until commit, so the
            // check and the save see the same state.
            return this.SaveChangesInTransaction(IsolationLevel.Serializable, ctx =>
                {
                    var currentLockingPlanState = ctx.LockingPlanStates
                        .AsNoTracking()
                        .Single(ls => ls.Id == lockingPlanId);

                    if (currentLockingPlanState.Status != ObroRio.EasyAccess.Data.Model.LockingPlans.LockingPlanStatus.InEdition)
                    {
                        // Throwing here triggers the rollback below, so nothing is saved unless
                        // the plan is in edition.
                        throw new LockingPlanEditException(lockingPlanId, currentLockingPlanState.Status);
                    }
                });
        }

        protected int SaveChangesInTransaction(IsolationLevel isolation = IsolationLevel.Unspecified,
            Action<SoltaTra> beforeSaveAction = null)
        {
            using (var dbTransaction = this.context.Database.BeginTransaction(isolation))
            {
                try
                {
                    if (beforeSaveAction != null)
                    {
                        beforeSaveAction(this.context);
                    }

                    this.context.Configuration.AutoDetectChangesEnabled = true;
                    this.SaveChangesBeforeContext();
                    // Only this count is returned; the hook results are discarded.
                    var result = this.context.SaveChanges();
                    this.SaveChangesAfterContext();
                    dbTransaction.Commit();
                    return result;
                }
                catch (Exception)
                {
                    dbTransaction.Rollback();
                    throw;
                }
                finally
                {
                    foreach (var command in this.commands)
                    {
                        command.Dispose();
                    }

                    this.commands.Clear();
                }
            }
        }

        protected virtual int SaveChangesBeforeContext()
        {
            return 0;
        }

        protected virtual int SaveChangesAfterContext()
        {
            int result = 0;

            foreach (var command in this.commands)
            {
                int commandResult;

                // Each parameter is copied by name and value into a new SqlParameter, because one
                // SqlParameter can belong to only one parameter collection. Type, size and
                // direction are not carried over, and a parameter that is not a SqlParameter makes
                // Cast throw.
                var parameters = command.Parameters.Cast<SqlParameter>().Select(p => new SqlParameter(p.ParameterName, p.Value)).Cast<object>().ToArray();
                commandResult = this.context.Database.ExecuteSqlCommand(command.CommandText, parameters);

                // Row counts add up, so two commands that touch 3 and 2 rows return 5.
                result += commandResult;
            }

            return result;
        }

        protected void AddSqlCommand(DbCommand command)
        {
            this.commands.Add(command);
        }
        #endregion

        #region Disposing object

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && this.context != null)
            {
                this.context.Dispose();
            }
        }
        #endregion
    }
}
