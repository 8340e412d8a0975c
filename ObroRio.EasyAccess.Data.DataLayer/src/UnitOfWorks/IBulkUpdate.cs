/*
 * Sets one property to one new value for the listed ids, naming the property either by a typed
 * expression or by its string name.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks
{
    public interface IBulkUpdate<TEntity>
    {
        void BulkUpdate<TProperty>(Expression<Func<TEntity, TProperty>> propertyExpression, object newValue, IEnumerable<int> ids);

        void BulkUpdate(string modelPropertyName, object newValue, IEnumerable<int> ids);
    }
}
