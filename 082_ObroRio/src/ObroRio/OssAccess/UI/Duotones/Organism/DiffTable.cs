using System.Windows.Input;
using Microsoft.AspNetCore.Components.Rendering;
using ObroRio.OssAccess.UI.Duotones.Atoms;
using ObroRio.OssAccess.Localization.Strings;

namespace ObroRio.OssAccess.UI.Duotones.Organism;

/// <summary>
/// Compares the database values with the component's: the rows come from RowsTemplate, and
/// whether the component's side shows is cascaded to their cells. The header offers editing and
/// synchronising.
/// </summary>
public class DiffTable : ComponentBase
{
    [Parameter]
    public bool Edit { get; set; }

    [Parameter]
    public ICommand? EditCommand { get; set; }

    [Parameter]
    public ICommand? SynchronizeCommand { get; set; }

    [Parameter]
    public bool SyncDisabled { get; set; }

    [Parameter]
    public bool ShowComponentData { get; set; }

    [Parameter]
    public RenderFragment? RowsTemplate { get; set; }

    [Inject]
    private IStringLocalizer<CommonStrings> localizer { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "diff-table " + (Edit ? "edit" : ""));
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "diff-table-actions");
        if (!Edit)
        {
            builder.OpenComponent<ButtonCommand>(4);
            builder.AddAttribute(5, "Class", "icon-text secondary");
            builder.AddAttribute(6, "Icon", Icons.Edit);
            builder.AddAttribute(7, "Text", (string)localizer["Change"]);
            builder.AddAttribute(8, "Command", EditCommand);
            builder.CloseComponent();
        }
        builder.OpenComponent<ButtonCommand>(9);
        builder.AddAttribute(10, "Class", "icon-text primary");
        builder.AddAttribute(11, "Icon", Icons.Synchronize);
        builder.AddAttribute(12, "Text", (string)localizer["Synchronize"]);
        builder.AddAttribute(13, "Command", SynchronizeCommand);
        builder.AddAttribute(14, "Disabled", SyncDisabled);
        builder.CloseComponent();
        builder.CloseElement();
        builder.OpenComponent<CascadingValue<bool>>(15);
        builder.AddAttribute(16, "Value", ShowComponentData);
        builder.AddAttribute(17, "ChildContent", RowsTemplate);
        builder.CloseComponent();
        builder.CloseElement();
    }
}
