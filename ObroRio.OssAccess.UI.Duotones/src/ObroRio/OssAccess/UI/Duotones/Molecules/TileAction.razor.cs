/*
 * Renders a tile action whose layout depends on Type. "text" shows an icon heading with a link or
 * command anchor, "image" shows an image above a command button, and any other value renders only
 * the empty wrapper div.
 */
using System.Windows.Input;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using ObroRio.OssAccess.UI.Duotones.Atoms;

namespace ObroRio.OssAccess.UI.Duotones.Molecules;

public class TileAction : ComponentBase
{
    [Parameter]
    public string Type { get; set; }

    [Parameter]
    public string Icon { get; set; }

    [Parameter]
    public string Title { get; set; }

    [Parameter]
    public string Image { get; set; }

    [Parameter]
    public string Text { get; set; }

    [Parameter]
    public ICommand Command { get; set; }

    [Parameter]
    public string Url { get; set; }

    [Parameter]
    public bool? Disabled { get; set; }

    /// <summary>
    /// Runs the command with a null parameter and does nothing when Command is null.
    /// </summary>
    private void OnClickAction() => Command?.Execute(null);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // Type "text" gives class "tile-action tile-action-text"; a null Type leaves "tile-action
        // " with no modifier.
        builder.AddAttribute(1, "class", "tile-action " + (Type != null ? "tile-action-" + Type : ""));

        if (Type == "text")
        {
            builder.OpenElement(2, "h3");
            builder.OpenComponent<Svg>(3);
            builder.AddAttribute(4, "Type", "icon");
            builder.AddAttribute(5, "Name", Icon);
            builder.CloseComponent();
            builder.AddMarkupContent(6, "\r\n            ");
            builder.AddContent(7, Title);
            builder.CloseElement();

            // Url takes precedence over Command; with neither set, only the heading is rendered.
            if (Url != null)
            {
                builder.OpenElement(8, "a");
                builder.AddAttribute(9, "href", Url);
                builder.AddContent(10, Text);
                builder.CloseElement();
            }
            else if (Command != null)
            {
                builder.OpenElement(11, "a");
                builder.AddAttribute(12, "href", "#");
                builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClickAction));
                // Preventing the default keeps the "#" href from navigating, and stopping
                // propagation keeps the click from reaching handlers on enclosing elements.
                builder.AddEventPreventDefaultAttribute(14, "onclick", true);
                builder.AddEventStopPropagationAttribute(15, "onclick", true);
                builder.AddContent(16, Text);
                builder.CloseElement();
            }
        }

        if (Type == "image")
        {
            builder.OpenComponent<Svg>(17);
            // Passes Type itself, which is always "image" inside this branch.
            builder.AddAttribute(18, "Type", Type);
            builder.AddAttribute(19, "Name", Image);
            builder.CloseComponent();
            builder.AddMarkupContent(20, "\r\n        ");
            builder.OpenComponent<ButtonCommand>(21);
            // Command and Disabled are forwarded as given, even when they are null.
            builder.AddAttribute(22, "Command", Command);
            builder.AddAttribute(23, "Disabled", Disabled);
            builder.AddAttribute(24, "ChildContent", (RenderFragment)(content => content.AddContent(25, Text)));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }
}
