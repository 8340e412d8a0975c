/*
 * Adapts a command from CommandComponent onto the Button component. Every visual parameter passes
 * straight through, while Disabled comes from the command's IsDisabled and clicks call its Execute
 * method. All rendering, including the check that ChildContent is not mixed with Text or icons,
 * happens in Button.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ObroRio.OssAccess.UI.Components;

namespace ObroRio.OssAccess.UI.Duotones.Atoms;
public class ButtonCommand : CommandComponent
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
    public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A counter starting at 0 numbers the attributes in a fixed order, so each attribute gets
        // the same sequence number on every render, which the diffing relies on.
        int sequence = 0;
        builder.OpenComponent<Button>(sequence);
        builder.AddAttribute(++sequence, nameof(CapturedAttributes), CapturedAttributes);
        builder.AddAttribute(++sequence, nameof(Class), Class);
        builder.AddAttribute(++sequence, nameof(Text), Text);
        builder.AddAttribute(++sequence, nameof(Icon), Icon);
        builder.AddAttribute(++sequence, nameof(MiniStatus), MiniStatus);
        builder.AddAttribute(++sequence, nameof(MiniStatusIcon), MiniStatusIcon);
        builder.AddAttribute(++sequence, nameof(ChildContent), ChildContent);
        builder.AddAttribute(++sequence, "Disabled", IsDisabled);
        builder.AddAttribute(++sequence, "OnClick", EventCallback.Factory.Create(this, Execute));
        builder.CloseComponent();
    }   
}
