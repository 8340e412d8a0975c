/*
 * Renders a text input as a wrapper div around an inner InputText, adding a class, placeholder,
 * length limit and an error slot. The outer component derives from InputText only to receive
 * Value, ValueChanged and ValueExpression from the parent's binding. It hands these to the inner
 * InputText and relays changes back through OnValueChanged.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace ObroRio.OssAccess.UI.Duotones.Atoms;
public class Input : InputText
{
    [Parameter]
    public string? Class { get; set; }

    [Parameter]
    public string? Type { get; set; }

    [Parameter]
    public string? PlaceHolder { get; set; }

    [Parameter]
    public bool Autocomplete { get; set; }

    [Parameter]
    public int? MaxLength { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public RenderFragment? ErrorMessageTemplate { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        // Example: Class "wide" with an ErrorMessageTemplate gives "input wide error"; with
        // neither, the class is "input" followed by two spaces.
        __builder.AddAttribute(1, "class", "input " + Class + " " + (ErrorMessageTemplate is not null ? "error" : ""));
        __builder.OpenComponent<InputText>(2);
        __builder.AddAttribute(3, "type", Type);
        __builder.AddAttribute(4, "placeholder", PlaceHolder);
        // These attributes follow Blazor's rules for bool and null values: false or null omits
        // autocomplete, maxlength and disabled, and true renders them.
        __builder.AddAttribute(5, "autocomplete", Autocomplete);
        __builder.AddAttribute(6, "maxlength", MaxLength);
        __builder.AddAttribute(7, "disabled", Disabled);
        __builder.AddAttribute(8, "Value", RuntimeHelpers.TypeCheck(Value));
        // This gives the inner InputText the same field identifier as the parent's bound
        // expression.
        __builder.AddAttribute(9, "ValueExpression", RuntimeHelpers.TypeCheck<Expression<Func<string?>>?>(ValueExpression));
        __builder.AddAttribute(10, "ValueChanged", RuntimeHelpers.TypeCheck(EventCallback.Factory.Create<string>(this, OnValueChanged)));
        __builder.CloseComponent();
        __builder.AddMarkupContent(11, "\r\n    ");
        __builder.AddContent(12, ErrorMessageTemplate);
        __builder.CloseElement();
    }

    /// <summary>
    /// Stores the new value on this component before raising ValueChanged, so the outer binding
    /// receives the same string the inner InputText produced.
    /// </summary>
    private void OnValueChanged(string value)
    {
        Value = value;
        ValueChanged.InvokeAsync(value);
    }
}
