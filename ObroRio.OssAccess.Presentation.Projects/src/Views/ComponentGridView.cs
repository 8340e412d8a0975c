/*
 * Renders a site's component grid inside the SiteDetailView layout, at a route carrying project
 * and site ids. A main-content block holds an overview header and a grid. The header shows the
 * card count against the site's component count, a search region and a filter button. The grid
 * turns each CardModel from the view model into a Card with content and badge templates. When the
 * view model's FilterViewVisible is true, a sidebar with the component filter follows the main
 * block, and its close, reset and apply events are wired to view-model methods.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Projects.ViewModels;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.UI.Components;
using ObroRio.OssAccess.UI.Duotones;
using ObroRio.OssAccess.UI.Duotones.Molecules;
using ObroRio.OssAccess.UI.Duotones.Molecules.Card;
using ObroRio.OssAccess.UI.Duotones.Organism;
using ObroRio.OssAccess.UI.Duotones.Atoms.DescriptionLists;
using ObroRio.OssAccess.UI.Duotones.Atoms;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.Domain.Core.ValueObjects;


namespace ObroRio.OssAccess.Presentation.Projects.Views;

[Layout(typeof(SiteDetailView))]
[Route("/component-grid/{ProjectId:int}/{SiteId:int}")]
public class ComponentGridView : MvvmViewBase<ComponentGridViewModel>
{
    [Parameter] public int? ProjectId { get; set; }
    [Parameter] public int? SiteId { get; set; }

    [Inject] private IStringLocalizer<CommonStrings> localizer { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "main-content");

        builder.OpenComponent<ElementsOverview>(2);
        builder.AddAttribute(3, "HeaderTemplate", (RenderFragment)(header =>
        {
            header.OpenComponent<ElementsOverviewHeader>(4);
            header.AddComponentParameter(5, "CountIcon", Icons.Component);
            header.AddComponentParameter(6, "Count", Bind(vm => vm.NumberOfCards));
            // Count is the number of cards and CountMaximum the number of components in the site;
            // both are read through Bind on every render.
            header.AddComponentParameter(7, "CountMaximum", (int?)Bind(vm => vm.NumberOfComponentsInSite));
            header.AddComponentParameter(8, "CountName", Bind(vm => vm.Title));
            header.AddAttribute(9, "ChildContent", (RenderFragment)(commands =>
            {
                commands.OpenComponent<RegionComponent>(10);
                commands.AddComponentParameter(11, "Region", "componentSearchCommand");
                commands.CloseComponent();
                commands.AddMarkupContent(12, "\r\n                ");

                commands.OpenComponent<Button>(13);
                // data-count receives the filter's Count, or null when no filter is set.
                commands.AddComponentParameter(14, "data-count", BindingContext.Filter?.Count);
                commands.AddComponentParameter(15, "Class", "icon-text secondary");
                commands.AddComponentParameter(16, "Icon", Icons.Filter);
                commands.AddComponentParameter(17, "Text", localizer["Filter"].Value);
                // Passing this view as the receiver makes Blazor dispatch the click through it, so
                // the view re-renders after ShowHideFilterView runs.
                commands.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create(this, BindingContext.ShowHideFilterView));
                commands.CloseComponent();
            }));
            header.CloseComponent();
        }));
        builder.AddAttribute(19, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<CardsGrid<CardModel>>(20);
            content.AddComponentParameter(21, "DataSource", Bind(vm => vm.Cards));
            // The grid invokes this for each CardModel. Every Card parameter, including its
            // command and command parameter, comes from the card's own properties, not from this
            // view.
            content.AddAttribute(22, "ChildContent", (RenderFragment<CardModel>)(card => cardBuilder =>
            {
                cardBuilder.OpenComponent<Card>(23);
                cardBuilder.AddComponentParameter(24, "Class", card.CardClass);
                cardBuilder.AddComponentParameter(25, "HoverText", card.CardHoverText);
                cardBuilder.AddComponentParameter(26, "Header", card.CardHeader);
                cardBuilder.AddComponentParameter(27, "Image", card.CardImage);
                cardBuilder.AddComponentParameter(28, "Title", card.CardTitle);
                cardBuilder.AddComponentParameter(29, "PreTitle", card.CardPreTitle);
                cardBuilder.AddComponentParameter(30, "Command", card.CardCommand);
                cardBuilder.AddComponentParameter(31, "Parameter", card.CardCommandParameter);
                cardBuilder.AddAttribute(32, "ChildContent", (RenderFragment)(templates =>
                {
                    // Two typed template sets are given to each card: one for CardComponentModel
                    // with a description list and status badge, and one for CardComponentAddModel.
                    templates.OpenComponent<CardTemplatesT<CardComponentModel>>(33);
                    templates.AddAttribute(34, "ContentTemplate", (RenderFragment<CardComponentModel>)(model => body =>
                    {
                        body.OpenComponent<DescriptionList>(35);
                        body.AddComponentParameter(36, "Inverted", true);
                        // The list is inverted and built from the model's DescriptionList; a null
                        // model passes null.
                        body.AddComponentParameter(37, "DataSource", model?.DescriptionList);
                        body.CloseComponent();
                    }));
                    templates.AddAttribute(38, "StatusBadgeTemplate", (RenderFragment<CardComponentModel>)(model => badge =>
                    {
                        // The badge appears only for a non-null model whose Initialized is true; a
                        // null model falls back to false and renders no badge.
                        if (model?.Initialized ?? false)
                        {
                            badge.OpenComponent<StatusBadge>(39);
                            badge.AddComponentParameter(40, "Icon", model.StatusIcon);
                            badge.CloseComponent();
                        }
                    }));
                    templates.CloseComponent();
                    templates.AddMarkupContent(41, "\r\n                    ");

                    templates.OpenComponent<CardTemplatesT<CardComponentAddModel>>(42);
                    templates.AddAttribute(43, "ContentTemplate", (RenderFragment<CardComponentAddModel>)(model => body =>
                    {
                        // The add card's body is only an add icon, and its model is not read.
                        body.OpenComponent<Svg>(44);
                        body.AddComponentParameter(45, "Type", "icon");
                        body.AddComponentParameter(46, "Name", "add");
                        body.CloseComponent();
                    }));
                    templates.CloseComponent();
                }));
                // Keying each Card by its CardModel lets Blazor match cards by identity when the
                // list changes. Without it, a removed or reordered card would make later cards
                // reuse component state by position.
                cardBuilder.SetKey(card);
                cardBuilder.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.CloseElement();

        // The sidebar sits after the main-content div and is rendered only while FilterViewVisible
        // is true. Its sequence numbers stay distinct from the main block's, so the diff stays
        // stable as it appears and disappears.
        if (Bind(vm => vm.FilterViewVisible))
        {
            builder.OpenComponent<SideBar>(47);
            builder.AddComponentParameter(48, "Classes", "right sticky");
            builder.AddAttribute(49, "ChildContent", (RenderFragment)(sideBar =>
            {
                sideBar.OpenComponent<UI.Duotones.Organism.ComponentFilter>(50);
                sideBar.AddComponentParameter(51, "CloseFilter", EventCallback.Factory.Create(this, BindingContext.CloseFilterView));
                sideBar.AddComponentParameter(52, "ResetFilter", EventCallback.Factory.Create(this, BindingContext.ResetFilter));
                sideBar.AddComponentParameter(53, "ApplyFilter", EventCallback.Factory.Create(this, BindingContext.ApplyFilter));
                // The filter component edits the view model's Filter passed as DataContext; apply
                // and reset are left to the view-model methods above.
                sideBar.AddComponentParameter(54, "DataContext", Bind(vm => vm.Filter));
                sideBar.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
