/*
 * A component counts as initialized while LastInit is set; SetInitialized(false) clears it again.
 */
namespace ObroRio.OssAccess.Domain.Core.Entities.Components;

using System.Linq.Expressions;

public class ComponentInitializedSpec : SpecificationBase<Component>
{
    public override Expression<Func<Component, bool>> SpecExpression => component => component.LastInit != null;
}
