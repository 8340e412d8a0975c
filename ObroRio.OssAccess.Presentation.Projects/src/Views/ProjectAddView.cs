/*
 * Renders the project-add page in the Duotones layout by cascading its view model to
 * ProjectFormView. It also hands the view model a RefreshView callback that re-renders this view.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ObroRio.OssAccess.Presentation.Projects.ViewModels;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.UI.Duotones.Layouts;

namespace ObroRio.OssAccess.Presentation.Projects.Views;

[Layout(typeof(DuotonesLayout))]
[Route("/project-add/")]
public class ProjectAddView : MvvmViewBase<ProjectAddViewModel>
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // CascadingValue makes the view model available to ProjectFormView and any descendant
        // declaring a cascading parameter of this type.
        builder.OpenComponent<CascadingValue<ProjectAddViewModel>>(0);
        builder.AddComponentParameter(1, "Value", BindingContext);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<ProjectFormView>(3);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override void OnParametersSet()
    {
        // Reassigned each time parameters are set, so the callback points at the current view
        // instance.
        BindingContext.RefreshView = Refresh;

        base.OnParametersSet();
    }

    private void Refresh()
    {
        // InvokeAsync runs StateHasChanged on the renderer's dispatcher, so the view model can
        // trigger it from any thread.
        InvokeAsync(StateHasChanged);
    }
}
