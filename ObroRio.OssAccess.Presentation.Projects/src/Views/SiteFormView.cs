/*
 * Renders the site form: a numeric site id, an image picked through IFilePickerAdapter and a
 * title, each bound to BindingContext.Data and shown with its validation message. The actions
 * supplied by FormView are placed at the bottom right. The view model arrives as a cascading
 * IFormViewModel<SiteFormProperties>, for example from SiteEditView, and nothing renders until it
 * is present. Typed inputs write back through ValueChanged lambdas. The image path is filled
 * either by SelectFile, which sets both FileInfo and FilePath, or by FileChanged, which sets
 * FilePath only.
 */
using System.IO;
using System.Linq.Expressions;
using ObroRio.OssAccess.Infrastructure.Adapters;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using MvvmBlazor.Components;
using ObroRio.OssAccess.Presentation.Projects.ViewModels;
using ObroRio.OssAccess.UI.Duotones.Molecules;
using ObroRio.OssAccess.Presentation.Common.Views;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;


namespace ObroRio.OssAccess.Presentation.Projects.Views;

public class SiteFormView : MvvmComponentBase
{
    /// <summary>
    /// Matched by type from an ancestor's cascading value; it stays null when no matching value is
    /// cascaded.
    /// </summary>
    [CascadingParameter]
    public IFormViewModel<SiteFormProperties>? BindingContext { get; set; }

