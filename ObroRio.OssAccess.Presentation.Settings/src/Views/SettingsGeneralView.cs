/*
 * Renders the general settings page, where the user picks a language, a database folder, a medium
 * number format and an application mode, and can trigger a settings reset. The render tree first
 * cascades the view model, then wraps every field in a FormView whose child content receives an
 * action fragment; that fragment is rendered in the footer div. Each input reads its current value
 * from BindingContext.Data and writes the user's choice straight back into that same object
 * through its callback. Folder selection goes through the injected folder picker adapter in
 * SelectFolder, which only overwrites DatabaseFolder when a folder comes back.
 */
using Blazored.Modal;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using GalleTec.Utility.IoC.Abstractions;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Domain.Core.Entities.Settings;
using ObroRio.OssAccess.Infrastructure.Adapters;
using ObroRio.OssAccess.Localization.Extensions;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Common.Views;
using ObroRio.OssAccess.Presentation.Settings.ViewModels;
using ObroRio.OssAccess.UI.Duotones.Atoms;
using ObroRio.OssAccess.UI.Duotones.Molecules;
using ObroRio.OssAccess.UI.Duotones.Molecules.InputTypeahead;

using System.Globalization;

namespace ObroRio.OssAccess.Presentation.Settings.Views;

/// <summary>
/// Served at /settings/general and rendered inside the SettingsDetailView layout.
/// </summary>
[Route("/settings/general")]
[Layout(typeof(SettingsDetailView))]
public class SettingsGeneralView : MvvmViewBase<SettingsGeneralViewModel>
{
    /// <summary>
    /// Asynchronous folder picker used by SelectFolder; its result becomes the database folder.
    /// </summary>
    [Inject]
    private IFolderPickerAdapter folderPicker { get; set; }

    /// <summary>
    /// Supplies every visible label, description and button text on the page, plus the display
    /// names of the application modes.
    /// </summary>
    [Inject]
    private IStringLocalizer<CommonStrings> localizer { get; set; }

