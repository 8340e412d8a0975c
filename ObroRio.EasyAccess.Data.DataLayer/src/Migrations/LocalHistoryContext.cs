namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    #region Usings

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Data.Common;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.History;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;

    #endregion

    /// <summary>
    /// The Local History Context class.
    /// </summary>
    internal class LocalHistoryContext : HistoryContext
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalHistoryContext" /> class.
        /// </summary>
        /// <param name="existingConnection">
        /// The existing connection.
        /// </param>
        /// <param name="defaultSchema">
        /// The default schema.
        /// </param>
        /// <param name="contextKey">
        /// The context key.
        /// </param>
        /// <param name="ignoreLastMigration">
        /// The ignore last migration.
        /// </param>
        internal LocalHistoryContext(
            DbConnection existingConnection, string defaultSchema, string contextKey, bool ignoreLastMigration)
            : base(existingConnection, defaultSchema)
        {
            // Migrations are found by reflection in this assembly and namespace, so a migration
            // class moved elsewhere drops out of the history.
            Type configurationType = typeof(Configuration);
            // Sorting by Id gives time order because migration ids begin with a timestamp.
            var allMigrationsMetaData = (from t in configurationType.Assembly.GetTypes().AsEnumerable()
                                         where t.Namespace == configurationType.Namespace && t.IsSubclassOf(typeof(DbMigration)) &&
                                               typeof(IMigrationMetadata).IsAssignableFrom(t)
                                         select (IMigrationMetadata)Activator.CreateInstance(t)).OrderBy(m => m.Id).ToList();

            // Every row carries the running Entity Framework version; Single throws if the
            // attribute is missing or doubled.
            string productVersion = GetEntityFrameworkVersion();
            // Target holds the Base64 model snapshot of each migration, stored as the history
            // Model bytes.
            var hString = allMigrationsMetaData.Select(m => new HistoryRow
                                                                {
                                                                    MigrationId = m.Id,
                                                                    ContextKey = contextKey,
                                                                    Model = Convert.FromBase64String(m.Target),
                                                                    ProductVersion = productVersion
                                                                }).ToList();

            // Dropping the newest row makes the tooling treat the last migration as not yet
            // applied, so it can be scaffolded again; an empty list is left as is.
            if (ignoreLastMigration && hString.Count > 0)
            {
                hString.RemoveAt(hString.Count - 1);
            }

            // The history is served from memory, so the database history table is not read here.
            History = new ListDbSet<HistoryRow>(hString);
        }

        #endregion

        #region Methods

        /// <summary>
        /// The get entity framework version.
        /// </summary>
        /// <returns>
        /// The System.String.
        /// </returns>
        private static string GetEntityFrameworkVersion()
        {
            AssemblyInformationalVersionAttribute versionAttribute = typeof(HistoryContext).Assembly.GetCustomAttributes(false)
                .OfType<AssemblyInformationalVersionAttribute>().Single();
            return versionAttribute.InformationalVersion;
        }

        #endregion

        /// <summary>
        /// The list db set.
        /// </summary>
        /// <typeparam name="T">
        /// The T
        /// </typeparam>
        private class ListDbSet<T> : IDbSet<T> where T : class
        {
            #region Fields

            /// <summary>
            /// The list.
            /// </summary>
            private readonly IList<T> list;

            /// <summary>
            /// The local.
            /// </summary>
            private readonly ObservableCollection<T> local = new ObservableCollection<T>();

            /// <summary>
            /// The query.
            /// </summary>
            private readonly IQueryable<T> query;

            #endregion

            #region Constructors and Destructors

            /// <summary>
            /// Initializes a new instance of the <see cref="ListDbSet{T}"/> class.
            /// </summary>
            /// <param name="list">
            /// The list.
            /// </param>
            public ListDbSet(IList<T> list)
            {
                // The list is kept, not copied, so later changes to it show through the query.
                this.list = list;
                this.query = list.AsQueryable();
                foreach (T item in list)
                {
                    // Local starts as a copy and does not follow later changes to the list.
                    this.local.Add(item);
                }
            }

            #endregion

            #region Public Properties

            /// <summary>
            /// Gets the local.
            /// </summary>
            public ObservableCollection<T> Local
            {
                get
                {
                    return this.local;
                }
            }

            /// <summary>
            /// Gets the element type.
            /// </summary>
            public Type ElementType
            {
                get
                {
                    return typeof(T);
                }
            }

            /// <summary>
            /// Gets the expression.
            /// </summary>
            public Expression Expression
            {
                get
                {
                    return this.query.Expression;
                }
            }

            /// <summary>
            /// Gets the provider.
            /// </summary>
            public IQueryProvider Provider
            {
                get
                {
                    return this.query.Provider;
                }
            }

            #endregion

            #region Public Methods and Operators

            /// <summary>
            /// The add.
            /// </summary>
            /// <param name="entity">
            /// The entity.
            /// </param>
            /// <returns>
            /// The T.
            /// </returns>
            /// <exception cref="NotSupportedException">
            /// </exception>
            public T Add(T entity)
            {
                // The set is read-only; any attempt to change it throws.
                throw new NotSupportedException();
            }

            /// <summary>
            /// The attach.
            /// </summary>
            /// <param name="entity">
            /// The entity.
            /// </param>
            /// <returns>
            /// The T.
            /// </returns>
            /// <exception cref="NotSupportedException">
            /// </exception>
            public T Attach(T entity)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// The create.
            /// </summary>
            /// <typeparam name="TDerivedEntity">
            /// </typeparam>
            /// <returns>
            /// The TDerivedEntity.
            /// </returns>
            /// <exception cref="NotSupportedException">
            /// </exception>
            public TDerivedEntity Create<TDerivedEntity>() where TDerivedEntity : class, T
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// The create.
            /// </summary>
            /// <returns>
            /// The T.
            /// </returns>
            /// <exception cref="NotSupportedException">
            /// </exception>
            public T Create()
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// The find.
            /// </summary>
            /// <param name="keyValues">
            /// The key values.
            /// </param>
            /// <returns>
            /// The T.
            /// </returns>
            /// <exception cref="NotSupportedException">
            /// </exception>
            public T Find(params object[] keyValues)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// The remove.
            /// </summary>
            /// <param name="entity">
            /// The entity.
            /// </param>
            /// <returns>
            /// The T.
            /// </returns>
            /// <exception cref="NotSupportedException">
            /// </exception>
            public T Remove(T entity)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// The get enumerator.
            /// </summary>
            /// <returns>
            /// The System.Collections.Generic.IEnumerator`1[T -&gt; T].
            /// </returns>
            public IEnumerator<T> GetEnumerator()
            {
                // Enumeration runs over the in-memory list through LINQ to Objects.
                return this.query.GetEnumerator();
            }

            /// <summary>
            /// The get enumerator.
            /// </summary>
            /// <returns>
            /// The System.Collections.IEnumerator.
            /// </returns>
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }

            #endregion
        }
    }
}
