// Stand-in for Z.EntityFramework.Extensions: UpdateFromQuery, which sets the members of every row a
// query selects. Here the rows are loaded through the query, the member-init expression's values are
// assigned to each, and the query's context saves them.
using System;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Z.EntityFramework.Extensions
{
    public static class BatchUpdateExtensions
    {
        /// <summary>
        /// Assigns the members named in <paramref name="updateFactory"/> (x => new T { A = ..., B = ... })
        /// to each entity the query selects, and returns the number of rows saved.
        /// </summary>
        public static int UpdateFromQuery<T>(this IQueryable<T> query, Expression<Func<T, T>> updateFactory) where T : class
        {
            if (!(updateFactory.Body is MemberInitExpression memberInit))
            {
                throw new ArgumentException("The update must be a member-init expression: x => new T { Member = value }.", nameof(updateFactory));
            }

            var assignments = memberInit.Bindings.OfType<MemberAssignment>()
                .Select(binding => new
                {
                    binding.Member,
                    Value = Expression.Lambda(binding.Expression, updateFactory.Parameters).Compile()
                })
                .ToList();

            var objectQuery = GetObjectQuery(query);
            var entities = query.ToList();
            foreach (var entity in entities)
            {
                foreach (var assignment in assignments)
                {
                    var value = assignment.Value.DynamicInvoke(entity);
                    if (assignment.Member is PropertyInfo property)
                    {
                        property.SetValue(entity, value);
                    }
                    else
                    {
                        ((FieldInfo)assignment.Member).SetValue(entity, value);
                    }
                }
            }

            return entities.Count == 0 ? 0 : objectQuery.Context.SaveChanges();
        }

        /// <summary>
        /// The EF6 query behind a DbSet query (DbQuery keeps it in its internal query).
        /// </summary>
        private static ObjectQuery GetObjectQuery<T>(IQueryable<T> query)
        {
            if (query is ObjectQuery objectQuery)
            {
                return objectQuery;
            }

            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            var internalQuery = query.GetType().GetProperty("InternalQuery", flags)?.GetValue(query);
            var result = internalQuery?.GetType().GetProperty("ObjectQuery", flags)?.GetValue(internalQuery) as ObjectQuery;
            return result ?? throw new NotSupportedException("UpdateFromQuery needs a query of an EF6 DbContext.");
        }
    }
}
