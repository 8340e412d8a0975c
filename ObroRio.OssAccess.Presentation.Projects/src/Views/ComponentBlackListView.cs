/*
 * Renders the blacklist page as an overview panel whose header shows the localized "Blacklist"
 * label with the view model's item count, and whose body is a read-only table. Rows, columns and
 * the count come from the view model through Bind, and each cell's text is looked up from the same
 * rows by index. The page is shown inside ComponentDetailView, which is declared as its layout.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Projects.ViewModels;
using ObroRio.OssAccess.UI.Duotones.Molecules;
using ObroRio.OssAccess.UI.Duotones.Molecules.Table;
using ObroRio.OssAccess.UI.Duotones.Organism;

namespace ObroRio.OssAccess.Presentation.Projects.Views
{
    [Layout(typeof(ComponentDetailView))]
    [Route("/black-list/")]
    public class ComponentBlackListView : MvvmViewBase<ComponentBlackListViewModel>
    {
        [Inject]
        private IStringLocalizer<CommonStrings> localizer { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The literal sequence numbers let Blazor match frames between renders, so they must
            // stay fixed and unique within this method when editing.
            builder.OpenComponent<ElementsOverview>(0);

            builder.AddAttribute(1, "HeaderTemplate", (RenderFragment)(header =>
            {
                header.OpenComponent<ElementsOverviewHeader>(2);
                header.AddComponentParameter(3, "Count", Bind(vm => vm.NumberOfBlackListItems));
                header.AddComponentParameter(4, "CountName", localizer["Blacklist"].Value);
                header.CloseComponent();
            }));

            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<Table>(6);
                content.AddComponentParameter(7, "Rows", Bind(vm => vm.TableRows));
                content.AddComponentParameter(8, "Columns", Bind(vm => vm.TableColumns));
                content.AddComponentParameter(9, "Editable", false);
                // The table calls this template with a (row index, column index) pair, and the
                // cell text is read from TableRows at those positions.
                content.AddAttribute(10, "ValueTemplate", (RenderFragment<(int, string)>)(context => cell =>
                {
                    // If BindingContext or TableRows is null, the null-conditionals yield null and
                    // the cell renders empty.
                    cell.AddContent(11, BindingContext?.TableRows?[context.Item1].Cells[context.Item2]);
                }));
                content.CloseComponent();
            }));

            builder.CloseComponent();
        }
    }
}
