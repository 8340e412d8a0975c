/*
 * Renders the detail panel for one component as a StatusDetail organism whose title, version and
 * status items are bound from ComponentDetailViewModel. Its three template slots are filled by the
 * private builder methods: an optional update notice, a description list with service functions,
 * and an optional project button. Each of these is built only when StatusDetail renders its slot.
 * Before each parameter pass, the view gives the view model a CloseModal delegate that closes the
 * cascading Blazored modal with an Ok result, so the view has to be hosted inside a Blazored modal
 * for that delegate to work.
 */
using Blazored.Modal;
using Blazored.Modal.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ObroRio.OssAccess.Components.Presentation.ViewModels;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.UI.Duotones;
using ObroRio.OssAccess.UI.Duotones.Atoms;
using ObroRio.OssAccess.UI.Duotones.Atoms.DescriptionLists;
using ObroRio.OssAccess.UI.Duotones.Molecules;
using ObroRio.OssAccess.UI.Duotones.Organism;
using MiniStatus = ObroRio.OssAccess.UI.Duotones.Atoms.MiniStatus;

namespace ObroRio.OssAccess.Components.Presentation.Views
{
    /// <summary>
    /// Builds its markup in code through BuildRenderTree instead of a Razor template, and reads
    /// view model state through Bind and BindingContext.
    /// </summary>
    public class ComponentDetailView : MvvmViewBase<ComponentDetailViewModel>
    {
        /// <summary>
        /// Supplied by Blazored.Modal when this view is shown as modal content; outside a modal it
        /// stays null, and invoking CloseModal would then fail.
        /// </summary>
        [CascadingParameter] private BlazoredModalInstance BlazoredModal { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<StatusDetail<StatusDetailItem>>(0);
            builder.AddComponentParameter(1, "Title", Bind(a => a.Title));
            builder.AddComponentParameter(2, "VersionInfo", Bind(a => a.Version));
            builder.AddComponentParameter(3, "StatusItems", Bind(a => a.StatusItemList));
            builder.AddComponentParameter(4, "ImageName", Icons.ComponentConnect);
            // Templates are passed as RenderFragment delegates, so each builder method runs only
            // when StatusDetail renders that slot and reads the view model state of that moment.
            builder.AddAttribute(5, "UpdateInfoTemplate", (RenderFragment)BuildUpdateInfoTemplate);
            builder.AddAttribute(13, "InfoTemplate", (RenderFragment)BuildInfoTemplate);
            builder.AddAttribute(23, "ActionTemplate", (RenderFragment)BuildActionTemplate);
            builder.CloseComponent();
        }

        protected override void OnParametersSet()
        {
            // Reassigned on every parameter set so the delegate targets the modal instance
            // currently cascaded, and the view model can close the dialog through a plain
            // delegate.
            BindingContext.CloseModal = async () =>
                await BlazoredModal.CloseAsync(ModalResult.Ok());
            // The delegate is assigned before calling the base, so it is already in place for
            // anything the base does with the binding context.
            base.OnParametersSet();
        }

        private void BuildUpdateInfoTemplate(RenderTreeBuilder builder)
        {
            // Leaves the update slot empty when the view model hides the update info.
            if (!BindingContext.UpdateInfoModel.Visible)
            {
                return;
            }

            builder.OpenComponent<UpdateNotice>(6);
            builder.AddComponentParameter(7, "Message", BindingContext.UpdateInfoModel.Text);
            // Creating the EventCallback with this view as receiver makes Blazor re-render the
            // view after UpdateAction completes.
            builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create(this, BindingContext.UpdateAction));
            builder.AddAttribute(9, "MiniStatus", (RenderFragment)BuildMiniStatus);
            builder.CloseComponent();
        }

        private void BuildMiniStatus(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MiniStatus>(10);
            builder.AddComponentParameter(11, "Icon", Icons.MiniInfo);
            builder.AddComponentParameter(12, "Type", "info");
            builder.CloseComponent();
        }

        private void BuildInfoTemplate(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DescriptionList>(14);
            builder.AddComponentParameter(15, "DataSource", Bind(a => a.InfoItemList));
            builder.AddComponentParameter(16, "Inverted", false);
            builder.CloseComponent();
            builder.OpenElement(18, "footer");
            builder.AddAttribute(19, "class", "sidebar-footer");
            builder.AddAttribute(20, "b-mfm776btgb");
            builder.OpenComponent<ServiceFunctions>(21);
            // The cast gives the ServiceFunctions component its data through the IServiceFunctions
            // interface.
            builder.AddComponentParameter(22, "DataContext", (IServiceFunctions)BindingContext.ServiceFunctionData);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildActionTemplate(RenderTreeBuilder builder)
        {
            // When ShowCommand is false the action slot is left empty and no button is rendered.
            if (!Bind(a => a.ShowCommand))
            {
                return;
            }

            builder.OpenComponent<Button>(24);
            builder.AddComponentParameter(25, "Class", "secondary");
            // Clicking runs the view model's NavigateToProject, and the view re-renders afterwards
            // because it is the callback receiver.
            builder.AddComponentParameter(26, "OnClick", EventCallback.Factory.Create(this, BindingContext.NavigateToProject));
            builder.AddAttribute(27, "ChildContent", (RenderFragment)BuildCommandText);
            builder.CloseComponent();
        }

        private void BuildCommandText(RenderTreeBuilder builder)
        {
            // The button label is plain text content taken from CommandText.
            builder.AddContent(28, Bind(a => a.CommandText));
        }
    }
}
