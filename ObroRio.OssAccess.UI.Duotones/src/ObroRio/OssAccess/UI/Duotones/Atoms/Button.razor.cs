/*
 * Renders a single HTML button whose body depends on its parameters: caller-supplied ChildContent,
 * an icon with text, an icon alone, or plain text. OnParametersSet rejects ChildContent combined
 * with Text, Icon, MiniStatus or MiniStatusIcon before rendering, so the branches in
 * BuildRenderTree never have to reconcile both. Substring tests on Class pick the branch, and
 * clicks go to the OnClick callback. ButtonCommand in this document renders this component and
 * fills Disabled and OnClick from its command.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace ObroRio.OssAccess.UI.Duotones.Atoms;
public class Button : ComponentBase
{
    [Parameter(CaptureUnmatchedValues = true)]
    public Dictionary<string, object>? CapturedAttributes { get; set; } = default!;

    [Parameter]
    public string? Class { get; set; }

    [Parameter]
    public string? Text { get; set; }

    [Parameter]
    public string? Icon { get; set; }

    [Parameter]
    public bool MiniStatus { get; set; }

    [Parameter]
    public string? MiniStatusIcon { get; set; }

    [Parameter]
    public bool? Disabled { get; set; } = null!;

    [Parameter]
    public EventCallback OnClick { get; set; }

    [Parameter]
    public RenderFragment? ChildContent { get; set; } = null!;

    [Inject]
    private Utility utility { get; set; } = null!;

    /// <summary>
    /// Runs on every parameter update, so the combination check covers re-renders as well as the
    /// first render. Throwing here stops the component before BuildRenderTree runs.
    /// </summary>
    protected override void OnParametersSet()
    {
        if (ChildContent is not null)
        {
            if (Text is not null || Icon is not null || MiniStatus || MiniStatusIcon is not null)
            {
                throw new ArgumentException($"{nameof(ChildContent)} can not be used with {nameof(Text)}, {nameof(Icon)}, {nameof(MiniStatus)} or {nameof(MiniStatusIcon)}");
            }
        }
        base.OnParametersSet();
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "button");
        // Captured attributes are added first, so the explicit type, class, disabled and onclick
        // attributes that follow replace any captured attribute of the same name.
        __builder.AddMultipleAttributes(1, RuntimeHelpers.TypeCheck(CapturedAttributes));
        // Setting type to button keeps a click inside a form from submitting that form, since the
        // HTML default type is submit.
        __builder.AddAttribute(2, "type", "button");
        __builder.AddAttribute(3, "class", Class);
        // Disabled is nullable: null or false leaves the disabled attribute out, and true renders
        // it.
        __builder.AddAttribute(4, "disabled", Disabled);
        // OnClick takes no argument, so the MouseEventArgs of the click is dropped when the
        // callback runs.
        __builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
        if (ChildContent is not null)
        {
            __builder.AddContent(6, ChildContent);
        }
        else if (Class?.Contains("icon-text") == true)
        {
            // The icon-text test comes first because any class containing icon-text also contains
            // icon. Class "icon-text ghost" lands here, "icon ghost" falls to the next branch, and
            // "primary" falls to plain text. Matching is by substring, so any class name
            // containing these letters counts.
            __builder.OpenComponent(7, typeof(Svg));
            __builder.AddAttribute(8, "Type", "icon");
            __builder.AddAttribute(9, "Name", RuntimeHelpers.TypeCheck(Icon));
            __builder.CloseComponent();
            __builder.AddContent(10, Text);
            // The mini status is an info-typed MiniStatus inside a status-icon wrapper, with
            // MiniStatusIcon choosing its svg.
            if (MiniStatus)
            {
                __builder.OpenElement(11, "div");
                __builder.AddAttribute(12, "class", "status-icon");
                __builder.OpenComponent(13, typeof(MiniStatus));
                __builder.AddAttribute(14, "Icon", RuntimeHelpers.TypeCheck(MiniStatusIcon));
                __builder.AddAttribute(15, "Type", "info");
                __builder.CloseComponent();
                __builder.CloseElement();
            }
        }
        else if (Class?.Contains("icon") == true)
        {
            __builder.OpenComponent(16, typeof(Svg));
            __builder.AddAttribute(17, "Type", "icon");
            __builder.AddAttribute(18, "Name", RuntimeHelpers.TypeCheck(Icon));
            __builder.CloseComponent();
            if (MiniStatus)
            {
                // In the icon-only branch MiniStatus is opened without parameters, so it renders
                // with its default Type and Icon.
                __builder.OpenComponent<MiniStatus>(19);
                __builder.CloseComponent();
            }
        }
        else
        {
            // Neither icon class matched, so only Text is shown; a null Text leaves the button
            // empty.
            __builder.AddContent(20, Text);
        }
        __builder.CloseElement();
    }
}
