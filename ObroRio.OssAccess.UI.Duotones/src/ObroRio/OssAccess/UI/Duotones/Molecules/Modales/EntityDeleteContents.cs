using Microsoft.AspNetCore.Components.Rendering;
using ObroRio.OssAccess.Localization.Strings;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.Modales;

/// <summary>
/// A delete prompt like the door group's: title, description (or the given one), the prompt and
/// the input the user fills with ValidationText. The texts are localization keys named after the
/// entity, e.g. "ProjectDeleteTitle", "ProjectDeleteDescription", "ProjectDeleteAction".
/// </summary>
public abstract class EntityDeleteContent : ComponentBase, IDeleteContent
{
    [Parameter]
    public string ValidationText { get; set; } = default!;

    [Parameter]
    public string? Description { get; set; }

    [Inject]
    private IStringLocalizer<CommonStrings> localizer { get; set; } = default!;

    protected abstract string Key { get; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "h2");
        builder.AddContent(1, (string)localizer[Key + "Title"]);
        builder.CloseElement();
        builder.OpenElement(2, "p");
        builder.AddContent(3, Description ?? localizer[Key + "Description"]);
        builder.CloseElement();
        builder.OpenElement(4, "label");
        builder.AddContent(5, (string)localizer[Key + "Action"]);
        builder.CloseElement();
        builder.OpenComponent<DeleteContent>(6);
        builder.AddAttribute(7, "ValidationText", ValidationText);
        builder.AddAttribute(8, "Title", ValidationText);
        builder.CloseComponent();
    }
}

public class ProjectDeleteContent : EntityDeleteContent
{
    protected override string Key => "ProjectDelete";
}

public class SiteDeleteContent : EntityDeleteContent
{
    protected override string Key => "SiteDelete";
}

public class ComponentDeleteContent : EntityDeleteContent
{
    protected override string Key => "ComponentDelete";
}

public class ComponentNeutralizeContent : EntityDeleteContent
{
    protected override string Key => "ComponentNeutralize";
}