    [Inject] private IFilePickerAdapter filePicker { get; set; } = null!;
    [Inject] IStringLocalizer<CommonStrings> localizer { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Without a view model there is no Data to bind, so the whole form is skipped rather than
        // rendered with null bindings.
        if (BindingContext is null)
        {
            return;
        }

        builder.OpenComponent<FormView<SiteFormProperties>>(0);
        // FormView passes its own action fragment into this content, and that fragment is rendered
        // at the bottom right of the grid.
        builder.AddAttribute(1, "ChildContent", (RenderFragment<RenderFragment>)(action => form =>
        {
            form.OpenElement(2, "div");
            form.AddAttribute(3, "class", "col-6of12");
            form.OpenElement(4, "label");
            form.AddAttribute(5, "for", "siteId");
            form.AddContent(6, localizer["SiteId"].Value);
            form.AddContent(7, "*");
            form.CloseElement();
            form.AddMarkupContent(8, "\r\n        ");
            form.OpenElement(9, "div");
            form.AddAttribute(10, "class", "input");
            // When the text cannot be parsed, InputNumber<int> reports ParsingErrorMessage instead
            // of changing SiteId, so non-numeric text never reaches the data.
            form.OpenComponent<InputNumber<int>>(11);
            form.AddComponentParameter(12, "id", "siteId");
            form.AddComponentParameter(13, "ParsingErrorMessage", localizer["InvalidIntegerFormat"].Value);
            form.AddComponentParameter(14, "placeholder", localizer["EnterSiteId"]);
            form.AddComponentParameter(15, "Value", BindingContext.Data.SiteId);
            form.AddComponentParameter(16, "ValueChanged", EventCallback.Factory.Create<int>(this, value => BindingContext.Data.SiteId = value));
            // ValueExpression tells the surrounding EditContext which field this input edits;
            // Blazor input components require it alongside Value and ValueChanged.
            form.AddComponentParameter(17, "ValueExpression", (Expression<Func<int>>)(() => BindingContext.Data.SiteId));
            form.CloseComponent();
            form.AddMarkupContent(18, "\r\n            ");
            form.OpenElement(19, "span");
            form.AddAttribute(20, "class", "error-message");
            form.OpenComponent<ValidationMessage<int>>(21);
            form.AddComponentParameter(22, "For", (Expression<Func<int>>)(() => BindingContext.Data.SiteId));
            form.CloseComponent();
            form.CloseElement();
            form.CloseElement();
            form.AddMarkupContent(23, "\r\n\r\n        ");
            form.OpenElement(24, "label");
            form.AddAttribute(25, "for", "site-image");
            form.AddContent(26, localizer["Image"].Value);
            form.CloseElement();
            form.AddMarkupContent(27, "\r\n        ");
            form.OpenElement(28, "div");
            form.AddAttribute(29, "class", "input");
            form.OpenComponent<FileSelect>(30);
            // Clicking the picker control runs SelectFile, which fills both file properties.
            form.AddComponentParameter(31, "OnClick", EventCallback.Factory.Create(this, SelectFile));
            form.AddComponentParameter(32, "ActionName", localizer["SelectFile"].Value);
            form.AddComponentParameter(33, "Placeholder", localizer["SelectFilePlaceHolder"].Value);
            form.AddComponentParameter(34, "File", BindingContext.Data.FilePath);
            form.AddComponentParameter(35, "FileChanged", EventCallback.Factory.Create<string>(this, value => BindingContext.Data.FilePath = value));
            form.CloseComponent();
            form.AddMarkupContent(36, "\r\n            ");
            form.OpenElement(37, "span");
            form.AddAttribute(38, "class", "error-message");
            // Validation for the image is tied to FileInfo, not to the displayed FilePath, so a
            // message appears only for rules on FileInfo.
            form.OpenComponent<ValidationMessage<FileInfo>>(39);
            form.AddComponentParameter(40, "For", (Expression<Func<FileInfo>>)(() => BindingContext.Data.FileInfo));
            form.CloseComponent();
            form.CloseElement();
            form.CloseElement();
            form.AddMarkupContent(41, "\r\n\r\n        ");
            form.OpenElement(42, "div");
            form.AddAttribute(43, "class", "required-fields mt-lg-2 mb-lg-2");
            form.AddContent(44, localizer["RequiredFields"].Value);
            form.CloseElement();
            form.CloseElement();
            form.AddMarkupContent(45, "\r\n    ");
            form.OpenElement(46, "div");
            form.AddAttribute(47, "class", "col-6of12");
            form.OpenElement(48, "label");
            form.AddAttribute(49, "class", "required");
            form.AddAttribute(50, "for", "title");
            form.AddContent(51, localizer["Title"].Value);
            form.CloseElement();
            form.AddMarkupContent(52, "\r\n        ");
            form.OpenElement(53, "div");
            form.AddAttribute(54, "class", "input");
            form.OpenComponent<InputText>(55);
            form.AddComponentParameter(56, "id", "title");
            form.AddComponentParameter(57, "type", "text");
            form.AddComponentParameter(58, "placeholder", localizer["EnterSiteTitle"]);
            form.AddComponentParameter(59, "Value", BindingContext.Data.Title);
            form.AddComponentParameter(60, "ValueChanged", EventCallback.Factory.Create<string>(this, value => BindingContext.Data.Title = value));
            form.AddComponentParameter(61, "ValueExpression", (Expression<Func<string>>)(() => BindingContext.Data.Title));
            form.CloseComponent();
            form.AddMarkupContent(62, "\r\n            ");
            form.OpenElement(63, "span");
            form.AddAttribute(64, "class", "error-message");
            form.OpenComponent<ValidationMessage<string>>(65);
            form.AddComponentParameter(66, "For", (Expression<Func<string>>)(() => BindingContext.Data.Title));
            form.CloseComponent();
            form.CloseElement();
            form.CloseElement();
            form.CloseElement();
            form.AddMarkupContent(67, "\r\n    ");
            form.OpenElement(68, "div");
            form.AddAttribute(69, "class", "flex-grid");
            // An empty left column pushes the actions into the right half of the row.
            form.AddMarkupContent(70, "<div class=\"col-6of12\"></div>\r\n        ");
            form.OpenElement(71, "div");
            form.AddAttribute(72, "class", "col-6of12 text-right");
            // action is the fragment supplied by FormView, and its buttons are rendered here.
            form.AddContent(73, action);
            form.CloseElement();
            form.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Asks the picker for an image and copies it into the form data; a null result leaves both
    /// FileInfo and FilePath as they were.
    /// </summary>
    private async Task SelectFile()
    {
        if (BindingContext is not null)
        {
            var file = await filePicker.PickImageAsync();
            if (file is not null)
            {
                // FilePath is set from FullName so that FileSelect shows the same file whose
                // FileInfo is validated.
                BindingContext!.Data.FileInfo = file;
                BindingContext!.Data.FilePath = file.FullName;
            }
        }
    }
}
