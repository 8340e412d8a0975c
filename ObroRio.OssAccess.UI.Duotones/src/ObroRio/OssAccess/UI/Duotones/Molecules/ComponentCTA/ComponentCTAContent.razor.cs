/*
 * Fills a call-to-action body with an image, a message and an optional command button. Image is
 * handed to Svg as an image name, and Message is rendered as plain text in its own div. The button
 * appears only when a Command is supplied, so a caller can omit both Command and CommandText to
 * show just the image and message.
 */
using System.Windows.Input;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ObroRio.OssAccess.UI.Duotones.Atoms;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.ComponentCTA;

public class ComponentCTAContent : ComponentBase
{
    [Parameter]
    public string Image { get; set; }

    [Parameter]
    public string Message { get; set; }

    [Parameter]
    public string CommandText { get; set; }

    [Parameter]
    public ICommand Command { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "component-cta-image");
        builder.OpenComponent<Svg>(2);
        builder.AddAttribute(3, "Type", "image");
        builder.AddAttribute(4, "Name", Image);
        builder.CloseComponent();
        builder.CloseElement();

        builder.AddMarkupContent(5, "\r\n\r\n");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "component-cta-message");
        builder.AddContent(8, Message);
        builder.CloseElement();

        if (Command != null)
        {
            builder.OpenComponent<ButtonCommand>(9);
            builder.AddAttribute(10, "Command", Command);
            // CommandText reaches the button through a child-content fragment, so the label is
            // rendered inside ButtonCommand rather than beside it.
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(content => content.AddContent(12, CommandText)));
            builder.CloseComponent();
        }
    }
}
