/*
 * Page for adding a site to a project, routed by an integer project id and placed inside
 * ProjectDetailView as its layout. It cascades its own view model and renders SiteFormView beneath
 * it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Presentation.Projects.ViewModels;

namespace ObroRio.OssAccess.Presentation.Projects.Views
{
    [Route("/site-add/{ProjectId:int}")]
    [Layout(typeof(ProjectDetailView))]
    public class SiteAddView : MvvmComponentBase<SiteAddViewModel>
    {
        [Parameter]
        public int? ProjectId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<SiteAddViewModel>>(0);
            // The cascaded value is BindingContext itself, the view model instance; SiteFormView
            // receives no explicit parameters and can pick it up from the cascade.
            builder.AddComponentParameter(1, "Value", BindingContext);
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(formBuilder =>
            {
                formBuilder.OpenComponent<SiteFormView>(3);
                formBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
