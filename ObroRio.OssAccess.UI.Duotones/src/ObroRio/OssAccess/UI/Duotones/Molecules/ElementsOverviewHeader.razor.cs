/*
 * Builds a section header with a heading and an actions area. The heading shows an optional icon,
 * then CountName, then the count, and the actions area holds ChildContent. The count becomes a
 * "count/maximum" pair only when a maximum is given that differs from Count.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ObroRio.OssAccess.UI.Duotones.Atoms;

namespace ObroRio.OssAccess.UI.Duotones.Molecules;

public class ElementsOverviewHeader : ComponentBase
{
    [Parameter]
    public string CountName { get; set; } = null!;
    
    [Parameter]
    public int Count { get; set; }
    
    [Parameter]
    public int? CountMaximum { get; set; } = null;
    
    [Parameter]
    public string? CountIcon { get; set; }
    
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "header");
        builder.AddAttribute(1, "class", "elements-overview-header");

        builder.OpenElement(2, "h2");
        builder.AddAttribute(3, "class", "elements-overview-count");
        if (CountIcon != null)
        {
            builder.OpenComponent<Svg>(4);
            builder.AddAttribute(5, "Type", "icon");
            builder.AddAttribute(6, "Name", CountIcon);
            builder.CloseComponent();
        }
        builder.AddContent(7, CountName);
        // Example: Count 3 with CountMaximum 10 renders "3/10", while Count 10 with CountMaximum
        // 10, or with no maximum, renders just "10". A Count above the maximum, such as 12 against
        // 10, still renders "12/10".
        if (CountMaximum.HasValue && CountMaximum != Count)
        {
            builder.OpenElement(8, "span");
            builder.AddContent(9, Count);
            builder.AddContent(10, "/");
            builder.AddContent(11, CountMaximum);
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(12, "span");
            builder.AddContent(13, Count);
            builder.CloseElement();
        }
        builder.CloseElement();

        // The actions div is left out entirely when there is no ChildContent, so it is never
        // rendered empty.
        if (ChildContent != null)
        {
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "elements-overview-actions");
            builder.AddContent(16, ChildContent);
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
