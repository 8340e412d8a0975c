/*
 * Renders the events page inside the ComponentDetailView layout. It shows a counters panel fed
 * from the view model's Counters, then an overview block whose header shows the number of event
 * groups and whose body is a read-only table. Rows and columns come from the view model, and each
 * table cell is filled by a template that looks up its text in TableRows by row and column index.
 */
using System.Collections.Immutable;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Projects.ViewModels;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.UI.Duotones.Molecules;
using ObroRio.OssAccess.UI.Duotones.Molecules.Table;
using ObroRio.OssAccess.UI.Duotones.Organism;

namespace ObroRio.OssAccess.Presentation.Projects.Views;

[Layout(typeof(ComponentDetailView))]
[Route("/events/")]
public class ComponentEventsView : MvvmViewBase<ComponentEventsViewModel>
{
    [Inject] private IStringLocalizer<CommonStrings> localizer { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Counters<ICounterItem>>(0);
        builder.AddComponentParameter(1, "Title", localizer["Counters"].Value);
        builder.AddComponentParameter(2, "DataSource", Bind(vm => vm.Counters));
        builder.CloseComponent();
        // Literal whitespace separates the counters panel from the overview block in the output
        // markup.
        builder.AddMarkupContent(3, "\r\n\r\n");

        builder.OpenComponent<ElementsOverview>(4);
        builder.AddAttribute(5, "HeaderTemplate", (RenderFragment)(header =>
        {
            header.OpenComponent<ElementsOverviewHeader>(6);
            header.AddComponentParameter(7, "Count", Bind(vm => vm.NumberOfEventsGroups));
            header.AddComponentParameter(8, "CountName", localizer["Events"].Value);
            header.CloseComponent();
        }));
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<Table>(10);
            content.AddComponentParameter(11, "Rows", Bind(vm => vm.TableRows));
            content.AddComponentParameter(12, "Columns", Bind(vm => vm.TableColumns));
            content.AddComponentParameter(13, "Editable", false);
            // Table calls this template with a tuple whose first item is the row index and whose
            // second is the column index.
            content.AddAttribute(14, "ValueTemplate", (RenderFragment<(int, string)>)(cell => value =>
            {
                // With a null BindingContext or TableRows nothing is written. For (2, 0) it shows
                // the first cell of the third row.
                value.AddContent(15, BindingContext?.TableRows?[cell.Item1].Cells[cell.Item2]);
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
