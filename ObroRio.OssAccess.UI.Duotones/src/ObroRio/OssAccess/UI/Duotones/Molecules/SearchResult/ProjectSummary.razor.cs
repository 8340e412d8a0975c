/*
 * Renders one project entry in search results as an accordion. A clickable title row shows the
 * project link, a stamp badge with stamp texts, the active or inactive status and a localized
 * result count, and ChildContent follows it. Clicking the title row flips Expand, which adds the
 * active class to the trigger. The status and count words come from the injected CommonStrings
 * localizer, which therefore must be registered for injection.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.UI.Duotones.Atoms;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.SearchResult;

public class ProjectSummary : ComponentBase
{
    [Parameter]
    public bool Expand { get; set; }

    [Parameter]
    public string ProjectName { get; set; }

    [Parameter]
    public int ProjectId { get; set; }

    [Parameter]
    public bool Active { get; set; }

    [Parameter]
    public string SearchStamp { get; set; }

    [Parameter]
    public string RemainingStamp { get; set; }

    [Parameter]
    public int Count { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [Inject]
    private IStringLocalizer<CommonStrings> localizer { get; set; }

    /// <summary>
    /// Runs on the title row click; because the callback is created with this component as
    /// receiver, the component re-renders and the trigger class follows the new Expand value.
    /// </summary>
    private void OnClick() => Expand = !Expand;

    private string CountText
    {
        get
        {
            // Only a Count of exactly 1 uses the singular key; 0, 2 and any negative value use the
            // plural one. The leading space keeps the word apart from the number.
            if (Count == 1)
            {
                return " " + localizer["Result"];
            }
            else
            {
                return " " + localizer["Results"];
            }
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "accordion accordion-control-left");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "search-result-title accordion-trigger " + (Expand ? "active" : ""));
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "search-result-project");

        builder.OpenElement(7, "a");
        // Builds the detail route from the id, e.g. ProjectId 42 gives /project-detail/42.
        builder.AddAttribute(8, "href", "/project-detail/" + ProjectId.ToString());
        builder.OpenElement(9, "h3");
        builder.AddAttribute(10, "class", "truncate");
        builder.AddContent(11, ProjectName);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(12, "\r\n\r\n            ");

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "stamp");
        builder.OpenComponent<StatusBadge>(15);
        builder.AddAttribute(16, "Icon", Icons.Stamp);
        // The badge is drawn inactive whenever the project is not active.
        builder.AddAttribute(17, "Inactive", !Active);
        builder.CloseComponent();
        builder.AddMarkupContent(18, "\r\n                ");
        builder.AddContent(19, SearchStamp);
        builder.AddMarkupContent(20, "\r\n                ");
        builder.OpenElement(21, "span");
        builder.AddContent(22, RemainingStamp);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(23, "\r\n\r\n            ");

        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "project-status");
        // Active projects get a check icon plus the ProjectActive text; other projects get only
        // the ProjectNotActive text, with no icon.
        if (Active)
        {
            builder.OpenComponent<Svg>(26);
            builder.AddAttribute(27, "Type", "icon");
            builder.AddAttribute(28, "Name", "check");
            builder.CloseComponent();
            builder.AddMarkupContent(29, "\r\n                    ");
            builder.OpenElement(30, "div");
            builder.AddContent(31, localizer["ProjectActive"].Value);
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(32, "div");
            builder.AddContent(33, localizer["ProjectNotActive"].Value);
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.CloseElement();

        builder.AddMarkupContent(34, "\r\n\r\n        ");

        builder.OpenElement(35, "div");
        builder.AddAttribute(36, "class", "search-result-count");
        builder.AddContent(37, Count);
        builder.AddContent(38, " ");
        builder.AddContent(39, CountText);
        builder.CloseElement();

        builder.CloseElement();

        builder.AddMarkupContent(40, "\r\n    ");
        // ChildContent sits inside the accordion root but outside the trigger row, so clicks
        // within it do not reach the toggle handler.
        builder.AddContent(41, ChildContent);

        builder.CloseElement();
    }
}
