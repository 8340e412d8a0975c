using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Presentation.Projects.ViewModels;

namespace ObroRio.OssAccess.Presentation.Projects.Views;

/// <summary>
/// Edit form of a project, beside the project detail; the form is the one the project add page
/// shows, on this view model.
/// </summary>
[Route("/project-edit/{ProjectId:int}")]
[Layout(typeof(ProjectDetailView))]
public class ProjectEditView : MvvmViewBase<ProjectEditViewModel>
{
    [Parameter]
    public int? ProjectId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<ProjectEditViewModel>>(0);
        builder.AddComponentParameter(1, "Value", BindingContext);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<ProjectFormView>(3);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
