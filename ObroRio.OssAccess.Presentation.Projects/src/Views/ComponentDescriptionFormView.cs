/*
 * Renders the remark form of a component inside the component detail. The view model is handed
 * down as a cascading value. A FormView for ComponentDescriptionFormProperty receives a template
 * that lays out a text area bound to BindingContext.Data.Description, its validation message, and
 * then, in a right-aligned row, the action fragment that FormView passes in. Typing writes
 * straight into the view model's data, so the form and the view model always share one
 * Description.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Common.Views;
using ObroRio.OssAccess.Presentation.Projects.ViewModels;

namespace ObroRio.OssAccess.Presentation.Projects.Views;

/// <summary>
/// The remark of a component, edited in place in the component detail's description list.
/// </summary>
public class ComponentDescriptionFormView : MvvmComponentBase<ComponentDescriptionFormViewModel>
{
    [Parameter]
    public int? ProjectId { get; set; }

    [Parameter]
    public int? ComponentId { get; set; }

    [Inject]
    private IStringLocalizer<CommonStrings> localizer { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed per call site so that Blazor's diff can match frames between
        // renders. A new frame needs its own literal number that keeps source order.
        builder.OpenComponent<CascadingValue<ComponentDescriptionFormViewModel>>(0);
        builder.AddComponentParameter(1, "Value", BindingContext);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(form =>
        {
            form.OpenComponent<FormView<ComponentDescriptionFormProperty>>(3);
            // FormView calls this template with its own action fragment. The content decides where
            // that fragment goes, here after the field.
            form.AddAttribute(4, "ChildContent", (RenderFragment<RenderFragment>)(action => content =>
            {
                content.OpenElement(5, "div");
                content.AddAttribute(6, "class", "col-12of12");
                content.OpenComponent<InputTextArea>(7);
                content.AddComponentParameter(8, "placeholder", (string)localizer["CaptureRemark"]);
                // Value, ValueChanged and ValueExpression together do what bind-Value does in
                // Razor. ValueExpression tells the edit context which field changed, so validation
                // state attaches to Description.
                content.AddComponentParameter(9, "Value", BindingContext.Data.Description);
                content.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<string>(this, value => BindingContext.Data.Description = value));
                content.AddComponentParameter(11, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => BindingContext.Data.Description));
                content.CloseComponent();
                content.OpenElement(12, "span");
                content.AddAttribute(13, "class", "error-message");
                content.OpenComponent<ValidationMessage<string>>(14);
                // For has to name the same member as ValueExpression, or no message for
                // Description shows here.
                content.AddComponentParameter(15, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => BindingContext.Data.Description));
                content.CloseComponent();
                content.CloseElement();
                content.CloseElement();
                content.OpenElement(16, "div");
                content.AddAttribute(17, "class", "col-12of12 text-right");
                // The action fragment renders last, below the text area and its message.
                content.AddContent(18, action);
                content.CloseElement();
            }));
            form.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
