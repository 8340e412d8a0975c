/*
 * Pairs a button with a single-line text input for entering a file path. The button only forwards
 * clicks to OnClick. The input is bound two ways through the File and FileChanged pair, so each
 * edit updates File here and then notifies the parent.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.UI.Duotones.Atoms;

namespace ObroRio.OssAccess.UI.Duotones.Molecules;

public class FileSelect : ComponentBase
{
    [Parameter]
    public string File { get; set; } = String.Empty;
    
    [Parameter]
    public EventCallback<string> FileChanged { get; set; }
    
    [Parameter]
    public EventCallback OnClick { get; set; }
    
    [Parameter]
    public string? ActionName { get; set; } = String.Empty;
    
    [Parameter]
    public string? Placeholder {get; set; }
    
    /// <summary>
    /// File is set first, so this component's own state holds the new text before the parent passes
    /// it back; FileChanged is raised after.
    /// </summary>
    private async Task OnValueChanged(string value)
    {
        File = value;
        await FileChanged.InvokeAsync(File);
    }
    
    [Inject]
    IStringLocalizer<CommonStrings> localizer { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "folder-select");

        builder.OpenElement(2, "button");
        // The type="button" attribute keeps a click from submitting a surrounding form.
        builder.AddAttribute(3, "type", "button");
        builder.AddAttribute(4, "class", "outline md secondary font-regular");
        builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
        builder.AddContent(6, ActionName);
        builder.CloseElement();
        builder.AddMarkupContent(7, "\r\n    \r\n    ");

        builder.OpenComponent<Input>(8);
        builder.AddAttribute(9, "Type", "text");
        builder.AddAttribute(10, "Class", "inline");
        // A 200-character limit is passed to the input component.
        builder.AddAttribute(11, "MaxLength", (int?)200);
        builder.AddAttribute(12, "PlaceHolder", Placeholder);
        builder.AddAttribute(13, "Value", File);
        // The expression points at File and tells the input component which value it is bound to.
        builder.AddAttribute(14, "ValueExpression", (Expression<Func<string>>)(() => File));
        builder.AddAttribute(15, "ValueChanged", EventCallback.Factory.Create<string>(this, new Func<string, Task>(OnValueChanged)));
        builder.CloseComponent();

        builder.CloseElement();
    }
}
