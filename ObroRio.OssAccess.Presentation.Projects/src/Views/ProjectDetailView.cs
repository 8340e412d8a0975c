/*
 * Lays out the project detail page as a flex main element: a sticky SideBar fed from
 * ProjectDetailViewModel, followed by Body. Sidebar values are read through Bind on view model
 * properties. Image events and the activation command go to the view model's own members. Because
 * ProjectEditView names this view as its layout, its form arrives as Body and shows beside the
 * sidebar.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Projects.ViewModels;
using ObroRio.OssAccess.UI.Duotones.Atoms;
using ObroRio.OssAccess.UI.Duotones.Atoms.DescriptionLists;
using ObroRio.OssAccess.UI.Duotones.Atoms.ImageHeaderInfos;
using ObroRio.OssAccess.UI.Duotones.Layouts;
using ObroRio.OssAccess.UI.Duotones.Molecules.KebabMenu;
using ObroRio.OssAccess.UI.Duotones.Organism;

namespace ObroRio.OssAccess.Presentation.Projects.Views;

/// <summary>
/// Project detail page: the project in the sidebar (status, header figures, description, the
/// kebab menu and the activation), its sites, edit form or site form beside it as Body.
/// </summary>
[Route("/project-detail/{Id:int}")]
[Layout(typeof(DuotonesLayout))]
public class ProjectDetailView : MvvmViewBase<ProjectDetailViewModel>
{
    /// <summary>
    /// Filled from the route segment, which the route template restricts to an int.
    /// </summary>
    [Parameter]
    public int? Id { get; set; }

    /// <summary>
    /// Holds the page that uses this view as its layout, for example ProjectEditView. It is null
    /// when the detail page is opened on its own route.
    /// </summary>
    [Parameter]
    public RenderFragment? Body { get; set; }

    [Inject]
    private IStringLocalizer<CommonStrings> localizer { get; set; } = default!;

    /// <summary>
    /// Each fragment below is a template parameter of SideBar, so the sidebar decides where menu,
    /// header, badge, description and actions appear.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "main");
        builder.AddAttribute(1, "class", "view flex");

        builder.OpenComponent<SideBar>(2);
        builder.AddComponentParameter(3, "Classes", "project sticky");
        builder.AddComponentParameter(4, "Title", Bind(a => a.Title));
        builder.AddComponentParameter(5, "HasImage", true);
        builder.AddComponentParameter(6, "Image", Bind(a => a.Image));
        builder.AddComponentParameter(7, "ImageEditable", true);
        // ImageEditable is always true; whether the edit controls show follows EditActive.
        builder.AddComponentParameter(8, "EditImage", Bind(a => a.EditActive));
        // The method groups are wrapped in Func<Task> or Action to pick the matching
        // EventCallback.Factory.Create overload. For the Task ones, the component re-renders after
        // the task completes.
        builder.AddComponentParameter(9, "NavigateBack", EventCallback.Factory.Create(this, new Func<Task>(BindingContext.NavigateBack)));
        builder.AddComponentParameter(10, "DeleteImage", EventCallback.Factory.Create(this, new Action(BindingContext.DeleteImage)));
        builder.AddComponentParameter(11, "SelectImage", EventCallback.Factory.Create(this, new Func<Task>(BindingContext.SelectImage)));
        builder.AddAttribute(12, "KebabMenuTemplate", (RenderFragment)(menu =>
        {
            menu.OpenComponent<KebabMenu>(13);
            menu.AddComponentParameter(14, "DataSource", Bind(a => a.KebabMenu));
            menu.CloseComponent();
        }));
        builder.AddAttribute(15, "ImageHeaderInfoTemplate", (RenderFragment)(header =>
        {
            header.OpenComponent<ImageHeaderInfo>(16);
            header.AddComponentParameter(17, "DataSource", Bind(a => a.ImageHeaderInfo));
            header.AddComponentParameter(18, "Multiline", false);
            header.CloseComponent();
        }));
        builder.AddAttribute(19, "StatusBadgeTemplate", (RenderFragment)(badge =>
        {
            // The tooltip tells how the project's stamp relates to the medium on the reader.
            badge.OpenComponent<ContentListToolTip>(20);
            // The localizer returns a LocalizedString; the cast takes its text, because Title is a
            // string parameter.
            badge.AddComponentParameter(21, "Title", (string)localizer["ProjectStatus"]);
            badge.AddComponentParameter(22, "ContentList", Bind(a => a.StatusBadgeToolTipContent));
            // StatusBadge is the tooltip's child content, so the tooltip's content list belongs to
            // the badge.
            badge.AddAttribute(23, "ChildContent", (RenderFragment)(icon =>
            {
                icon.OpenComponent<StatusBadge>(24);
                icon.AddComponentParameter(25, "Icon", Bind(a => a.StatusBadgeIcon));
                icon.AddComponentParameter(26, "Inactive", Bind(a => a.StatusBadgeDisabled));
                icon.CloseComponent();
            }));
            badge.CloseComponent();
        }));
        builder.AddAttribute(27, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<DescriptionList>(28);
            // DescriptionList renders the view model's items as dt and dd pairs in their order.
            content.AddComponentParameter(29, "DataSource", Bind(a => a.DescriptionList));
            content.CloseComponent();
        }));
        builder.AddAttribute(30, "ActionsTemplate", (RenderFragment)(actions =>
        {
            // Disabled by its command while the project is active.
            actions.OpenComponent<ButtonCommand>(31);
            // The command is passed as the instance itself, not through Bind.
            actions.AddComponentParameter(32, "Command", BindingContext.ActivationCommand);
            actions.AddComponentParameter(33, "Text", (string)localizer["ActivateProject"]);
            actions.CloseComponent();
        }));
        builder.CloseComponent();

        // A null Body adds nothing, so the page then shows only the sidebar.
        builder.AddContent(34, Body);
        builder.CloseElement();
    }
}
