/*
 * Routes a project and site to the site edit page inside the SiteDetailView layout and shares its
 * SiteEditViewModel with the nested SiteFormView as a cascading value. The form reads this value
 * as an IFormViewModel<SiteFormProperties>, so it receives it only when SiteEditViewModel is
 * assignable to that type.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Presentation.Projects.ViewModels;

namespace ObroRio.OssAccess.Presentation.Projects.Views;

[Route("/site-edit/{ProjectId:int}/{SiteId:int}")]
[Layout(typeof(SiteDetailView))]
public class SiteEditView : MvvmViewBase<SiteEditViewModel>
{
    [Parameter]
    public int? ProjectId { get; set; }
    [Parameter]
    public int? SiteId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<SiteEditViewModel>>(0);
        builder.AddComponentParameter(1, "Value", BindingContext);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<SiteFormView>(3);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
