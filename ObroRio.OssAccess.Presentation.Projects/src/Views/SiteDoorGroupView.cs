/*
 * Renders a site's door-group page as an overview panel with a header and an editable table, all
 * driven by a SiteDoorGroupViewModel. The header shows a door-group count and a create button. The
 * table takes its rows, columns and validator from the view model and gets templates for display
 * cells, edit inputs, textareas and row actions. Edit inputs write straight into the cells of
 * BindingContext.TableRows, and the validation messages point at those same cell values, so both
 * must use the same row index and cell key. Every button hands its work to a command on the view
 * model.
 */
using System.Linq.Expressions;
using Blazored.FluentValidation;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Components;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.UI.Duotones;
using ObroRio.OssAccess.UI.Duotones.Atoms;
using ObroRio.OssAccess.UI.Duotones.Molecules;
using ObroRio.OssAccess.UI.Duotones.Molecules.Table;
using ObroRio.OssAccess.UI.Duotones.Organism;
using ObroRio.OssAccess.Presentation.Projects.ViewModels;


namespace ObroRio.OssAccess.Presentation.Projects.Views;

/// <summary>
/// The int constraint lets only numeric site segments match this route; the matched value is
/// assigned to SiteId.
/// </summary>
[Route("/site-doorgroup/{SiteId:int}")]
[Layout(typeof(SiteDetailView))]
public class SiteDoorGroupView : MvvmComponentBase<SiteDoorGroupViewModel>
{
    [Parameter]
    public int? SiteId { get; set; }
    /// <summary>
    /// Supplies the header, button and count labels; each lookup takes .Value so plain text is
    /// rendered.
    /// </summary>
    [Inject] IStringLocalizer<CommonStrings> localizer { get; set; } = null!;

