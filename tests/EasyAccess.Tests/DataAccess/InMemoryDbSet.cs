/*
 * Backs the set with one observable collection that queries, enumeration and Local all read, so
 * whatever Add, Attach or Remove change shows at once in later queries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace EasyAccess.Tests.DataAccess
{
    /// <summary>
    /// An entity set held in a list, so the read-store queries run on LINQ to Objects.
    /// </summary>
    internal class InMemoryDbSet<T> : IDbSet<T> where T : class
    {
        private readonly ObservableCollection<T> items;
        /// <summary>
        /// Built once over the collection; LINQ to Objects re-reads the collection on every
        /// enumeration, so later additions are seen.
        /// </summary>
        private readonly IQueryable<T> query;

        public InMemoryDbSet(params T[] entities)
        {
            items = new ObservableCollection<T>(entities);
            query = items.AsQueryable();
        }

        public ObservableCollection<T> Local => items;
        public Type ElementType => query.ElementType;
        public Expression Expression => query.Expression;
        public IQueryProvider Provider => query.Provider;
        public T Add(T entity) { items.Add(entity); return entity; }
        /// <summary>
        /// Attach does the same as Add, since the set tracks no entity states.
        /// </summary>
        public T Attach(T entity) => Add(entity);
        public T Remove(T entity) { items.Remove(entity); return entity; }
        public T Create() => Activator.CreateInstance<T>();
        public TDerived Create<TDerived>() where TDerived : class, T => Activator.CreateInstance<TDerived>();
        /// <summary>
        /// Find throws, so code run against this set must look rows up by query.
        /// </summary>
        public T Find(params object[] keyValues) => throw new NotSupportedException();
        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}
