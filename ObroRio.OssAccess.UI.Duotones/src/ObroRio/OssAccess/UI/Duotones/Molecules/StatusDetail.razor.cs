/*
 * Renders a two-tile status panel for a device. The first tile shows title, version, update info,
 * an image with action content, a list of status items and device information; the second tile
 * shows an info title and info content. Each section is filled by parameters or render fragments
 * from the caller, and a missing fragment leaves its slot empty. The status list either uses a
 * built-in icon-and-text layout for each visible item or, when StatusTemplate is given, hands each
 * item to that template.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.UI.Duotones.Atoms;

namespace ObroRio.OssAccess.UI.Duotones.Molecules;

/// <summary>
/// TData must implement IStatusDetailItem so the default list can read Visible, Icon and Text from
/// each item.
/// </summary>
public class StatusDetail<TData> : ComponentBase where TData : IStatusDetailItem
{
    [Parameter]
    public string Title { get; set; }

    [Parameter]
    public string VersionInfo { get; set; }

    [Parameter]
    public string ImageName { get; set; }

    [Parameter]
    public string InfoTitle { get; set; }

    [Parameter]
    public IEnumerable<TData> StatusItems { get; set; }

    [Parameter]
    public RenderFragment ActionTemplate { get; set; }

    [Parameter]
    public RenderFragment<TData> StatusTemplate { get; set; }

    [Parameter]
    public RenderFragment UpdateInfoTemplate { get; set; }

    [Parameter]
    public RenderFragment DeviceInfoTemplate { get; set; }

    [Parameter]
    public RenderFragment InfoTemplate { get; set; }

    [Inject]
    private IStringLocalizer<CommonStrings> localizer { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "status-detail");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "tile blue");
        builder.AddAttribute(4, "style", "width:300px");

        builder.OpenElement(5, "div");

        builder.OpenElement(6, "hgroup");
        builder.OpenElement(7, "h3");
        builder.AddContent(8, Title);
        builder.CloseElement();
        builder.AddMarkupContent(9, "\r\n                ");
        builder.OpenElement(10, "h4");
        builder.AddContent(11, VersionInfo);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(12, "\r\n\r\n            ");
        // Update info goes between the heading group and the action block, followed by a line
        // break.
        builder.AddContent(13, UpdateInfoTemplate);
        builder.AddMarkupContent(14, "\r\n\r\n            <br>\r\n           \r\n            ");

        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "action");
        builder.OpenComponent<Svg>(17);
        builder.AddAttribute(18, "Type", "image");
        builder.AddAttribute(19, "Name", ImageName);
        builder.CloseComponent();
        builder.AddMarkupContent(20, "\r\n                ");
        builder.AddContent(21, ActionTemplate);
        builder.CloseElement();

        builder.AddMarkupContent(22, "\r\n\r\n            ");

        builder.OpenElement(23, "ul");
        // A null StatusItems is treated as empty, so the ul is still rendered, just with no
        // entries.
        var items = StatusItems ?? Enumerable.Empty<TData>();
        if (StatusTemplate == null)
        {
            foreach (var item in items)
            {
                // Items with Visible false are skipped only in this default layout.
                if (!item.Visible)
                {
                    continue;
                }

                builder.OpenElement(24, "li");
                // Keys each li by its item so diffing matches entries across renders; Blazor
                // rejects duplicate keys, so the same item appearing twice in StatusItems fails
                // the render.
                builder.SetKey(item);
                builder.OpenComponent<Svg>(25);
                builder.AddAttribute(26, "Type", "icon");
                builder.AddAttribute(27, "Name", item.Icon);
                builder.CloseComponent();
                builder.AddMarkupContent(28, "\r\n                                ");
                builder.AddContent(29, item.Text);
                builder.CloseElement();
            }
        }
        else
        {
            foreach (var item in items)
            {
                // The template receives every item, visible or not, and produces the entries
                // itself, so it is responsible for any li elements and for filtering.
                builder.AddContent(30, StatusTemplate(item));
            }
        }
        builder.CloseElement();

        builder.AddMarkupContent(31, "\r\n            ");

        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "device-information");
        builder.AddContent(34, DeviceInfoTemplate);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(35, "\r\n\r\n    ");

        builder.OpenElement(36, "div");
        builder.AddAttribute(37, "class", "tile");
        builder.OpenElement(38, "div");
        builder.OpenElement(39, "hgroup");
        builder.OpenElement(40, "h3");
        builder.AddContent(41, InfoTitle);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(42, "\r\n            ");
        builder.AddContent(43, InfoTemplate);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }
}
