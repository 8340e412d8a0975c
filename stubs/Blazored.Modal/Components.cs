// Stand-in for Blazored.Modal, which no registry here serves: only the members the project calls.
using System;
using System.Threading.Tasks;
using Blazored.Modal.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Blazored.Modal
{
    /// <summary>
    /// Renders its child content (the application) followed by every open modal of the injected
    /// <see cref="IModalService"/>, and re-renders when one opens or closes.
    /// </summary>
    public class CascadingBlazoredModal : ComponentBase, IDisposable
    {
        [Inject] private IModalService ModalService { get; set; } = default!;

        /// <summary>
        /// This stub takes only ChildContent; Blazored.Modal's CascadingBlazoredModal also takes
        /// defaults for all modals, such as Position, Size and HideCloseButton.
        /// </summary>
        [Parameter] public RenderFragment? ChildContent { get; set; }

        private ModalService Service => ModalService as ModalService
            ?? throw new InvalidOperationException("CascadingBlazoredModal needs the IModalService registered by AddBlazoredModal().");

        protected override void OnInitialized() => Service.Changed += OnModalsChanged;

        private void OnModalsChanged() => _ = InvokeAsync(StateHasChanged);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddContent(0, ChildContent);
            foreach (var reference in Service.Modals)
            {
                builder.OpenComponent<BlazoredModalInstance>(1);
                builder.SetKey(reference);
                builder.AddComponentParameter(2, nameof(BlazoredModalInstance.Reference), reference);
                builder.CloseComponent();
            }
        }

        public void Dispose()
        {
            if (ModalService is ModalService service) service.Changed -= OnModalsChanged;
        }
    }

    /// <summary>
    /// One open modal. It cascades itself to the shown component, which closes the modal through
    /// <see cref="CloseAsync"/> or <see cref="CancelAsync"/>.
    /// </summary>
    public class BlazoredModalInstance : ComponentBase
    {
        [Parameter] public ModalReference Reference { get; set; } = default!;

        public Task CloseAsync(ModalResult modalResult)
        {
            Reference.Close(modalResult);
            return Task.CompletedTask;
        }

        public Task CancelAsync() => CloseAsync(ModalResult.Cancel());

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<BlazoredModalInstance>>(0);
            builder.AddComponentParameter(1, "Value", this);
            builder.AddComponentParameter(2, "IsFixed", true);
            builder.AddComponentParameter(3, "ChildContent", Reference.Options.UseCustomLayout ? (RenderFragment)RenderContent : RenderFrame);
            builder.CloseComponent();
        }

        private void RenderContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent(0, Reference.ComponentType);
            foreach (var parameter in Reference.Parameters)
            {
                builder.AddComponentParameter(1, parameter.Key, parameter.Value);
            }
            builder.CloseComponent();
        }

        /// <summary>The plain frame used without UseCustomLayout: title, close button, content.</summary>
        private void RenderFrame(RenderTreeBuilder builder)
        {
            // This stub draws no overlay behind the frame, so a click outside it never cancels;
            // Blazored.Modal adds a background that cancels on click unless
            // DisableBackgroundCancel is set.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "blazored-modal");
            builder.AddAttribute(2, "role", "dialog");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "blazored-modal-header");
            builder.OpenElement(5, "h3");
            builder.AddContent(6, Reference.Title);
            builder.CloseElement();
            if (!Reference.Options.HideCloseButton)
            {
                builder.OpenElement(7, "button");
                builder.AddAttribute(8, "type", "button");
                builder.AddAttribute(9, "aria-label", "close");
                builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelAsync));
                builder.AddContent(11, "×");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "blazored-modal-content");
            builder.OpenRegion(14);
            RenderContent(builder);
            builder.CloseRegion();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
