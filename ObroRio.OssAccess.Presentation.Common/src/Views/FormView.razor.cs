/*
 * Renders a validated edit form from a cascaded form view model, or nothing when none is cascaded.
 * BuildRenderTree hands the model's Data to EditForm and wires its valid, invalid and reset
 * handlers. It then lays out a fieldset, a title and a grid inside the form. The caller's
 * ChildContent receives a fragment holding the cancel and submit buttons, so the caller chooses
 * where they appear among its fields. Disabled, FormTitle and SubmitText are read from the view
 * model on each render.
 */
namespace ObroRio.OssAccess.Presentation.Common.Views;

public class
  FormView<TDataModel> : MvvmComponentBase where TDataModel : class, new()
{
  [CascadingParameter]
  public IFormViewModel<TDataModel>? BindingContext { get; set; }

  [Parameter]
  public bool IsSettings { get; set; }

  [Inject]
  private IStringLocalizer<CommonStrings> localizer { get; set; } = default!;

  [Parameter]
  public RenderFragment<RenderFragment>? ChildContent { get; set; }

  /// <summary>
  /// Cancel is a reset button, so clicking it raises the form's reset event, which is wired to
  /// OnReset below.
  /// </summary>
  private RenderFragment actionFragment =>
    actionBuilder =>
    {
      actionBuilder.OpenElement(20, "button");
      actionBuilder.AddAttribute(21, "type", "reset");
      actionBuilder.AddAttribute(22, "class", "secondary");
      actionBuilder.AddContent(23, this.localizer["Cancel"].Value);
      actionBuilder.CloseElement();
      actionBuilder.AddMarkupContent(24, "\r\n        ");
      actionBuilder.OpenElement(25, "button");
      actionBuilder.AddAttribute(26, "type", "submit");
      actionBuilder.AddContent(27, this.BindingContext?.SubmitText);
      actionBuilder.CloseElement();
    };

  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    if (this.BindingContext == null) { return; }

    builder.OpenComponent<EditForm>(0);
    builder.AddComponentParameter(1, "Model", this.BindingContext.Data);
    builder.AddComponentParameter(2, "OnValidSubmit",
      EventCallback.Factory.Create<EditContext>(this, new Action(this.BindingContext.OnValidSubmit)));
    builder.AddComponentParameter(3, "OnInvalidSubmit",
      EventCallback.Factory.Create<EditContext>(this, new Action(this.BindingContext.OnInvalidSubmit)));
    // onreset is not an EditForm parameter, so it is passed on as an attribute of the rendered
    // form element.
    builder.AddComponentParameter(4, "onreset",
      EventCallback.Factory.Create<EventArgs>(this, new Action(this.BindingContext.OnReset)));
    builder.AddAttribute(5, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
    {
      formBuilder.OpenComponent<FluentValidationValidator>(6);
      formBuilder.CloseComponent();
      formBuilder.AddMarkupContent(7, "\r\n    ");
      formBuilder.OpenElement(8, "fieldset");
      formBuilder.AddAttribute(9, "class", "form-disable");
      // When the value is false, Blazor leaves the disabled attribute out, so the fieldset and all
      // its fields stay enabled.
      formBuilder.AddAttribute(10, "disabled", this.BindingContext!.Disabled);
      formBuilder.OpenElement(11, "div");
      formBuilder.AddAttribute(12, "class", this.IsSettings ? "settings-general" : "container");
      formBuilder.OpenElement(13, "h2");
      formBuilder.AddContent(14, this.BindingContext.FormTitle);
      formBuilder.CloseElement();
      formBuilder.AddMarkupContent(15, "\r\n            ");
      formBuilder.OpenElement(16, "div");
      formBuilder.AddAttribute(17, "class", "flex-grid");
      // Without ChildContent the grid stays empty and the buttons are never rendered.
      formBuilder.AddContent(18, this.ChildContent?.Invoke(
        innerBuilder => innerBuilder.AddContent(19, this.actionFragment)));
      formBuilder.CloseElement();
      formBuilder.CloseElement();
      formBuilder.CloseElement();
    }));
    builder.CloseComponent();
  }
}
