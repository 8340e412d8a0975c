/*
 * Builds a Blazor page by hand that shows a project's sites as a grid of cards, writing the render
 * tree in code rather than markup. The header passes the view model's NumberOfCards through Bind
 * as the count, labels it with the localized "Sites" string, and hosts a region named
 * "componentSearchCommand". The body gives the view model's Cards collection, again through Bind,
 * to a CardsGrid, which renders each CardModel as a Card. Each card holds two typed template sets,
 * one for CardSiteModel and one for CardSiteAddModel.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.Presentation.Projects.ViewModels;
using ObroRio.OssAccess.UI.Components;
using ObroRio.OssAccess.UI.Duotones;
using ObroRio.OssAccess.UI.Duotones.Atoms.DescriptionLists;
using ObroRio.OssAccess.UI.Duotones.Atoms;
using ObroRio.OssAccess.UI.Duotones.Atoms.ImageHeaderInfos;
using ObroRio.OssAccess.UI.Duotones.Molecules;
using ObroRio.OssAccess.UI.Duotones.Molecules.Card;
using ObroRio.OssAccess.UI.Duotones.Organism;

namespace ObroRio.OssAccess.Presentation.Projects.Views;

/// <summary>
/// The route constraint only matches integer segments, so a path like "/site-grid/abc" never
/// reaches this view, even though ProjectId is nullable.
/// </summary>
[Layout(typeof(ProjectDetailView))]
[Route("/site-grid/{ProjectId:int}")]
public class SiteGridView : MvvmViewBase<SiteGridViewModel>
{
    [Parameter]
    public int? ProjectId { get; set; }
    
    [Inject]
    IStringLocalizer<CommonStrings> localizer { get; set; }

    /// <summary>
    /// The sequence numbers give each position in the tree a fixed identity that Blazor uses to
    /// diff renders, so they must stay constant and unique within this method when the tree is
    /// edited.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ElementsOverview>(0);
        // Header count and label are set here, and the child content opens a named region as a
        // placeholder inside the header.
        builder.AddAttribute(1, "HeaderTemplate", (RenderFragment)(header =>
        {
            header.OpenComponent<ElementsOverviewHeader>(2);
            header.AddComponentParameter(3, "CountIcon", Icons.Site);
            header.AddComponentParameter(4, "Count", Bind(vm => vm.NumberOfCards));
            header.AddComponentParameter(5, "CountName", (string)localizer["Sites"]);
            header.AddAttribute(6, "ChildContent", (RenderFragment)(headerContent =>
            {
                headerContent.OpenComponent<RegionComponent>(7);
                headerContent.AddComponentParameter(8, "Region", "componentSearchCommand");
                headerContent.CloseComponent();
            }));
            header.CloseComponent();
        }));
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<CardsGrid<CardModel>>(10);
            content.AddComponentParameter(11, "DataSource", Bind(vm => vm.Cards));
            // CardsGrid calls this template once per item, with context being that CardModel.
            content.AddAttribute(12, "ChildContent", (RenderFragment<CardModel>)(context => card =>
            {
                card.OpenComponent<Card>(13);
                card.AddComponentParameter(14, "Class", context.CardClass);
                card.AddComponentParameter(15, "HoverText", context.CardHoverText);
                card.AddComponentParameter(16, "Header", context.CardHeader);
                card.AddComponentParameter(17, "Image", context.CardImage);
                card.AddComponentParameter(18, "Title", context.CardTitle);
                card.AddComponentParameter(19, "PreTitle", context.CardPreTitle);
                card.AddComponentParameter(20, "Command", context.CardCommand);
                // The command parameter is cast to object before it is passed to the card.
                card.AddComponentParameter(21, "Parameter", (object)context.CardCommandParameter);
                card.AddAttribute(22, "ChildContent", (RenderFragment)(templates =>
                {
                    templates.OpenComponent<CardTemplatesT<CardSiteModel>>(23);
                    templates.AddAttribute(24, "ImageHeaderInfoTemplate", (RenderFragment<CardSiteModel>)(model => info =>
                    {
                        info.OpenComponent<ImageHeaderInfo>(25);
                        // The null-conditional passes a null DataSource instead of throwing when
                        // no model is supplied.
                        info.AddComponentParameter(26, "DataSource", model?.ImageHeaderInfo);
                        info.AddComponentParameter(27, "Multiline", false);
                        info.CloseComponent();
                    }));
                    templates.AddAttribute(28, "ContentTemplate", (RenderFragment<CardSiteModel>)(model => description =>
                    {
                        description.OpenComponent<DescriptionList>(29);
                        description.AddComponentParameter(30, "Inverted", true);
                        // The description list is cast to the interface sequence DescriptionList's
                        // DataSource takes, and a null model yields null.
                        description.AddComponentParameter(31, "DataSource",
                            (IEnumerable<IDescriptionListItem<IDescriptionListItemValue>>)model?.DescriptionList);
                        description.CloseComponent();
                    }));
                    templates.CloseComponent();
                    templates.AddMarkupContent(32, "\r\n                ");
                    templates.OpenComponent<CardTemplatesT<CardSiteAddModel>>(33);
                    templates.AddAttribute(34, "ContentTemplate", (RenderFragment<CardSiteAddModel>)(model => addIcon =>
                    {
                        // The add template ignores its model and renders only the "add" icon.
                        addIcon.OpenComponent<Svg>(35);
                        addIcon.AddComponentParameter(36, "Type", "icon");
                        addIcon.AddComponentParameter(37, "Name", "add");
                        addIcon.CloseComponent();
                    }));
                    templates.CloseComponent();
                }));
                // Keying by the CardModel instance lets Blazor keep each Card's component state
                // matched to its model when the Cards collection is reordered or items are
                // inserted.
                card.SetKey(context);
                card.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
