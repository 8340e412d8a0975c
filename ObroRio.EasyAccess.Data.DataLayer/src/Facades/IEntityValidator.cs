using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;

namespace ObroRio.EasyAccess.Data.DataLayer.Facades
{
    /// <summary>
    /// Defines methods that can be used to validate A.
    /// </summary>
    /// <typeparam name="TEntity">The type of the entity.</typeparam>
    /// <typeparam name="TKey">The type of the entity key.</typeparam>
    public interface IEntityValidator<TEntity, TKey>
        where TEntity : class, ObroRio.EasyAccess.Data.Model.IEntity<TKey>
        where TKey : System.IEquatable<TKey>
    {
        /// <summary>
        /// Validates an entity's property by invoking the current IINfo class's PerformValidation method.
        /// </summary>
        /// <param name="entity">The entity to validate.</param>
        /// <param name="propertyDescriptor">The property that specifies the value that should be validated.</param>
        /// <returns>If no validation was performed <see cref="ValidationResult"/>, otherwise
        /// the <see cref="ValidationResult"/> returnd by IInfo.PerformValidation.
        /// </returns>
        ValidationResult<TEntity> ValidateProperty(TEntity entity, Expression<Func<TEntity, object>> propertyDescriptor);

        /// <summary>
        /// Validates an entity by invoking the current IINfo class's PerformValidation method.
        /// </summary>
        /// <param name="entity">The entity to validate.</param>
        /// <returns>If no validation was performed <see cref="ValidationResult"/>, otherwise
        /// the <see cref="ValidationResult"/> returnd by IInfo.PerformValidation.</returns>
        ValidationResult<TEntity> Validate(TEntity entity);
    }
}
