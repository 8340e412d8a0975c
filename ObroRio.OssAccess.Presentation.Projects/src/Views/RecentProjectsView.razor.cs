/*
 * Renders the recent-projects carousel from the view model's card list and a has-projects flag.
 * The RecentProjects component calls back into RenderCard for each card. Every card receives the
 * same two template sets, one typed on CardProjectModel and one on CardProjectAddModel. Project
 * cards fill in header info, a description list whose values may carry a remaining-search stamp,
 * and a status badge inside a localized tooltip. After every render, not only the first, a JS
 * interop call initializes tooltips before the base handler runs.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.Presentation.Projects.ViewModels;
using ObroRio.OssAccess.UI.Duotones;
using ObroRio.OssAccess.UI.Duotones.Atoms;
using ObroRio.OssAccess.UI.Duotones.Atoms.DescriptionLists;
using ObroRio.OssAccess.UI.Duotones.Atoms.ImageHeaderInfos;
using ObroRio.OssAccess.UI.Duotones.Molecules.Card;
using ObroRio.OssAccess.Localization.Strings;

namespace ObroRio.OssAccess.Presentation.Projects.Views
{
    public class RecentProjectsView : MvvmViewBase<RecentProjectsViewModel>
    {
        /// <summary>
        /// Marker looked for anywhere in a description value's OptionKey; when found, the key with
        /// the marker removed is shown in a span after the display value.
        /// </summary>
        private const string RemainingSearchStampPrefix = "RemainingSearchStamp:";

        [Inject]
        private IJSRuntime jSRuntime { get; set; } = default!;

        [Inject]
        private IStringLocalizer<CommonStrings> localizer { get; set; } = default!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals and stay distinct across this class's render
            // methods (0 to 41, with 36 unused), so Blazor's diff can match frames between
            // renders.
            builder.OpenComponent<RecentProjects<CardModel>>(0);
            builder.AddComponentParameter(1, "Cards", Bind(a => a.Cards));
            builder.AddComponentParameter(2, "HasProjects", Bind(a => a.CardsCarouselHasProjects));
            // Templated fragment: for each card it is given, RecentProjects gets a fragment that
            // writes that card into its own builder through RenderCard.
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment<CardModel>)(card => cardBuilder => RenderCard(cardBuilder, card)));
            builder.CloseComponent();
        }

        private void RenderCard(RenderTreeBuilder builder, CardModel card)
        {
            builder.OpenComponent<Card>(4);
            builder.AddComponentParameter(5, "Class", card.CardClass);
            builder.AddComponentParameter(6, "HoverText", card.CardHoverText);
            builder.AddComponentParameter(7, "Header", card.CardHeader);
            builder.AddComponentParameter(8, "Image", card.CardImage);
            builder.AddComponentParameter(9, "Title", card.CardTitle);
            builder.AddComponentParameter(10, "PreTitle", card.CardPreTitle);
            builder.AddComponentParameter(11, "Command", card.CardCommand);
            builder.AddComponentParameter(12, "Parameter", (object)card.CardCommandParameter);
            // RenderCardTemplates takes no card argument, so every card gets the identical pair of
            // template sets whatever its content.
            builder.AddAttribute(13, "ChildContent", (RenderFragment)RenderCardTemplates);
            builder.CloseComponent();
        }

        private void RenderCardTemplates(RenderTreeBuilder builder)
        {
            // Project-card templates; the model may be null, so each read below uses
            // null-conditional access.
            builder.OpenComponent<CardTemplatesT<CardProjectModel>>(14);
            builder.AddAttribute(15, "ImageHeaderInfoTemplate", (RenderFragment<CardProjectModel>)(model => headerBuilder =>
            {
                headerBuilder.OpenComponent<ImageHeaderInfo>(16);
                headerBuilder.AddComponentParameter(17, "DataSource", model?.ImageHeaderInfo);
                headerBuilder.AddComponentParameter(18, "Multiline", false);
                headerBuilder.CloseComponent();
            }));
            builder.AddAttribute(19, "ContentTemplate", (RenderFragment<CardProjectModel>)(model => contentBuilder =>
            {
                contentBuilder.OpenComponent<DescriptionList>(20);
                contentBuilder.AddComponentParameter(21, "Inverted", true);
                contentBuilder.AddComponentParameter(22, "DataSource", model?.DescriptionList);
                // Each description item's value is written by RenderDescriptionValue rather than
                // as plain text.
                contentBuilder.AddAttribute(23, "ValueTemplate", (RenderFragment<IDescriptionListItemValue>)(value => valueBuilder => RenderDescriptionValue(valueBuilder, value)));
                contentBuilder.CloseComponent();
            }));
            builder.AddAttribute(28, "StatusBadgeTemplate", (RenderFragment<CardProjectModel>)(model => badgeBuilder => RenderStatusBadge(badgeBuilder, model)));
            builder.CloseComponent();

            // Second template set, for the add-project card; its content is only the "add" icon.
            builder.OpenComponent<CardTemplatesT<CardProjectAddModel>>(37);
            builder.AddAttribute(38, "ContentTemplate", (RenderFragment<CardProjectAddModel>)(model => addBuilder =>
            {
                addBuilder.OpenComponent<Svg>(39);
                addBuilder.AddComponentParameter(40, "Type", "icon");
                addBuilder.AddComponentParameter(41, "Name", "add");
                addBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private static void RenderDescriptionValue(RenderTreeBuilder builder, IDescriptionListItemValue value)
        {
            // Example: OptionKey "RemainingSearchStamp:3" with DisplayValue "Days left" renders
            // "Days left" followed by <span>3</span>. Replace strips every occurrence of the
            // marker, not just a leading one. A null value or key falls through to the plain
            // branch.
            if (value?.OptionKey?.Contains(RemainingSearchStampPrefix) == true)
            {
                builder.AddContent(24, value.DisplayValue);
                builder.OpenElement(25, "span");
                builder.AddContent(26, value.OptionKey.Replace(RemainingSearchStampPrefix, ""));
                builder.CloseElement();
                return;
            }
            builder.AddContent(27, value?.DisplayValue);
        }

        private void RenderStatusBadge(RenderTreeBuilder builder, CardProjectModel model)
        {
            // Without an icon neither tooltip nor badge is emitted, so there is no empty tooltip
            // wrapper.
            if (model?.StatusBadgeIcon == null)
            {
                return;
            }

            builder.OpenComponent<ContentListToolTip>(29);
            // The explicit string cast turns the LocalizedString for "ProjectStatus" into its
            // text.
            builder.AddComponentParameter(30, "Title", (string)localizer["ProjectStatus"]);
            builder.AddComponentParameter(31, "ContentList", model.StatusBadgeToolTipContent);
            builder.AddAttribute(32, "ChildContent", (RenderFragment)(badgeBuilder =>
            {
                badgeBuilder.OpenComponent<StatusBadge>(33);
                badgeBuilder.AddComponentParameter(34, "Icon", model.StatusBadgeIcon);
                badgeBuilder.AddComponentParameter(35, "Inactive", model.StatusBadgeDisabled);
                badgeBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Runs on every render, so InitTooltips is invoked again after each re-render as well
            // as the first.
            if (jSRuntime is not null)
            {
                await jSRuntime.InvokeVoidAsync(InteropFunctions.InitTooltips);
            }
            await base.OnAfterRenderAsync(firstRender);
        }
    }
}
