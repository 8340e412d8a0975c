/*
 * Opens generic form components for ProjectFormView whose TValue the C# compiler infers from the
 * arguments: validation messages and one numeric input. Each numbered entry point serves one call
 * site of the form. The validation ones forward to the shared private builder; CreateInputNumber_4
 * builds its component itself. Every sequence number comes from the caller, so the frames keep the
 * numbers of the form's own call site.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace __Blazor.ObroRio.OssAccess.Presentation.Projects.Views.ProjectFormView;

/// <summary>
/// The generic components of ProjectFormView whose type argument comes from their arguments: the
/// Razor compiler writes this helper beside a compiled .razor file, and the form's code calls it.
/// </summary>
internal static class TypeInference
{
    /// <summary>
    /// TValue comes from the For expression, so an Expression&lt;Func&lt;int&gt;&gt; yields
    /// ValidationMessage&lt;int&gt;. Here seq numbers the component and forSeq its one parameter.
    /// </summary>
    private static void CreateValidationMessage<TValue>(RenderTreeBuilder builder, int seq, int forSeq, Expression<Func<TValue>> @for)
    {
        builder.OpenComponent<ValidationMessage<TValue>>(seq);
        builder.AddComponentParameter(forSeq, "For", @for);
        builder.CloseComponent();
    }

    /// <summary>
    /// The suffixes pair with the form's generic components in order. Number 4 is taken by
    /// CreateInputNumber_4, so no validation message uses it.
    /// </summary>
    public static void CreateValidationMessage_0<TValue>(RenderTreeBuilder builder, int seq, int forSeq, Expression<Func<TValue>> @for) => CreateValidationMessage(builder, seq, forSeq, @for);

    public static void CreateValidationMessage_1<TValue>(RenderTreeBuilder builder, int seq, int forSeq, Expression<Func<TValue>> @for) => CreateValidationMessage(builder, seq, forSeq, @for);

    public static void CreateValidationMessage_2<TValue>(RenderTreeBuilder builder, int seq, int forSeq, Expression<Func<TValue>> @for) => CreateValidationMessage(builder, seq, forSeq, @for);

    public static void CreateValidationMessage_3<TValue>(RenderTreeBuilder builder, int seq, int forSeq, Expression<Func<TValue>> @for) => CreateValidationMessage(builder, seq, forSeq, @for);

    public static void CreateValidationMessage_5<TValue>(RenderTreeBuilder builder, int seq, int forSeq, Expression<Func<TValue>> @for) => CreateValidationMessage(builder, seq, forSeq, @for);

    public static void CreateValidationMessage_6<TValue>(RenderTreeBuilder builder, int seq, int forSeq, Expression<Func<TValue>> @for) => CreateValidationMessage(builder, seq, forSeq, @for);

    public static void CreateValidationMessage_7<TValue>(RenderTreeBuilder builder, int seq, int forSeq, Expression<Func<TValue>> @for) => CreateValidationMessage(builder, seq, forSeq, @for);

    /// <summary>
    /// The value, the callback and the expression must share one TValue. InputNumber supports only
    /// numeric types and their nullable forms and throws for others.
    /// </summary>
    public static void CreateInputNumber_4<TValue>(RenderTreeBuilder builder, int seq, int idSeq, object id, int valueSeq, TValue value,
        int valueChangedSeq, Microsoft.AspNetCore.Components.EventCallback<TValue> valueChanged, int valueExpressionSeq, Expression<Func<TValue>> valueExpression)
    {
        builder.OpenComponent<InputNumber<TValue>>(seq);
        // id is no InputNumber parameter. It lands among the component's additional attributes and
        // is rendered onto the input element.
        builder.AddComponentParameter(idSeq, "id", id);
        builder.AddComponentParameter(valueSeq, "Value", value);
        builder.AddComponentParameter(valueChangedSeq, "ValueChanged", valueChanged);
        builder.AddComponentParameter(valueExpressionSeq, "ValueExpression", valueExpression);
        builder.CloseComponent();
    }
}
