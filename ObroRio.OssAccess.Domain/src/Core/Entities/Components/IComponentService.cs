/*
 * Component service that adds one component, optionally with image data, or many components to an
 * optional site, and that finds components by specification.
 */
namespace ObroRio.OssAccess.Domain.Core.Entities.Components;

public interface IComponentService :
    IService<Component, int>
{
    void Add(int? siteId, Component component, string mimeType = default, byte[] imageData = default);

    void Add(int? siteId, IReadOnlyCollection<Component> components);

    IEnumerable<Component> Find(ISpecification<Component> specification);
}
