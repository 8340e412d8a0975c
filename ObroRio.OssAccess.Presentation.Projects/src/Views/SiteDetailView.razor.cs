/*
 * Site detail page, routed by project id and site id under DuotonesLayout. It renders a main
 * element holding a SideBar whose values and template fragments all come from view-model bindings:
 * title, image, kebab menu, header info, breadcrumbs, description and quantity lists, and tab bar.
 * Back navigation and the image delete and select actions are wired to view-model methods. The
 * optional Body fragment is rendered after the sidebar inside the same main element.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Projects.ViewModels;
using ObroRio.OssAccess.UI.Duotones.Atoms.Breadcrumbs;
using ObroRio.OssAccess.UI.Duotones.Atoms.DescriptionLists;
using ObroRio.OssAccess.UI.Duotones.Atoms.ImageHeaderInfos;
using ObroRio.OssAccess.UI.Duotones.Layouts;
using ObroRio.OssAccess.UI.Duotones.Molecules.KebabMenu;
using ObroRio.OssAccess.UI.Duotones.Molecules.QuantityList;
using ObroRio.OssAccess.UI.Duotones.Molecules.TabBar;
using ObroRio.OssAccess.UI.Duotones.Organism;

namespace ObroRio.OssAccess.Presentation.Projects.Views
{
    [Route("/site-detail/{ProjectId:int}/{Id:int}")]
    [Layout(typeof(DuotonesLayout))]
    public class SiteDetailView : MvvmViewBase<SiteDetailViewModel>
    {
        /// <summary>
        /// Set from the route; the :int constraints mean a request only reaches this page when both
        /// segments are integers.
        /// </summary>
        [Parameter]
        public int? ProjectId { get; set; }
        [Parameter]
        public int? Id { get; set; }
        /// <summary>
        /// Optional content placed after the SideBar; when it is null, AddContent adds nothing.
        /// </summary>
        [Parameter]
        public RenderFragment? Body { get; set; }

        [Inject]
        private IStringLocalizer<CommonStrings> localizer { get; set; } = default!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "main");
            builder.AddAttribute(1, "class", "view flex");

            builder.OpenComponent<SideBar>(2);
            builder.AddComponentParameter(3, "Classes", "site sticky");
            // Cast so that the Visible parameter receives a nullable bool.
            builder.AddComponentParameter(4, "Visible", (bool?)Bind(a => a.SidebarVisible));
            builder.AddComponentParameter(5, "Title", Bind(a => a.Title));
            builder.AddComponentParameter(6, "HasImage", true);
            builder.AddComponentParameter(7, "Image", Bind(a => a.Image));
            builder.AddComponentParameter(8, "ImageEditable", true);
            builder.AddComponentParameter(9, "EditImage", Bind(a => a.EditActive));
            // Each callback is created with this component as receiver, so Blazor re-renders the
            // view after the handler finishes. NavigateBack and SelectImage are awaited Func<Task>
            // handlers; DeleteImage is a synchronous Action. The method groups bind to whatever
            // BindingContext instance is current when the tree is built.
            builder.AddComponentParameter(10, "NavigateBack", EventCallback.Factory.Create(this, new Func<Task>(BindingContext.NavigateBack)));
            builder.AddComponentParameter(11, "DeleteImage", EventCallback.Factory.Create(this, new Action(BindingContext.DeleteImage)));
            builder.AddComponentParameter(12, "SelectImage", EventCallback.Factory.Create(this, new Func<Task>(BindingContext.SelectImage)));
            // Template fragments go in with AddAttribute and plain values with
            // AddComponentParameter; both end up as SideBar parameters.
            builder.AddAttribute(13, "KebabMenuTemplate", (RenderFragment)(menuBuilder =>
            {
                menuBuilder.OpenComponent<KebabMenu>(14);
                menuBuilder.AddComponentParameter(15, "DataSource", Bind(a => a.KebabMenu));
                menuBuilder.CloseComponent();
            }));
            builder.AddAttribute(16, "ImageHeaderInfoTemplate", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenComponent<ImageHeaderInfo>(17);
                headerBuilder.AddComponentParameter(18, "DataSource", Bind(a => a.ImageHeaderInfo));
                headerBuilder.AddComponentParameter(19, "Multiline", false);
                headerBuilder.CloseComponent();
            }));
            builder.AddAttribute(20, "BreadcrumbsTemplate", (RenderFragment)(breadcrumbsBuilder =>
            {
                breadcrumbsBuilder.OpenComponent<Breadcrumbs>(21);
                breadcrumbsBuilder.AddComponentParameter(22, "DataSource", Bind(a => a.BreadcrumbItems));
                breadcrumbsBuilder.CloseComponent();
            }));
            // Main panel of the sidebar: the description list comes first and the quantity list
            // follows it.
            builder.AddAttribute(23, "ChildContent", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.OpenComponent<DescriptionList>(24);
                contentBuilder.AddComponentParameter(25, "DataSource", Bind(a => a.DescriptionList));
                contentBuilder.CloseComponent();

                contentBuilder.OpenComponent<QuantityList>(27);
                contentBuilder.AddComponentParameter(28, "DataSource", Bind(a => a.QuantityList));
                contentBuilder.CloseComponent();
            }));
            builder.AddAttribute(29, "TabBarTemplate", (RenderFragment)(tabBuilder =>
            {
                tabBuilder.OpenComponent<TabBar>(30);
                tabBuilder.AddComponentParameter(31, "DataSource", Bind(a => a.TabBarItems));
                tabBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            // Placed after CloseComponent, so Body is a sibling of the SideBar within main rather
            // than content inside it.
            builder.AddContent(33, Body);
            builder.CloseElement();
        }
    }
}
