/*
 * Implements IsSatisfiedBy by compiling the subclass's SpecExpression on first use and caching the
 * delegate. Compilation therefore happens once per instance, and later changes to the expression
 * are not seen.
 */
using System;
using System.Linq.Expressions;

namespace ObroRio.OssAccess.Domain.Core
{
    public abstract class SpecificationBase<TEntity> : ISpecification<TEntity>
    {
        private Func<TEntity, bool> compiledExpression;

        private Func<TEntity, bool> CompiledExpression
        {
            get { return compiledExpression ??= SpecExpression.Compile(); }
        }

        public abstract Expression<Func<TEntity, bool>> SpecExpression { get; }
        public bool IsSatisfiedBy(TEntity obj)
        {
            return CompiledExpression(obj);
        }
    }
}