    /// <summary>
    /// Hand-written render tree: sequence numbers continue across the nested lambdas and must stay
    /// unique and unchanged, because Blazor's diffing matches frames by these numbers between
    /// renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Exposes BindingContext as a cascading value to every component rendered inside it.
        builder.OpenComponent<CascadingValue<SettingsGeneralViewModel>>(0);
        builder.AddComponentParameter(1, "Value", BindingContext);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(formBuilder =>
        {
            formBuilder.OpenComponent<FormView<SettingsFormProperties>>(3);
            // ChildContent is a RenderFragment<RenderFragment>: FormView passes in its own action
            // fragment, and this layout places it in the footer div further down.
            formBuilder.AddAttribute(4, "ChildContent", (RenderFragment<RenderFragment>)(action => content =>
            {
                // This column div stays open until just before the footer div, so every field
                // below sits inside it.
                content.OpenElement(5, "div");
                content.AddAttribute(6, "class", "col-6of12");
                content.OpenElement(7, "label");
                content.AddContent(8, (string)localizer["SelectLanguageTitle"]);
                content.CloseElement();
                // Whitespace markup reproduces the spacing of template-style source between
                // sibling elements.
                content.AddMarkupContent(9, "\r\n            ");
                content.OpenElement(10, "div");
                content.AddContent(11, (string)localizer["SelectLanguageDescription"]);
                content.CloseElement();
                content.AddMarkupContent(12, "\r\n            ");

                content.OpenComponent<InputTypeahead<CultureInfo>>(13);
                // Options come from the view model's AvailableLanguages, and the selection is
                // shown from Data.Culture, so both must contain comparable CultureInfo instances.
                content.AddComponentParameter(14, "DataSource", BindingContext.AvailableLanguages);
                content.AddComponentParameter(15, "SelectedOption", BindingContext.Data.Culture);
                content.AddComponentParameter(16, "ToggleIcon", "chevron");
                content.AddComponentParameter(17, "FilterEnable", true);
                content.AddComponentParameter(18, "HideSelectedOption", false);
                content.AddComponentParameter(19, "Mode", TypeaheadMode.Select);
                // The picked CultureInfo is stored directly on Culture. The typeahead's
                // SelectedOption reads it back from there.
                content.AddComponentParameter(20, "OnItemSelected", EventCallback.Factory.Create<CultureInfo>(this, culture => BindingContext.Data.Culture = culture));
                // Both the selected value and the list entries show the culture's DisplayName;
                // with no culture selected, item is null and nothing is rendered.
                content.AddComponentParameter(21, "SelectedOptionTemplate", (RenderFragment<CultureInfo>)(item => itemBuilder => itemBuilder.AddContent(22, item?.DisplayName)));
                content.AddComponentParameter(23, "OptionTemplate", (RenderFragment<CultureInfo>)(item => itemBuilder => itemBuilder.AddContent(24, item?.DisplayName)));
                content.CloseComponent();
                content.AddMarkupContent(25, "\r\n\r\n            ");

                content.OpenElement(26, "div");
                content.AddAttribute(27, "class", "input");
                content.OpenElement(28, "label");
                content.AddContent(29, (string)localizer["DataBaseLocationTitle"]);
                content.CloseElement();
                content.AddMarkupContent(30, "\r\n                ");
                content.OpenComponent<FileSelect>(31);
                content.AddComponentParameter(32, "OnClick", EventCallback.Factory.Create(this, SelectFolder));
                content.AddComponentParameter(33, "ActionName", (string)localizer["SelectDirectory"]);
                content.AddComponentParameter(34, "Placeholder", (string)localizer["SelectFolderPlaceholder"]);
                // File and FileChanged form a two-way binding on DatabaseFolder; the button's
                // OnClick path in SelectFolder writes the same property.
                content.AddComponentParameter(35, "File", BindingContext.Data.DatabaseFolder);
                content.AddComponentParameter(36, "FileChanged", EventCallback.Factory.Create<string>(this, value => BindingContext.Data.DatabaseFolder = value));
                content.CloseComponent();
                content.AddMarkupContent(37, "\r\n                ");
                content.OpenElement(38, "span");
                content.AddAttribute(39, "class", "error-message");
                content.OpenComponent<ValidationMessage<string>>(40);
                // The For expression identifies DatabaseFolder in the enclosing EditContext, so
                // only validation messages for that field appear in this span.
                content.AddComponentParameter(41, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => BindingContext.Data.DatabaseFolder));
                content.CloseComponent();
                content.CloseElement();
                content.CloseElement();
                content.AddMarkupContent(42, "\r\n            ");

                content.OpenElement(43, "label");
                content.AddContent(44, (string)localizer["MediumNumberTitle"]);
                content.CloseElement();
                content.AddMarkupContent(45, "\r\n            ");
                content.OpenComponent<InputTypeahead<MediumIdFormats?>>(46);
                // Enum values are cast to the nullable type so they match the nullable
                // MediumIdFormat property, which lets SelectedOption be null when no format is set
                // yet.
                content.AddComponentParameter(47, "DataSource", Enum.GetValues<MediumIdFormats>().Cast<MediumIdFormats?>());
                content.AddComponentParameter(48, "SelectedOption", BindingContext.Data.MediumIdFormat);
                content.AddComponentParameter(49, "ToggleIcon", "chevron");
                content.AddComponentParameter(50, "FilterEnable", true);
                content.AddComponentParameter(51, "HideSelectedOption", false);
                content.AddComponentParameter(52, "Mode", TypeaheadMode.Select);
                content.AddComponentParameter(53, "OnItemSelected", EventCallback.Factory.Create<MediumIdFormats?>(this, format => BindingContext.Data.MediumIdFormat = format));
                // The selected format is rendered as its raw enum value; no option template is
                // given for this typeahead.
                content.AddAttribute(54, "SelectedOptionTemplate", (RenderFragment<MediumIdFormats?>)(item => itemBuilder => itemBuilder.AddContent(55, item)));
                content.CloseComponent();
                content.AddMarkupContent(56, "\r\n\r\n            ");

                content.OpenElement(57, "label");
                content.AddContent(58, (string)localizer["ApplicationModeTitle"]);
                content.CloseElement();
                content.AddMarkupContent(59, "\r\n            ");
                content.OpenComponent<InputTypeahead<MediumTechnology?>>(60);
                // Same nullable-cast pattern as the format list, here for the application mode
                // stored as a MediumTechnology value.
                content.AddComponentParameter(61, "DataSource", Enum.GetValues<MediumTechnology>().Cast<MediumTechnology?>());
                content.AddComponentParameter(62, "SelectedOption", BindingContext.Data.ApplicationMode);
                content.AddComponentParameter(63, "ToggleIcon", "chevron");
                content.AddComponentParameter(64, "FilterEnable", true);
                content.AddComponentParameter(65, "HideSelectedOption", false);
                content.AddComponentParameter(66, "Mode", TypeaheadMode.Select);
                content.AddComponentParameter(67, "OnItemSelected", EventCallback.Factory.Create<MediumTechnology?>(this, mode => BindingContext.Data.ApplicationMode = mode));
                // Mode names are localized through ToLocalizerKey; when no mode is selected, item
                // is null and the lookup falls back to the empty key.
                content.AddAttribute(68, "SelectedOptionTemplate", (RenderFragment<MediumTechnology?>)(item => itemBuilder => itemBuilder.AddContent(69, (string)localizer[item?.ToLocalizerKey() ?? ""])));
                content.AddAttribute(70, "OptionTemplate", (RenderFragment<MediumTechnology?>)(item => itemBuilder => itemBuilder.AddContent(71, (string)localizer[item?.ToLocalizerKey() ?? ""])));
                content.CloseComponent();
                content.AddMarkupContent(72, "\r\n\r\n            ");

                content.OpenElement(73, "label");
                content.AddContent(74, (string)localizer["ResetApplicationTitle"]);
                content.CloseElement();
                content.AddMarkupContent(75, "\r\n            ");
                content.OpenElement(76, "div");
                content.AddContent(77, (string)localizer["ResetApplicationDescription"]);
                content.CloseElement();
                content.AddMarkupContent(78, "\r\n            <br>\r\n            ");
                content.OpenComponent<Button>(79);
                content.AddComponentParameter(80, "Class", "danger");
                // The reset runs directly on the view model; wrapping it in Func<Task> lets the
                // EventCallback await it before re-rendering this view.
                content.AddComponentParameter(81, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(BindingContext.ResetSettings)));
                content.AddAttribute(82, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(83, (string)localizer["Reset"])));
                content.CloseComponent();
                content.CloseElement();
                content.AddMarkupContent(84, "\r\n        ");

                // Full-width, centered footer that holds the action fragment supplied by FormView.
                content.OpenElement(85, "div");
                content.AddAttribute(86, "class", "settings-general-actions col-12of12 text-center");
                content.AddContent(87, action);
                content.CloseElement();
            }));
            formBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Awaits the picker and stores the chosen path; because the callback is created with this view
    /// as receiver, the view re-renders after completion and FileSelect shows the new folder.
    /// </summary>
    private async Task SelectFolder()
    {
        var selectedFolder = await folderPicker.PickFolderAsync();

        // A null result, meaning no folder was chosen, leaves the previously configured database
        // folder unchanged.
        if (selectedFolder != null)
        {
            BindingContext.Data.DatabaseFolder = selectedFolder;
        }
    }
}
