/*
 * A Blazor input component for a value of any type TValue that renders a plain input element. Text
 * typed by the user is written to InputBase's CurrentValueAsString on the change event. InputBase
 * then calls TryParseValueFromString to convert it with the invariant culture. FormatValueAsString
 * turns the current value back into text for display.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace ObroRio.OssAccess.Presentation.Projects.Components;

public class DiffTableInput<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.All)] TValue> : InputBase<TValue>
{
    /// <summary>
    /// The doubled braces leave a literal {0} placeholder, which TryParseValueFromString fills with
    /// the field's display name. The type name is inserted once, when the default is built.
    /// </summary>
    [Parameter] public string ParsingErrorMessage { get; set; } = $"The {{0}} field must be of type {typeof(TValue)}.";

    /// <summary>
    /// Set by the element reference capture in BuildRenderTree, so it stays null until the
    /// component has rendered once.
    /// </summary>
    public ElementReference? Element { get; [param: DisallowNull] protected set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "input");
        builder.AddAttribute(1, "step", "any");
        builder.AddMultipleAttributes(2, AdditionalAttributes);
        builder.AddAttribute(3, "class", CssClass);
        builder.AddAttribute(4, "value", BindConverter.FormatValue(CurrentValueAsString));
        // Bound to onchange rather than oninput, so the value is committed when the browser raises
        // change, not on every keystroke.
        builder.AddAttribute(5, "onchange", EventCallback.Factory.CreateBinder(
                this,
                value =>
                {
                    CurrentValueAsString = value;
                },
                CurrentValueAsString));
        builder.AddElementReferenceCapture(6, inputReference => Element = inputReference);
        builder.CloseElement();
    }

    protected override bool TryParseValueFromString(string? value, [MaybeNullWhen(false)] out TValue result, [NotNullWhen(false)] out string? validationErrorMessage)
    {
        if (BindConverter.TryConvertTo<TValue>(value, CultureInfo.InvariantCulture, out result))
        {
            validationErrorMessage = null;

            // Reports success only when the converted value is not null.
            return result != null;
        }

        result = default(TValue);
        // For example, with TValue int and display name Length, the message reads "The Length
        // field must be of type System.Int32."
        validationErrorMessage = string.Format(CultureInfo.InvariantCulture, ParsingErrorMessage, DisplayName ?? FieldIdentifier.FieldName);
        return false;
    }

    protected override string FormatValueAsString(TValue value)
    {
        // A null value yields null rather than an empty string.
        return value?.ToString()!;
    }
}
