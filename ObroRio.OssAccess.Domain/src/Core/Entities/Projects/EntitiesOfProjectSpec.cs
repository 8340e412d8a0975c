/*
 * Filters any project-bound entity type to those whose ProjectId equals the id given at
 * construction, as an expression usable in queries or compiled through IsSatisfiedBy.
 */
using System;
using System.Linq.Expressions;

namespace ObroRio.OssAccess.Domain.Core.Entities.Projects
{
    public class EntitiesOfProjectSpec<TEntity> : SpecificationBase<TEntity> where TEntity : IProjectDependedEntity<int>
    {
        private readonly int projectId;

        public EntitiesOfProjectSpec(int projectId)
        {
            this.projectId = projectId;
        }

        public override Expression<Func<TEntity, bool>> SpecExpression
        {
            get
            {
                return entity => ((IProjectDependedEntity<int>) entity).ProjectId == projectId;
            }
        }
    }
}
