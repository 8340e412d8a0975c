using System.Windows.Input;
using Microsoft.AspNetCore.Components.Rendering;
using ObroRio.OssAccess.UI.Duotones.Atoms;
using ObroRio.OssAccess.Localization.Strings;

namespace ObroRio.OssAccess.UI.Duotones.Organism;

/// <summary>
/// Compares the database values with the component's: the rows come from RowsTemplate, and
/// whether the component's side shows is cascaded to their cells. The header offers editing (in
/// edit mode cancel and save, the reset and submit of the form around the table) and synchronising.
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
            // The edit command takes the edit mode to set.
            builder.OpenComponent<ButtonCommand>(4);
            builder.AddAttribute(5, "Class", "icon-text secondary");
            builder.AddAttribute(6, "Icon", Icons.Edit);
            builder.AddAttribute(7, "Text", (string)localizer["EditComponent"]);
            builder.AddAttribute(8, "Command", EditCommand);
            builder.AddAttribute(9, "Parameter", true);
            builder.CloseComponent();
        }
        else
        {
            // In edit mode the table resets or submits the form it stands in.
            builder.OpenElement(10, "button");
            builder.AddAttribute(11, "type", "reset");
            builder.AddAttribute(12, "class", "secondary");
            builder.AddContent(13, (string)localizer["Cancel"]);
            builder.CloseElement();
            builder.OpenElement(14, "button");
            builder.AddAttribute(15, "type", "submit");
            builder.AddContent(16, (string)localizer["Change"]);
            builder.CloseElement();
        }
        builder.OpenComponent<ButtonCommand>(17);
        builder.AddAttribute(18, "Class", "icon-text primary");
        builder.AddAttribute(19, "Icon", Icons.Synchronize);
        builder.AddAttribute(20, "Text", (string)localizer["Synchronize"]);
        builder.AddAttribute(21, "Command", SynchronizeCommand);
        builder.AddAttribute(22, "Disabled", SyncDisabled);
        builder.CloseComponent();
        builder.CloseElement();
        builder.OpenComponent<CascadingValue<bool>>(23);
        builder.AddAttribute(24, "Value", ShowComponentData);
        builder.AddAttribute(25, "ChildContent", RowsTemplate);
        builder.CloseComponent();
        builder.CloseElement();
    }
}
