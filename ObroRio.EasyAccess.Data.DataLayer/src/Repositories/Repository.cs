using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.DataLayer.Contexts;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories
{
	/// <summary>
	/// Base repository for entities keyed by TKey. The context and the tracking mode both come from
	/// the unit of work, so repositories sharing one unit of work share one context.
	/// </summary>
	public abstract class Repository<T, TKey> : IRepository<T, TKey>
		where T : class, IEntity<TKey>
		where TKey : IEquatable<TKey>
	{
		#region Private Members

		private readonly IUnitOfWork unitOfWork;
		private readonly Lazy<IDbSet<T>> dataset;
		private readonly Utility.Logging.ILogger logger;

		/// <summary>
		/// Gets the EF dataset which is used by this repository for the entity type T.
		/// </summary>
		/// <returns></returns>
		protected virtual IDbSet<T> GetDataSet()
		{
			return dataset.Value;
		}

		#endregion Private Members

		#region Protected Members

		/// <summary>
		/// The EF dbcontext
		/// </summary>
		protected SoltaTra Context
		{
			get
			{
				return unitOfWork.Context;
			}
		}

		protected bool NoTracking
		{
			get
			{ 
				return unitOfWork.NoTracking;
			}
		}

		#endregion Protected Members


		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Repository&lt;T, TKey&gt;"/> class.
		/// </summary>
		/// <param name="unitOfWork">The unit of work.</param>
		/// <param name="logger">The logger</param>
		/// <exception cref="System.ArgumentNullException">unitOfWork or logger</exception>
		protected Repository(IUnitOfWork unitOfWork, Utility.Logging.ILogger logger)
		{
			if (unitOfWork == null)
			{
				throw new ArgumentNullException("unitOfWork");
			}

			if (logger == null)
			{
				throw new ArgumentNullException("logger");
			}


			this.unitOfWork = unitOfWork;
			this.logger = logger;

			// The set is looked up once, on first use, as the first public property of the context
			// whose declared type is exactly IDbSet<T>. A property declared as DbSet<T> does not
			// match. If no property matches, the lazy value is null and every call that uses the
			// data set throws a NullReferenceException.
			dataset = new Lazy<IDbSet<T>>(() =>
			{
				var typeofIDbSetT = typeof(IDbSet<T>);
				var propertyInfo = unitOfWork.Context.GetType().GetProperties().FirstOrDefault(x => x.PropertyType == typeofIDbSetT);
				if (propertyInfo != null)
				{
					return (IDbSet<T>)propertyInfo.GetValue(unitOfWork.Context, null);
				}

				return null;
			});
		}

		#endregion Constructors


		#region IRepository<T,TKey> Members

		/// <summary>
		/// Gets the logger instance
		/// </summary>
		public Utility.Logging.ILogger Logger
		{
			get { return logger; }
		}

		/// <summary>
		/// Gets all entities of type T using lazy loading from the underlying EF DataSet
		/// </summary>
		/// <value>
		/// All.
		/// </value>
		public IQueryable<T> All
		{
			get
			{
				try
				{
					// With NoTracking the returned entities are not attached to the context, so
					// edits to them are not saved and the Load, Revert and Reload methods find
					// them Detached.
					if (NoTracking)
					{
						return GetDataSet().AsNoTracking();
					}
					else
					{
						return GetDataSet();
					}
				}
				catch (Exception ex)
				{
					// The message names AllIncluding although the failure happened in All.
					logger.Error(string.Format("{0}: AllIncluding(params Expression<Func<T, object>>[] includeProperties) failed. {1}", this, ex));
					throw;
				}
			}
		}


		/// <summary>
		/// Gets all entities of type T with the including sub objects using Eager loading from the underlying DataSet
		/// </summary>
		/// <param name="includeProperties">The properties to be included</param>
		/// <returns>Returns all entities of type T and their related sub entities</returns>
		public IQueryable<T> AllIncluding(params Expression<Func<T, object>>[] includeProperties)
		{
			try
			{
				IQueryable<T> query = this.All;

				// A null array from an explicit null argument returns the plain query. An empty
				// array gives the same result through the loop.
				if (includeProperties == null)
				{
					return query;
				}

				foreach (var includeProperty in includeProperties)
				{
					query = query.Include(includeProperty);
				}
				return query;
			}
			catch (Exception ex)
			{
				logger.Error(string.Format("{0}: AllIncluding(params Expression<Func<T, object>>[] includeProperties) failed. {1}", this, ex));
				throw;
			}
		}

		/// <summary>
		/// Finds a single entity of type T with the specified key
		/// </summary>
		/// <param name="id">The key of the entity.</param>
		/// <returns>The entity of type T</returns>
		public T Find(TKey id)
		{
			// This goes through All, so it honours NoTracking and always queries the database.
			// DbSet.Find, used by Delete, checks the local cache first.
			return this.All.FirstOrDefault(e => e.Id.Equals(id));
		}

		/// <summary>
		/// Called when an entity should be inserted into the repository without taking into
		/// account the related sub entities.
		/// </summary>
		/// <param name="entity">The entity to insert into the repository</param>
		public virtual void InsertGraph(T entity)
		{
			this.GetDataSet().Add(entity);
		}

		/// <summary>
		/// Called when an entity should be inserted into the repository. Based on the Entity key it will
		/// be inserted or updated into the repository. The entity and all its interconnected
		/// sub entities are considered
		/// </summary>
		/// <param name="entity">The entity to insert or update into the repository</param>
		public virtual void InsertOrUpdate(T entity)
		{
			// Setting the state attaches the entity. An entity whose key is default(TKey), for
			// example 0 for int, is treated as new and inserted. Any other key is marked Modified,
			// so all its scalar properties are written on save.
			using (new DetectChangesDisabler(this.Context.Configuration))
			{
				this.Context.Entry(entity).State = entity.Id.Equals(default(TKey)) ? EntityState.Added : EntityState.Modified; ;
			}
		}

		/// <summary>
		/// Checks if an entity can be deleted from the repository without causing a 
		/// referential integrity or data integrity violation
		/// </summary>
		/// <param name="entity">The entity to delete from the repository</param>
		/// <returns></returns>
		public virtual ValidationResult<T> CanDelete(T entity)
		{
			return new ValidationResult<T>(entity);
		}

		/// <summary>
		/// Deletes an entity of type T with the specified key
		/// </summary>
		/// <param name="id">The key of the entity.</param>
		public virtual void Delete(TKey id)
		{
			// Find returns an entity that is already tracked without querying the database. A key
			// that is not found is ignored and nothing is thrown.
			var entity = GetDataSet().Find(id);
			if (entity != null)
			{
				GetDataSet().Remove(entity);
			}
		}

		/// <summary>
		/// Checks whether an entity is valid in this repository or not.
		/// </summary>
		/// <param name="entity">The entity to validate</param>
		/// <returns><code>True</code> if the entity is valid, otherwise <code>false</code></returns>
		/// <see cref="Validate(T)"/>
		public bool IsValid(T entity)
		{
			var validationResult = Validate(entity);
			return validationResult.IsValid;
		}


		public virtual ValidationResult<T> ValidateProperty(T entity, Expression<Func<T, object>> propertyDescriptor)
		{

			DbPropertyEntry dbPropertyEntry;
			using (new DetectChangesDisabler(this.Context.Configuration))
			{
				// Check for nested property
				var memberExpr = propertyDescriptor.Body as MemberExpression;
				// Handles a path such as e => e.Address.Street. The owner object is obtained by
				// compiling and running the path up to the last member. If that owner is null,
				// GetType throws.
				if (memberExpr != null && memberExpr.Expression.NodeType != ExpressionType.Parameter)
				{

					var nestedPropertyValue = Expression.Lambda<Func<T, object>>(memberExpr.Expression, propertyDescriptor.Parameters).Compile()
						.DynamicInvoke(entity);
					// A complex-type owner has no entry of its own, so validation goes through the
					// root entity's property path. Any other owner gets its own entry.
					var isComplexType = Attribute.IsDefined(nestedPropertyValue.GetType(), typeof(System.ComponentModel.DataAnnotations.Schema.ComplexTypeAttribute));

					
					if (!isComplexType)
					{
						// It is an navigation property, meaning a class
						dbPropertyEntry = this.Context.Entry(nestedPropertyValue).Property(memberExpr.Member.Name);
					}
					else
					{
						// It is an complex property, i.e datatype, temporal datatype, ...
						dbPropertyEntry = this.Context.Entry(entity).Property(propertyDescriptor);
					}
				}
				else
				{
					//It is an first level property, i.e. access  entity.Property
					dbPropertyEntry = this.Context.Entry(entity).Property(propertyDescriptor);
				}
			}


			// Validation runs after the disabler is disposed, so automatic change detection is
			// back on while the errors are collected.
			var validationErrors = dbPropertyEntry.GetValidationErrors();

			var result = new ValidationResult<T>(entity);
			foreach (var validationError in validationErrors)
			{
				result.PropertyValidationErrors.Add(new PropertyValidationError(validationError.PropertyName, validationError.ErrorMessage));
			}

			return result;
		}

		/// <summary>
		/// Validates an entity againts predefined rules.
		/// </summary>
		/// <param name="entity">The entity to validate</param>
		/// <returns></returns>
		/// <seealso cref="IsValid(T)"/>
		public virtual ValidationResult<T> Validate(T entity)
		{
			try
			{
				using (new DetectChangesDisabler(this.Context.Configuration))
				{

					var validResult = this.Context.Entry(entity).GetValidationResult();
					var result = new ValidationResult<T>(entity);
					foreach (var validationError in validResult.ValidationErrors)
					{
						result.PropertyValidationErrors.Add(new PropertyValidationError(validationError.PropertyName, validationError.ErrorMessage));
					}

					return result;
				}
			}
			catch (Exception ex)
			{
				logger.Error(string.Format("{0}: Validate(T entity) failed. {1}", this, ex));
				throw;
			}
		}



		/// <summary>
		/// Gets the name of the property.
		/// </summary>
		/// <typeparam name="TResult">The type of the result.</typeparam>
		/// <param name="propertyExpression">The property expression.</param>
		/// <returns></returns>
		/// <exception cref="System.ArgumentNullException">propertyExpression</exception>
		/// <exception cref="System.ArgumentException">
		/// Invalid argument;propertyExpression
		/// or
		/// Argument is not a property;propertyExpression
		/// </exception>
		protected string GetPropertyName<TResult>(Expression<Func<T, TResult>> propertyExpression)
		{
			if (propertyExpression == null)
				throw new ArgumentNullException("propertyExpression");

			// The UnaryExpression branch covers value-type properties boxed to object, as in e =>
			// (object)e.Count. Any other body type makes the cast throw InvalidCastException
			// instead of ArgumentException.
			var memberExpression = (propertyExpression.Body as MemberExpression) ??
								   ((UnaryExpression)propertyExpression.Body).Operand as MemberExpression;
			if (memberExpression == null)
				throw new ArgumentException("Invalid argument", "propertyExpression");

			var propertyInfo = memberExpression.Member as PropertyInfo;
			if (propertyInfo == null)
				throw new ArgumentException("Argument is not a property", "propertyExpression");

			return propertyInfo.Name;
		}


		/// <summary>
		/// Creates a new instance of an entity of type T which is automatically added
		/// to the repository. In case entity framework is used this function forwards to
		/// DbSet.Create
		/// </summary>
		/// <returns>A new instance of type T</returns>
		public virtual T CreateNew()
		{
			return GetDataSet().Create();
		}

		/// <summary>
		/// Creates a new instance of an entity of type T which is automatically added
		/// to the repository. In case entity framework is used this function forwards to
		/// DbSet.Create
		/// </summary>
		/// <returns>A new instance of type T</returns>
		public virtual T CreateNew<TDerivedEntity>() where TDerivedEntity : class, T
		{
			return GetDataSet().Create<TDerivedEntity>();
		}

		public IList<TKey> GetAllIds()
		{
			var dataset = this.GetDataSet();
			var x = Expression.Parameter(typeof(T), "o");
			// The selector is built by hand from the IEntity<TKey>.Id property, so the projection
			// runs in the database and only the keys are fetched.
			var idselector = Expression.Lambda<Func<T, TKey>>(Expression.Property(x, typeof(IEntity<TKey>).GetProperty("Id")), x);
			var query = dataset.Select(idselector);

			return query.ToList();
		}


		/// <summary>
		/// Used when a lazy loaded navigation property needs to be loaded explictly.
		/// In case of EntityFramework this methods loads the specified property regardless
		/// of the status of the repository context
		/// </summary>
		/// <typeparam name="TProperty"></typeparam>
		/// <param name="entity"></param>
		/// <param name="property"></param>
		public void LoadReference<TProperty>(T entity, System.Linq.Expressions.Expression<Func<T, TProperty>> property) where TProperty : class
		{
			using (new DetectChangesDisabler(Context.Configuration))
			{
				DbEntityEntry<T> entry = this.Context.Entry(entity);

				// Added entities have no database row, and Detached ones cannot load, so both are
				// skipped without any error.
				switch (entry.State)
				{
					case EntityState.Added:
					case EntityState.Detached:
						break;
					default:
						entry.Reference(property).Load();
						break;
				}
			}
		}

		/// <summary>
		/// Used when a lazy loaded collection property needs to be loaded explictly.
		/// Collection properties are the one which hold a collection of data, e.g.
		/// have a type ICollection{TSomeType}
		/// </summary>
		/// <typeparam name="TProperty"></typeparam>
		/// <param name="entity"></param>
		/// <param name="property"></param>
		public void LoadCollection<TProperty>(T entity, Expression<Func<T, ICollection<TProperty>>> property) where TProperty : class
		{
			using (new DetectChangesDisabler(Context.Configuration))
			{
				DbEntityEntry<T> entry = this.Context.Entry(entity);

				switch (entry.State)
				{
					case EntityState.Added:
					case EntityState.Detached:
						break;
					default:
						entry.Collection(property).Load();
						break;
				}
			}
		}


		/// <summary>
		/// Gets the original entity before all changes were done.
		/// Returns null for added or detached entities.
		/// </summary>
		/// <param name="entity"></param>
		/// <returns></returns>
		public T GetOriginalEntity(T entity)
		{
			using (new DetectChangesDisabler(Context.Configuration))
			{
				var entry = Context.Entry(entity);
				if ((entry.State == EntityState.Added) ||
					(entry.State == EntityState.Detached) ||
					entry.OriginalValues == null)
				{
					return default(T);
				}
				else
				{
					// The snapshot is a new object built from the original values. It is not
					// tracked by the context.
					return (T)entry.OriginalValues.ToObject();
				}
			}
		}

		/// <summary>
		/// Revert all changes made to a given enity
		/// </summary>
		/// <param name="entity" />
		public void RevertChanges(T entity)
		{
			this.RevertChanges((object)entity);
		}

		/// <summary>
		/// Revert all changes made to a specific untyped entity.
		/// For e.g. when an entity is returned by an projection query
		/// the entity is returned as untyped reference and this method can be used to
		/// revert the changes for this entity.
		/// </summary>
		/// <param name="untypedEntity"></param>
		public void RevertChanges(object untypedEntity)
		{
			if (untypedEntity == null)
			{
				throw new ArgumentNullException("untypedEntity");
			}
			// Order matters. A Modified entry first gets its original values back and is then set
			// to Unchanged. Because the later checks see the new state, each entry goes through at
			// most one transition.
			var entry = Context.Entry(untypedEntity);
			if (entry != null)
			{
				if (entry.State == EntityState.Modified)
				{
					entry.CurrentValues.SetValues(entry.OriginalValues);
					entry.State = EntityState.Unchanged;
				}
				if (entry.State == EntityState.Added)
				{
					// Detaching an Added entity takes it out of the context completely. Nothing is
					// left to roll back.
					entry.State = EntityState.Detached;
				}
				if (entry.State == EntityState.Deleted)
				{
					entry.State = EntityState.Unchanged;
				}
			}
		}

		#endregion IRepository<T,TKey> Members

		/// <summary>
		/// Reloads an entity from the database.
		/// In Entity Framework 5 disabling of change tracking DOES NOT disable updating of the original
		/// values of an entity (which is done duing loading a entity from the database).
		/// Afterwards <see cref="OnReloadEntity(T)"/> is called.
		/// </summary>
		/// <param name="entity"></param>
		public void Reload(T entity)
		{
			// The format indexes are swapped on purpose: {1} is the Id and {0} is the type name.
			logger.Debug("Reload of entity {1} of type {0}", typeof(T).Name, entity.Id);
			using (new DetectChangesDisabler(Context.Configuration))
			{
				DbEntityEntry<T> entry = this.Context.Entry(entity);

				// An Added entity has no row to reload from, so it is skipped. The OnReloadEntity
				// hook is still called.
				if (entry != null
						&& entry.State != EntityState.Added)
				{
					entry.Reload();
				}

				this.OnReloadEntity(entity);
			}
		}

		/// <summary>
		/// Called when an entity is about to be reloaed. Enables derived repositories
		/// to handle their entity specific extensions for the reloading proecess
		/// </summary>
		/// <param name="entity"></param>
		protected virtual void OnReloadEntity(T entity)
		{

		}

		/// <summary>
		/// Refreshes the specific entities in the context with the values from the store.
		/// </summary>
		/// <typeparam name="TCollectionsEntity"></typeparam>
		/// <param name="items"></param>
		protected void RefreshContext<TCollectionsEntity>(IEnumerable<TCollectionsEntity> items)
		{
			if (items == null)
			{
				return;
			}
			((IObjectContextAdapter)Context).ObjectContext.Refresh(RefreshMode.StoreWins, items);
		}

		/// <summary>
		/// Detaches a set (usually IEnumerable) of entities from the object context.
		/// </summary>
		/// <typeparam name="TEntity"></typeparam>
		/// <param name="items"></param>
		protected void DetachItems<TEntity>(IEnumerable<TEntity> items)
		{
			if (items == null)
			{
				return;
			}

			var objectContext = ((IObjectContextAdapter)Context).ObjectContext;
			foreach (var entity in items)
			{
				// Detach throws for objects that the context does not track.
				objectContext.Detach(entity);
			}
		}

		/// <summary>
		/// Activates the automatic change detection of the underlying context.
		/// </summary>
		public void ActivateChangeTracking()
		{
			// This changes the shared context configuration and therefore affects every repository
			// on the same unit of work. Any DetectChangesDisabler that is still open may restore
			// its own value when it is disposed.
			Context.Configuration.AutoDetectChangesEnabled = true;
		}

		public void DeactivateChangeTracking()
		{
			Context.Configuration.AutoDetectChangesEnabled = false;
		}
	}
}
