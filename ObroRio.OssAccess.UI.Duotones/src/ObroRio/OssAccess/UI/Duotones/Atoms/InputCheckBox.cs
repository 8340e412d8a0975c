/*
 * Renders a checkbox inside a label with ChildContent as its caption. As Input does for text, it
 * relays Value, ValueChanged and ValueExpression from the parent's binding to an inner
 * InputCheckbox.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Forms;

namespace ObroRio.OssAccess.UI.Duotones.Atoms;

public class InputCheckBox : InputCheckbox
{
    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public bool Checked { get; set; }

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Because the input sits inside the label, clicking the caption also toggles the checkbox.
        __builder.OpenElement(0, "label");
        __builder.AddAttribute(1, "class", "checkbox");
        __builder.OpenComponent<InputCheckbox>(2);
        __builder.AddAttribute(3, "disabled", Disabled);
        __builder.AddAttribute(4, "Value", RuntimeHelpers.TypeCheck(Value));
        __builder.AddAttribute(5, "ValueExpression", RuntimeHelpers.TypeCheck<Expression<Func<bool>>?>(ValueExpression));
        __builder.AddAttribute(6, "ValueChanged", RuntimeHelpers.TypeCheck(EventCallback.Factory.Create<bool>(this, OnValueChanged)));
        __builder.CloseComponent();
        __builder.AddMarkupContent(7, "\r\n    ");
        __builder.AddContent(8, ChildContent);
        __builder.CloseElement();
    }

    /// <summary>
    /// Updates this component's Value, then notifies the parent binding of the new checked state.
    /// </summary>
    private void OnValueChanged(bool value)
    {
        Value = value;
        ValueChanged.InvokeAsync(value);
    }
}
