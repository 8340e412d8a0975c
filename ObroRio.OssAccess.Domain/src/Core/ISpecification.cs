/*
 * A filter given both as an expression and as a direct test.
 */
namespace ObroRio.OssAccess.Domain.Core;

using System.Linq.Expressions;

public interface ISpecification<TEntity>
{
    Expression<Func<TEntity, bool>> SpecExpression { get; }

    bool IsSatisfiedBy(TEntity obj);
}
