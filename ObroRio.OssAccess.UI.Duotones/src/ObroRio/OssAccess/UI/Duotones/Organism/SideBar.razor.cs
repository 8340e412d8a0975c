/*
 * Builds a side panel as an aside element, assembled from top to bottom: an optional back button,
 * a kebab menu slot, an image header, the main content, a tab bar and an optional footer of
 * actions. Most regions are render fragments supplied by the caller and placed as given. The
 * component itself decides only which image buttons appear, from ImageEditable, EditImage and
 * whether Image is set. Each button passes its click to a parent callback (NavigateBack,
 * SelectImage or DeleteImage), so the component keeps no state beyond its parameters.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Domain.Core.ValueObjects;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.UI.Duotones.Atoms;

namespace ObroRio.OssAccess.UI.Duotones.Organism;

public class SideBar : ComponentBase
{
    [Parameter]
    public string? Classes { get; set; }
    
    [Parameter]
    public Image? Image { get; set; }
    
    [Parameter]
    public bool EditImage { get; set; }
    
    [Parameter]
    public bool ImageEditable { get; set; }
    
    [Parameter]
    public bool HasImage { get; set; }
    
    [Parameter]
    public string? Title { get; set; }
    
    /// <summary>
    /// Visible has three states: null and true keep the panel shown, and only false adds the "out"
    /// class.
    /// </summary>
    [Parameter]
    public bool? Visible { get; set; } = null;
    
    [Parameter]
    public bool HideBackButton { get; set; }
    
    [Parameter]
    public EventCallback NavigateBack { get; set; }
    
    [Parameter]
    public RenderFragment? KebabMenuTemplate { get; set; }
    
    [Parameter]
    public RenderFragment? ImageHeaderInfoTemplate { get; set; }
    
    [Parameter]
    public RenderFragment? StatusBadgeTemplate { get; set; }
    
    [Parameter]
    public RenderFragment? BreadcrumbsTemplate { get; set; }
    
    [Parameter]
    public RenderFragment? TabBarTemplate { get; set; }
    
    [Parameter]
    public RenderFragment? ActionsTemplate { get; set; }
    
    [Parameter]
    public RenderFragment? ChildContent { get; set; }
    
    [Parameter]
    public EventCallback DeleteImage { get; set; }
    
    [Parameter]
    public EventCallback SelectImage { get; set; }
    
    [Inject]
    IStringLocalizer<CommonStrings> localizer { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "aside");
        // Example: Classes "wide" with Visible false gives "sidebar wide out"; with Visible null
        // it gives "sidebar wide " with a trailing space.
        builder.AddAttribute(1, "class", "sidebar " + Classes + " " + (Visible == false ? "out" : ""));

        if (!HideBackButton)
        {
            builder.OpenComponent<Button>(2);
            builder.AddAttribute(3, "Class", "icon-text ghost sidebar-back");
            builder.AddAttribute(4, "OnClick", EventCallback.Factory.Create(this, NavigateBack));
            // The back label is localized from the "Back" key and passed as the icon component's
            // child content, inside the button's own nested fragment.
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(buttonContent =>
            {
                buttonContent.OpenComponent<Svg>(6);
                buttonContent.AddAttribute(7, "Type", "icon");
                buttonContent.AddAttribute(8, "Name", Icons.Back);
                buttonContent.AddAttribute(9, "ChildContent", (RenderFragment)(svgContent =>
                {
                    svgContent.AddContent(10, (string)localizer["Back"]);
                }));
                buttonContent.CloseComponent();
            }));
            builder.CloseComponent();
        }

        // Templates added with AddContent are placed without a wrapper, and a null template adds
        // nothing.
        builder.AddContent(11, KebabMenuTemplate);

        // HasImage alone decides whether the header renders, so with HasImage false an Image is
        // never shown.
        if (HasImage)
        {
            builder.OpenElement(12, "header");
            builder.AddAttribute(13, "class", "sidebar-header");

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "sidebar-image-wrapper");
            if (Image != null)
            {
                builder.OpenComponent<Img>(16);
                builder.AddAttribute(17, "ImageSource", (ImageSource?)Image.ImageSource);
                builder.AddAttribute(18, "Name", Image.ImagePath);
                builder.AddAttribute(19, "ContentType", Image.ContentType);
                // Title serves both as the image's alt text and, further down, as the heading.
                builder.AddAttribute(20, "Alt", Title);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.AddMarkupContent(21, "\r\n            ");

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "sidebar-image-actions");
            // The image buttons follow these rules: nothing appears unless ImageEditable is true.
            // With an image, edit and delete appear only while EditImage is true. Without an
            // image, a larger add button appears whatever EditImage is.
            if (ImageEditable)
            {
                if (Image != null)
                {
                    if (EditImage)
                    {
                        builder.OpenComponent<Button>(24);
                        builder.AddAttribute(25, "class", "icon ghost");
                        // Both the edit button and the add button raise SelectImage, so the parent
                        // handles replacing an image and adding the first one through a single
                        // callback.
                        builder.AddAttribute(26, "OnClick", EventCallback.Factory.Create(this, SelectImage));
                        builder.AddAttribute(27, "Icon", Icons.Edit);
                        builder.CloseComponent();
                        builder.AddMarkupContent(28, "\r\n                            ");
                        builder.OpenComponent<Button>(29);
                        builder.AddAttribute(30, "class", "icon ghost danger");
                        builder.AddAttribute(31, "OnClick", EventCallback.Factory.Create(this, DeleteImage));
                        builder.AddAttribute(32, "Icon", Icons.Delete);
                        builder.CloseComponent();
                    }
                }
                else
                {
                    builder.OpenComponent<Button>(33);
                    builder.AddAttribute(34, "class", "icon ghost lg");
                    builder.AddAttribute(35, "OnClick", EventCallback.Factory.Create(this, SelectImage));
                    builder.AddAttribute(36, "Icon", Icons.Add);
                    builder.CloseComponent();
                }
            }
            builder.CloseElement();
            builder.AddMarkupContent(37, "\r\n\r\n            ");

            builder.AddContent(38, ImageHeaderInfoTemplate);
            builder.CloseElement();
        }

        builder.OpenElement(39, "div");
        builder.AddAttribute(40, "class", "sidebar-content");
        builder.AddContent(41, StatusBadgeTemplate);
        builder.AddMarkupContent(42, "\r\n        ");
        builder.AddContent(43, BreadcrumbsTemplate);
        // Only a null Title skips the heading; an empty Title still renders an empty h2.
        if (Title != null)
        {
            builder.OpenElement(44, "h2");
            builder.AddContent(45, Title);
            builder.CloseElement();
        }
        builder.AddContent(46, ChildContent);
        builder.CloseElement();
        builder.AddMarkupContent(47, "\r\n\r\n    ");

        builder.AddContent(48, TabBarTemplate);

        // Unlike the other templates, the actions slot is wrapped in a footer, and only when it is
        // set, so an empty footer is never rendered.
        if (ActionsTemplate != null)
        {
            builder.OpenElement(49, "footer");
            builder.AddAttribute(50, "class", "sidebar-footer");
            builder.AddContent(51, ActionsTemplate);
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