    /// <summary>
    /// Sequence numbers are fixed literals, one per source position, so Blazor's diff can match
    /// frames between renders; reusing or reordering them would make the diff mismatch or rebuild
    /// elements.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "main-content");
        builder.OpenComponent<ElementsOverview>(2);
        builder.AddAttribute(3, "HeaderTemplate", (RenderFragment)(header =>
        {
            header.OpenComponent<ElementsOverviewHeader>(4);
            // Bind reads NumberOfDoorGroups from the view model; the same helper supplies the
            // table's rows, columns and validator below.
            header.AddComponentParameter(5, "Count", Bind(x => x.NumberOfDoorGroups));
            header.AddComponentParameter(6, "CountName", localizer["DoorGroups"].Value);
            header.AddAttribute(7, "ChildContent", (RenderFragment)(headerContent =>
            {
                headerContent.OpenComponent<ButtonCommand>(8);
                headerContent.AddComponentParameter(9, "Class", "icon-text secondary");
                // No Parameter is passed, unlike the row buttons, so CreateCommand runs without a
                // row.
                headerContent.AddComponentParameter(10, "Command", BindingContext.CreateCommand);
                headerContent.AddAttribute(11, "ChildContent", (RenderFragment)(button =>
                {
                    button.OpenComponent<Svg>(12);
                    button.AddComponentParameter(13, "Type", "icon");
                    button.AddComponentParameter(14, "Name", Icons.Plus);
                    button.CloseComponent();
                    button.AddMarkupContent(15, "\r\n                    ");
                    button.AddContent(16, localizer["CreateNewDoorGroup"].Value);
                }));
                headerContent.CloseComponent();
            }));
            header.CloseComponent();
        }));
        builder.AddAttribute(17, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<Table>(18);
            content.AddComponentParameter(19, "Rows", Bind(x => x.TableRows));
            content.AddComponentParameter(20, "Columns", Bind(x => x.TableColumns));
            content.AddComponentParameter(21, "Editable", true);
            content.AddComponentParameter(22, "Validator", Bind(x => x.Validator));
            // The template context is a (row index, cell key) pair; for example (2, "name") edits
            // TableRows[2].Data.Cells["name"].
            content.AddAttribute(23, "InputTemplate", (RenderFragment<(int, string)>)(context => cell =>
            {
                var index = context.Item1;
                var key = context.Item2;
                cell.OpenElement(24, "input");
                cell.AddAttribute(25, "type", "text");
                cell.AddAttribute(26, "placeHolder", BindingContext.GetPlaceholder(key));
                // The input is not two-way bound: value is set from the cell and onchange writes
                // back, so the cell only changes when the edit is committed, not on every
                // keystroke.
                cell.AddAttribute(27, "value", BindingContext.TableRows[index].Data.Cells[key].Value);
                cell.AddAttribute(28, "onchange", (Action<ChangeEventArgs>)(e =>
                {
                    // e.Value?.ToString() stores null only when the event carries no value at all.
                    BindingContext.TableRows[index].Data.Cells[key].Value = e.Value?.ToString();
                }));
                cell.CloseElement();
                cell.AddMarkupContent(29, "\r\n                    ");
                cell.OpenElement(30, "span");
                cell.AddAttribute(31, "class", "error-message");
                cell.OpenComponent<ValidationMessage<string>>(32);
                // The For expression names the exact cell Value that the input writes, so messages
                // the validator reports for that field appear under this input; it reads context
                // directly but resolves to the same index and key.
                cell.AddComponentParameter(33, "For", (Expression<Func<string>>)(() => BindingContext.TableRows[context.Item1].Data.Cells[context.Item2].Value));
                cell.CloseComponent();
                cell.CloseElement();
            }));
            // Multi-line variant of the input template, with the same write-back on change but no
            // validation message.
            content.AddAttribute(34, "TextAreaTemplate", (RenderFragment<(int, string)>)(context => cell =>
            {
                var index = context.Item1;
                var key = context.Item2;
                cell.OpenElement(35, "textarea");
                cell.AddAttribute(36, "placeholder", BindingContext.GetPlaceholder(key));
                cell.AddAttribute(37, "value", BindingContext.TableRows[index].Data.Cells[key].Value);
                cell.AddAttribute(38, "onchange", (Action<ChangeEventArgs>)(e =>
                {
                    BindingContext.TableRows[index].Data.Cells[key].Value = e.Value?.ToString();
                }));
                cell.CloseElement();
            }));
            content.AddAttribute(39, "ValueTemplate", (RenderFragment<(int, string)>)(context => cell =>
            {
                // The id column is shown as a Chip; every other key is rendered as plain text.
                if (context.Item2 == "id")
                {
                    cell.OpenComponent<Chip>(40);
                    // The null-conditional chain renders nothing when BindingContext or TableRows
                    // is null instead of throwing.
                    cell.AddComponentParameter(41, "Text", BindingContext?.TableRows?[context.Item1].Data.Cells[context.Item2]?.Value);
                    cell.CloseComponent();
                    return;
                }
                cell.AddContent(42, BindingContext?.TableRows?[context.Item1].Data.Cells[context.Item2]?.Value);
            }));
            // The row itself is passed as Parameter to EditCommand and DeleteCommand, so each
            // command knows which row to act on.
            content.AddAttribute(43, "RowActionTemplate", (RenderFragment<IRow>)(context => actions =>
            {
                actions.OpenComponent<ButtonCommand>(44);
                actions.AddComponentParameter(45, "Class", "icon ghost sm");
                actions.AddComponentParameter(46, "Command", BindingContext.EditCommand);
                actions.AddComponentParameter(47, "Parameter", context);
                actions.AddAttribute(48, "ChildContent", (RenderFragment)(button =>
                {
                    button.OpenComponent<Svg>(49);
                    button.AddComponentParameter(50, "Type", "icon");
                    button.AddComponentParameter(51, "Name", Icons.Edit);
                    button.CloseComponent();
                }));
                actions.CloseComponent();
                actions.AddMarkupContent(52, "\r\n                    ");
                actions.OpenComponent<ButtonCommand>(53);
                actions.AddComponentParameter(54, "Class", "icon ghost danger sm");
                actions.AddComponentParameter(55, "Command", BindingContext.DeleteCommand);
                actions.AddComponentParameter(56, "Parameter", context);
                actions.AddAttribute(57, "ChildContent", (RenderFragment)(button =>
                {
                    button.OpenComponent<Svg>(58);
                    button.AddComponentParameter(59, "Type", "icon");
                    button.AddComponentParameter(60, "Name", Icons.Delete);
                    button.CloseComponent();
                }));
                actions.CloseComponent();
            }));
            // In edit mode the context is a nullable pair of the row and a function returning the
            // FluentValidationValidator; it is handed unchanged to CancelCommand and SaveCommand,
            // so both receive the validator accessor along with the row.
            content.AddAttribute(61, "RowEditActionTemplate", (RenderFragment<(IRow, Func<FluentValidationValidator>)?>)(context => actions =>
            {
                actions.OpenComponent<ButtonCommand>(62);
                actions.AddComponentParameter(63, "Class", "ghost cancel");
                actions.AddComponentParameter(64, "Command", BindingContext.CancelCommand);
                actions.AddComponentParameter(65, "Parameter", context);
                actions.AddAttribute(66, "ChildContent", (RenderFragment)(button =>
                {
                    button.AddContent(67, localizer["Cancel"].Value);
                }));
                actions.CloseComponent();
                actions.AddMarkupContent(68, "\r\n                    ");
                actions.OpenComponent<ButtonCommand>(69);
                actions.AddComponentParameter(70, "Class", "submit");
                actions.AddComponentParameter(71, "Command", BindingContext.SaveCommand);
                actions.AddComponentParameter(72, "Parameter", context);
                actions.AddAttribute(73, "ChildContent", (RenderFragment)(button =>
                {
                    button.AddContent(74, localizer["Save"].Value);
                }));
                actions.CloseComponent();
            }));
            content.CloseComponent();
        }));
        // Closes ElementsOverview first and then the outer div, the reverse of the order they were
        // opened.
        builder.CloseComponent();
        builder.CloseElement();
    }
}
