/*
 * Lays out the component detail page as a main element containing a SideBar and a main-content
 * area. The SideBar is filled through named templates (kebab menu, image header, status badge,
 * breadcrumbs, description list, tabs, service actions) with data bound from
 * ComponentDetailViewModel, and its image and navigation events go to view model methods. The
 * description list's templates choose their markup from each item's OptionKey, so the view model's
 * keys decide whether a value shows as plain text, an edit form, an update notice or a
 * search-stamp line. The view also serves as a layout: ComponentBlackListView names it as its
 * layout, and the page content passed in Body is rendered below the SideBar.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Projects.ViewModels;
using ObroRio.OssAccess.UI.Duotones;
using ObroRio.OssAccess.UI.Duotones.Atoms;
using ObroRio.OssAccess.UI.Duotones.Atoms.Breadcrumbs;
using ObroRio.OssAccess.UI.Duotones.Atoms.DescriptionLists;
using ObroRio.OssAccess.UI.Duotones.Atoms.ImageHeaderInfos;
using ObroRio.OssAccess.UI.Duotones.Layouts;
using ObroRio.OssAccess.UI.Duotones.Molecules.KebabMenu;
using ObroRio.OssAccess.UI.Duotones.Molecules.TabBar;
using ObroRio.OssAccess.UI.Duotones.Organism;

namespace ObroRio.OssAccess.Presentation.Projects.Views
{
    [Layout(typeof(DuotonesLayout))]
    [Route("/component-detail/{ProjectId:int}/{SiteId:int}/{Id:int?}")]
    public class ComponentDetailView : MvvmViewBase<ComponentDetailViewModel>
    {
        [Inject]
        private IStringLocalizer<CommonStrings> localizer { get; set; }

        [Parameter]
        public int? ProjectId { get; set; }

        [Parameter]
        public int? SiteId { get; set; }

        [Parameter]
        public int? Id { get; set; }

        /// <summary>
        /// When this view acts as a layout, the page's content arrives here and is rendered inside
        /// the main-content div at the end of BuildRenderTree.
        /// </summary>
        [Parameter]
        public RenderFragment? Body { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The sequence numbers are literals that Blazor uses to diff render trees, so each
            // must stay unique and unchanged across renders.
            builder.OpenElement(0, "main");
            builder.AddAttribute(1, "class", "view flex");

            builder.OpenComponent<SideBar>(2);
            builder.AddComponentParameter(3, "Classes", "component");
            builder.AddComponentParameter(4, "Title", Bind(vm => vm.Title));
            builder.AddComponentParameter(5, "HasImage", true);
            builder.AddComponentParameter(6, "Image", Bind(vm => vm.Image));
            // The image is editable only while the view model is not in component-adding mode.
            builder.AddComponentParameter(7, "ImageEditable", !Bind(vm => vm.ComponentAdding));
            builder.AddComponentParameter(8, "EditImage", Bind(vm => vm.EditActive));
            // Creating the callbacks with this view as receiver makes Blazor re-render this
            // component after each handler finishes.
            builder.AddComponentParameter(9, "NavigateBack", EventCallback.Factory.Create(this, BindingContext.NavigateBack));
            builder.AddComponentParameter(10, "DeleteImage", EventCallback.Factory.Create(this, BindingContext.DeleteImage));
            builder.AddComponentParameter(11, "SelectImage", EventCallback.Factory.Create(this, BindingContext.SelectImage));

            builder.AddAttribute(12, "KebabMenuTemplate", (RenderFragment)(menu =>
            {
                menu.OpenComponent<KebabMenu>(13);
                menu.AddComponentParameter(14, "DataSource", Bind(vm => vm.KebabMenu));
                menu.CloseComponent();
            }));

            builder.AddAttribute(15, "ImageHeaderInfoTemplate", (RenderFragment)(info =>
            {
                info.OpenComponent<ImageHeaderInfo>(16);
                info.AddComponentParameter(17, "DataSource", Bind(vm => vm.ImageHeaderInfo));
                info.AddComponentParameter(18, "Multiline", true);
                info.CloseComponent();
            }));

            builder.AddAttribute(19, "StatusBadgeTemplate", (RenderFragment)(badge =>
            {
                // Until the view model reports Initialized, the badge template renders nothing.
                if (Bind(vm => vm.Initialized))
                {
                    badge.OpenComponent<StatusBadge>(20);
                    badge.AddComponentParameter(21, "Icon", Bind(vm => vm.StatusIcon));
                    badge.CloseComponent();
                }
            }));

            builder.AddAttribute(22, "BreadcrumbsTemplate", (RenderFragment)(crumbs =>
            {
                crumbs.OpenComponent<Breadcrumbs>(23);
                crumbs.AddComponentParameter(24, "DataSource", Bind(vm => vm.BreadcrumbItems));
                crumbs.CloseComponent();
            }));

            builder.AddAttribute(25, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<DescriptionList>(26);
                content.AddComponentParameter(27, "DataSource", Bind(vm => vm.DescriptionList));
                content.AddAttribute(28, "TitleTemplate", (RenderFragment<IDescriptionListItem<IDescriptionListItemValue>>)(model => title =>
                {
                    // A title gets an edit button only when one of its values has the OptionKey
                    // "editable"; comparing with true also covers a null Value list.
                    if (model.Value?.Any(value => value.OptionKey == "editable") == true)
                    {
                        title.AddContent(29, model.Title);
                        title.OpenComponent<ButtonCommand>(30);
                        title.AddComponentParameter(31, "Class", "icon-text ghost");
                        title.AddComponentParameter(32, "style", "float: right;");
                        title.AddComponentParameter(33, "Command", BindingContext.EditDescriptionCommand);
                        // Passing true to EditDescriptionCommand is what the edit button sends
                        // when clicked.
                        title.AddComponentParameter(34, "Parameter", true);
                        title.AddAttribute(35, "ChildContent", (RenderFragment)(icon =>
                        {
                            icon.OpenComponent<Svg>(36);
                            icon.AddComponentParameter(37, "Type", "icon");
                            icon.AddComponentParameter(38, "Name", Icons.Edit);
                            icon.CloseComponent();
                        }));
                        title.CloseComponent();
                    }
                    else
                    {
                        title.AddContent(39, model.Title);
                    }
                }));
                content.AddAttribute(40, "ValueTemplate", (RenderFragment<IDescriptionListItemValue>)(model => value =>
                {
                    // The description form replaces the value only while description editing is
                    // active and the value's key is "edit"; otherwise that value falls through to
                    // the checks below.
                    if (Bind(vm => vm.EditDescription) && model.OptionKey == "edit")
                    {
                        value.OpenComponent<ComponentDescriptionFormView>(41);
                        value.AddComponentParameter(42, "ComponentId", Id);
                        value.AddComponentParameter(43, "ProjectId", ProjectId);
                        value.CloseComponent();
                    }
                    else if (model.OptionKey?.Contains("RemainingSearchStamp:") == true)
                    {
                        value.OpenElement(44, "strong");
                        value.AddContent(45, model?.DisplayValue);
                        value.CloseElement();
                        value.AddContent(46, model?.OptionKey.Replace("RemainingSearchStamp:", ""));
                    }
                    else if (model.OptionKey == "update")
                    {
                        // An "update" value renders nothing at all unless the view model reports
                        // an update is available.
                        if (Bind(vm => vm.UpdateAvailable))
                        {
                            value.AddMarkupContent(47, "<div></div>\r\n                            ");
                            value.OpenComponent<UpdateNotice>(48);
                            value.AddComponentParameter(49, "Message", model.DisplayValue);
                            value.AddComponentParameter(50, "OnClick", EventCallback.Factory.Create(this, BindingContext.UpdateAction));
                            value.AddAttribute(51, "MiniStatus", (RenderFragment)(status =>
                            {
                                status.OpenComponent<UI.Duotones.Atoms.MiniStatus>(52);
                                status.AddComponentParameter(53, "Icon", Icons.MiniInfo);
                                status.AddComponentParameter(54, "Type", "info");
                                status.CloseComponent();
                            }));
                            value.CloseComponent();
                        }
                    }
                    else
                    {
                        value.AddContent(55, model.DisplayValue);
                    }
                }));
                content.CloseComponent();
            }));

            builder.AddAttribute(56, "TabBarTemplate", (RenderFragment)(tabs =>
            {
                tabs.OpenComponent<TabBar>(57);
                tabs.AddComponentParameter(58, "DataSource", Bind(vm => vm.TabBarItems));
                tabs.CloseComponent();
            }));

            builder.AddAttribute(59, "ActionsTemplate", (RenderFragment)(actions =>
            {
                actions.OpenComponent<ServiceFunctions>(60);
                // ServiceFunctionData is passed as is rather than through Bind, unlike the other
                // SideBar inputs.
                actions.AddComponentParameter(61, "DataContext", BindingContext.ServiceFunctionData);
                actions.CloseComponent();
            }));

            // This closes the SideBar, so the content area below sits beside it inside the same
            // main element.
            builder.CloseComponent();

            builder.AddMarkupContent(62, "\r\n    ");
            builder.OpenElement(63, "div");
            builder.AddAttribute(64, "class", "main-content");
            builder.AddContent(65, Body);
            builder.CloseElement();

            builder.CloseElement();
        }
    }
}
