/*
 * Collects Entity Framework changes, queued raw SQL commands and bulk-insert change records, then
 * writes them to the database in one transaction. A save calls the context's SaveChanges first,
 * then runs each queued command, then bulk-inserts the change records, and commits last. Any
 * exception rolls the transaction back and is rethrown. Queued commands are disposed and cleared
 * after every save attempt, but the bulk-insert list is cleared only after a commit. IsDirty
 * compares tracked current and original values rather than trusting entry states alone.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Exceptions;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.DataLayer.Contexts;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.LockingPlans;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories
{
	public class UnitOfWork : IUnitOfWork
	{
		private readonly SoltaTra context;
		/// <summary>
		/// The unit owns these commands: SaveChangesInTransaction disposes and clears them after
		/// each save, whether it succeeded or failed.
		/// </summary>
		private readonly ICollection<DbCommand> commands = new Collection<DbCommand>();
		private readonly List<EntityChange> bulkInsertEntityChanges = new List<EntityChange>();
		private UnitOfWorkTracking tracking;

		public bool AreCommandsEmpty => commands.Count == 0;

		internal UnitOfWork()
		{
			context = new SoltaTra();
		}

		public UnitOfWorkTracking Tracking
		{
			get { return tracking; }
			set { tracking = value; }
		}

		/// <summary>
		/// Returns false when no Tracking object has been assigned.
		/// </summary>
		public bool NoTracking => tracking != null && tracking.NoTracking;

		public bool IsDirty
		{
			get
			{
				// Change detection is forced here because DeactivateChangeTracking may have turned
				// automatic detection off.
				context.ChangeTracker.DetectChanges();
				return context.ChangeTracker.Entries().Any(IsDbEntityEntryDirty);
			}
		}

		public UnitOfWork(string connectionStringName)
		{
			context = new SoltaTra(connectionStringName);
		}

		public UnitOfWork(SoltaTra context)
		{
			this.context = context;
		}

		public SoltaTra Context => context;

		public int SaveChanges()
		{
			return SaveChangesInTransaction();
		}

		public int SaveChanges(int lockingPlanId)
		{
			// Serializable isolation holds the status read and the later writes in one isolated
			// transaction. The state row is read with AsNoTracking so it never joins the change
			// tracker. Single throws if no row has that id, and any exception thrown here rolls
			// back before anything is written.
			return SaveChangesInTransaction(IsolationLevel.Serializable, c => {
				var ls = c.LockingPlanStates.AsNoTracking().Single(l => l.Id == lockingPlanId);
				if (ls.Status != LockingPlanStatus.Edit)
					throw new LockingPlanEditException(lockingPlanId, ls.Status);
			});
		}

		private int SaveChangesInTransaction(IsolationLevel isolation = IsolationLevel.Unspecified, Action<SoltaTra> beforeSaveAction = null)
		{
			using (DbContextTransaction trans = context.Database.BeginTransaction(isolation))
			{
				try
				{
					beforeSaveAction?.Invoke(context);

					int count = context.SaveChanges();

					foreach (DbCommand command in commands)
					{
						// Each parameter is copied into a new SqlParameter because a SqlParameter
						// can belong to only one parameter collection at a time. The cast throws
						// for any non-SqlClient parameter, and that exception rolls the
						// transaction back.
						object[] newParams = command.Parameters.Cast<System.Data.SqlClient.SqlParameter>()
							.Select(p => new System.Data.SqlClient.SqlParameter(p.ParameterName, p.Value))
							.Cast<object>().ToArray();

						count += context.Database.ExecuteSqlCommand(command.CommandText, newParams);
					}

					if (bulkInsertEntityChanges.Any())
						context.BulkInsert(bulkInsertEntityChanges);

					trans.Commit();
					// The list is cleared only after a commit, so after a failure the same records
					// are sent again on the next save.
					bulkInsertEntityChanges.Clear();

					return count;
				}
				catch (Exception)
				{
					trans.Rollback();
					throw;
				}
				finally
				{
					foreach (DbCommand command in commands)
					{
						command.Dispose();
					}

					commands.Clear();
				}
			}
		}

		public int SaveChanges(Action<string> logAction)
		{
			if (logAction is null)
				return SaveChanges();

			string logActive = ConfigurationManager.AppSettings["saveChangesLog"];

			// The comparison ignores case, so "TRUE" turns logging on, while "yes" or a missing
			// key saves without logging.
			if (logActive is null || !logActive.Equals("true", StringComparison.OrdinalIgnoreCase))
				return SaveChanges();

			context.Database.Log = logAction;

			try
			{
				return SaveChanges();
			}
			finally
			{
				// Detaches the logger even when the save throws, so later saves on this context
				// are not logged.
				context.Database.Log = null;
			}
		}

		public int SaveChanges(int lockingPlanId, Action<string> logAction)
		{
			if (logAction is null)
				return SaveChanges(lockingPlanId);

			string logActive = ConfigurationManager.AppSettings["saveChangesLog"];

			if (logActive is null || !logActive.Equals("true", StringComparison.OrdinalIgnoreCase))
				return SaveChanges(lockingPlanId);

			context.Database.Log = logAction;

			try
			{
				return SaveChanges(lockingPlanId);
			}
			finally
			{
				context.Database.Log = null;
			}
		}

		public void SetEntityState(Object entity, EntityState state)
		{
			using (new DetectChangesDisabler(Context.Configuration))
			{
				Context.Entry(entity).State = state;
			}
		}

		public void SetEntityTimestampModified<TModel>(TModel entity) where TModel : EntityBase
		{
			this.SetEntityPropertyModified(entity, e => e.Timestamp);
		}

		public void SetEntityPropertyModified<TModel, TProperty>(TModel entity, System.Linq.Expressions.Expression<Func<TModel, TProperty>> propertyExpression)
			where TModel : class, IEntity<Int32>
		{
			using (new DetectChangesDisabler(Context.Configuration))
			{
				DbEntityEntry<TModel> entry = Context.Entry(entity);
				string propertyName = PropertyHelper.GetPropertyName(propertyExpression);
				entry.Property(propertyName).IsModified = true;
			}
		}

		public void EnsureNoPendingChanges()
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposes the context even when it was passed in through the constructor, so callers must
		/// not use it after this unit is disposed.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing && (context != null))
			{
				context.Dispose();
			}
		}

		public void AddSqlCommand(DbCommand command)
		{
			commands.Add(command);
		}

		public void BulkInsert(IEnumerable<EntityChange> entityChanges)
		{
			bulkInsertEntityChanges.AddRange(entityChanges);
		}

		public void ActivateChangeTracking()
		{
			Context.Configuration.AutoDetectChangesEnabled = true;
		}

		public void DeactivateChangeTracking()
		{
			Context.Configuration.AutoDetectChangesEnabled = false;
		}

		private bool IsDbEntityEntryDirty(DbEntityEntry entry)
		{
			switch (entry.State)
			{
				case EntityState.Unchanged:
				case EntityState.Detached:
					return false;
				case EntityState.Modified:
					// A Modified entry counts as dirty only if some value really changed; setting
					// a property to its current value leaves it clean.
					return !AreValuesEqual(entry.CurrentValues, entry.OriginalValues);
				case EntityState.Added:
					// A new entity counts as dirty only if some value is non-default; for example,
					// Id 0, null or empty strings and false leave it clean.
					return !AreValuesDefault(entry.CurrentValues);
				// Deleted and any other state count as dirty.
				default:
					return true;
			}
		}

		private static bool AreValuesEqual(DbPropertyValues currentValues, DbPropertyValues originalValues)
		{
			if (ReferenceEquals(currentValues, originalValues)) return true;
			if (currentValues == null || originalValues == null) return false;

			foreach (string propertyName in currentValues.PropertyNames)
			{
				var currentValue = currentValues[propertyName];
				var originalValue = originalValues[propertyName];

				// Complex properties come back as nested DbPropertyValues and are compared
				// recursively, assuming the original value has the same shape.
				if (currentValue is DbPropertyValues innerCurrentValues)
				{
					if (AreValuesEqual(innerCurrentValues, (DbPropertyValues)originalValue))
						continue;

					return false;
				}

				if (!object.Equals(currentValue, originalValue))
					return false;
			}

			return true;
		}

		private static bool AreValuesDefault(DbPropertyValues values)
		{
			if (ReferenceEquals(values, null)) return true;

			foreach (string propertyName in values.PropertyNames)
			{
				var value = values[propertyName];

				if (value == null)
					continue;

				if (value is DbPropertyValues innerValues)
				{
					if (AreValuesDefault(innerValues))
						continue;

					return false;

				}

				if (value is string stringValue)
				{
					if (string.IsNullOrEmpty(stringValue))
						continue;

					return false;
				}

				var valueType = value.GetType();

				if (valueType.IsValueType)
				{
					// The boxed default of the value type is the comparison target, for example 0
					// for int or false for bool.
					var defaultValue = Activator.CreateInstance(valueType);
					if (object.Equals(value, defaultValue))
						continue;

					return false;
				}

				// Any other non-null reference value, such as a byte array, counts as non-default.
				return false;
			}

			return true;
		}
	}
}
