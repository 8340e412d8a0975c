/*
 * Wraps a dialog layout in an ErrorBoundary. The layout has a backdrop, a box with an optional
 * close button, an optional image, an optional title, the content region or template, and an
 * optional action row. A backdrop click closes the cascading modal instance with Ok(true) only
 * when CloseOnBackdrop is set, while the close button cancels it. If the child content throws, the
 * boundary shows an ErrorComponent that receives the exception and a captured reference to the
 * boundary itself. Closing that error view cancels the modal.
 */
using Blazored.Modal;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using ObroRio.OssAccess.UI.Components;
using System;
using System.Threading.Tasks;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.Modales
{
    public class Modal : ComponentBase
    {
        // https://docs.microsoft.com/en-us/aspnet/core/blazor/handle-errors?view=aspnetcore-5.0#error-boundaries
        [CascadingParameter] BlazoredModalInstance BlazoredModal { get; set; } = default!;
        
        [Parameter] public string? Class { get; set; }

        [Parameter] public bool CloseButton { get; set; }
        [Parameter] public bool CloseOnBackdrop { get; set; }


        [Parameter] public string? Title { get; set; }

        [Parameter] public string? ContentRegion { get; set; }

        [Parameter] public bool AnimateImage { get; set; }

        [Parameter] public RenderFragment? ImageTemplate { get; set; }
        [Parameter] public RenderFragment? ContentTemplate { get; set; }
        [Parameter] public RenderFragment? ActionTemplate { get; set; }

        /// <summary>
        /// Assigned through the reference capture when the boundary renders, then passed on to
        /// ErrorComponent.
        /// </summary>
        private ErrorBoundary errorBoundary = default!;

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<ErrorBoundary>(0);
            __builder.AddAttribute(1, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenElement(2, "div");
                // Class is appended after a space to the fixed modal classes. A null Class leaves
                // only a trailing space.
                __builder2.AddAttribute(3, "class", "modal open " + Class);
                __builder2.AddAttribute(4, "role", "dialog");
                __builder2.OpenElement(5, "div");
                __builder2.AddAttribute(6, "style", "z-index: 10000;");
                __builder2.AddAttribute(7, "class", "modal-backdrop");
                // A backdrop click closes with Ok(true) rather than cancelling, and it does so
                // only when CloseOnBackdrop is true. Otherwise the click is ignored.
                __builder2.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async (MouseEventArgs e) =>
                {
                    if (CloseOnBackdrop)
                    {
                        await Close();
                    }
                }));
                __builder2.OpenElement(9, "div");
                __builder2.AddAttribute(10, "class", "modal-box");
                // The box sits inside the backdrop, so stopping click propagation here keeps
                // clicks within the dialog from reaching the backdrop handler and closing it.
                __builder2.AddEventStopPropagationAttribute(11, "onclick", true);
                if (CloseButton)
                {
                    __builder2.OpenElement(12, "button");
                    __builder2.AddAttribute(13, "class", "modal-close");
                    // The × button cancels rather than closing with a result.
                    __builder2.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                    __builder2.AddContent(15, "×");
                    __builder2.CloseElement();
                }
                __builder2.OpenElement(16, "div");
                __builder2.AddAttribute(17, "class", "modal-content");
                __builder2.AddAttribute(18, "role", "document");
                if (ImageTemplate != null)
                {
                    __builder2.OpenElement(19, "div");
                    // AnimateImage adds the blink class. When it is false, the class string ends
                    // with a space.
                    __builder2.AddAttribute(20, "class", "modal-image " + (AnimateImage ? "blink" : ""));
                    __builder2.AddContent(21, ImageTemplate);
                    __builder2.CloseElement();
                }
                if (Title != null)
                {
                    __builder2.OpenElement(22, "h2");
                    __builder2.AddContent(23, Title);
                    __builder2.CloseElement();
                }
                // ContentRegion takes precedence, and when it is set ContentTemplate is not
                // rendered.
                if (ContentRegion != null)
                {
                    __builder2.OpenComponent<RegionComponent>(24);
                    __builder2.AddAttribute(25, "Region", (object?)ContentRegion);
                    __builder2.CloseComponent();
                }
                else
                {
                    __builder2.AddContent(26, ContentTemplate);
                }
                if (ActionTemplate != null)
                {
                    __builder2.OpenElement(27, "div");
                    __builder2.AddAttribute(28, "class", "modal-actions");
                    __builder2.AddContent(29, ActionTemplate);
                    __builder2.CloseElement();
                }
                // These four calls close, in order, the content, the box, the backdrop and the
                // outer dialog element.
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
            }));
            // The error view gets a fixed title string and is told not to navigate to the
            // dashboard. Its ModalClosed callback cancels the modal.
            __builder.AddAttribute(30, "ErrorContent", (RenderFragment<Exception>)(context => __builder2 =>
            {
                __builder2.OpenComponent<ErrorComponent>(31);
                __builder2.AddAttribute(32, "Exception", (object?)context);
                __builder2.AddAttribute(33, "ErrorBoundary", (object?)errorBoundary);
                __builder2.AddAttribute(34, "Title", (object?)"ModalErrorTitle");
                __builder2.AddAttribute(35, "ModalClosed", (object?)EventCallback.Factory.Create(this, Cancel));
                __builder2.AddAttribute(36, "NavigateToDashboard", (object?)false);
                __builder2.CloseComponent();
            }));
            __builder.AddComponentReferenceCapture(37, __value => errorBoundary = (ErrorBoundary)__value);
            __builder.CloseComponent();
        }

        /// <summary>
        /// Close and Cancel do nothing without a cascading modal instance. Close reports Ok(true),
        /// while Cancel reports a cancelled result.
        /// </summary>
        async Task Close()
        {
            if (BlazoredModal is not null)
            {
                await BlazoredModal.CloseAsync(Blazored.Modal.Services.ModalResult.Ok(true));
            }
        }
        async Task Cancel()
        {
            if (BlazoredModal is not null)
            {
                await BlazoredModal.CancelAsync();
            }
        }

	}
}
