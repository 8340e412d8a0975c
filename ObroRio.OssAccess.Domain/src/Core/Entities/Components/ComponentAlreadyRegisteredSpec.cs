/*
 * Matches another component registered under the same door id on the same site. Passing a
 * component's own id keeps it from matching itself, so the spec finds door id clashes when a
 * component is saved.
 */
namespace ObroRio.OssAccess.Domain.Core.Entities.Components;

using System.Linq.Expressions;

public class ComponentAlreadyRegisteredSpec : SpecificationBase<Component>
{
    private readonly int siteId;
    private readonly int componentId;
    private readonly int doorId;

    public ComponentAlreadyRegisteredSpec(int siteId, int componentId, int doorId)
    {
        this.siteId = siteId;
        this.componentId = componentId;
        this.doorId = doorId;
    }

    public override Expression<Func<Component, bool>> SpecExpression => component =>
        component.SiteId == siteId &&
        component.DoorId == doorId &&
        component.Id != componentId;
}
