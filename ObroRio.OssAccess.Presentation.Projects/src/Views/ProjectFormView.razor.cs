/*
 * Renders the project form inside a `FormView<ProjectFormProperties>` and binds every input
 * two-way to `BindingContext.Data`, the view model cascaded from an ancestor. On each render,
 * `ApplicationMode` from the settings service picks one of two field pairs: a stamp typeahead with
 * a stamp length, or an Aid with a key. The file pickers go through the injected adapter and write
 * `ImportFilePath` and `ImageFileInfo`. Choosing a launch-data entry copies its stamp and length
 * into the data. Until the cascading `BindingContext` is set, nothing renders and every handler
 * returns without effect. FormView's own action content arrives as a `RenderFragment` argument and
 * is placed in the bottom-right footer column.
 */
using System.Threading.Tasks;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using Blazored.FluentValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Settings;
using ObroRio.OssAccess.Domain.Devices.Models;
using ObroRio.OssAccess.Infrastructure.Adapters;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Common.Views;
using ObroRio.OssAccess.Presentation.Projects.ViewModels;
using MvvmBlazor.Components;

namespace ObroRio.OssAccess.Presentation.Projects.Views;

/// <summary>
/// Blazor component whose markup is built by hand in `BuildRenderTree`, with helper methods for the
/// file pickers, the typeahead selection and the two stamp display fragments.
/// </summary>
public class ProjectFormView : MvvmComponentBase
{
    /// <summary>
    /// Builds the whole form on every render. The integer passed to each builder call is its
    /// sequence number. The renderer diffs trees by these numbers, so each call site keeps the same
    /// number across renders. Changing or reusing the numbers changes how old and new frames are
    /// matched.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Renders an empty component until the cascading parameter arrives. The lambdas below
        // dereference `BindingContext` with no further null checks, so this guard is what keeps
        // them from running against a null context.
        if (BindingContext is null)
        {
            return;
        }

        // Read fresh on every render rather than cached, so a changed mode shows the next time
        // this component renders. Any `ApplicationMode` other than `MediumTechnology.Legic` takes
        // the Aid/key branch.
        var isLegicMode = this.settingsService.Get().ApplicationMode == MediumTechnology.Legic;
        // `FormView` owns the surrounding form. Its `ChildContent` is a
        // `RenderFragment<RenderFragment>`, so FormView calls this lambda and passes in `action`,
        // its own content, which is rendered in the footer further down.
        __builder.OpenComponent<FormView<ProjectFormProperties>>(0);
        __builder.AddAttribute(1, "ChildContent", (RenderFragment<RenderFragment>)(action => (RenderFragment)(__builder2 =>
        {
            // The import row spans the full twelve columns, above the two six-column halves that
            // follow.
            __builder2.OpenElement(2, "div");
            __builder2.AddAttribute(3, "class", "col-12of12");
            __builder2.OpenElement(4, "label");
            __builder2.AddContent(5, (string)(this.localizer["ProjectImport"]));
            __builder2.CloseElement();
            __builder2.AddMarkupContent(6, "\r\n        ");
            __builder2.OpenElement(7, "div");
            __builder2.AddAttribute(8, "class", "input");
            __builder2.OpenComponent<ObroRio.OssAccess.UI.Duotones.Molecules.FileSelect>(9);
            // Two paths write `ImportFilePath`. A click runs `SelectImportFile` and the picker.
            // `FileChanged` assigns whatever string `FileSelect` reports.
            __builder2.AddComponentParameter(10, "OnClick", (object)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, new System.Func<System.Threading.Tasks.Task>(this.SelectImportFile))));
            __builder2.AddComponentParameter(11, "ActionName", (object)(string)(this.localizer["SelectFile"]));
            __builder2.AddComponentParameter(12, "Placeholder", (object)(string)(this.localizer["SelectFilePlaceHolder"]));
            __builder2.AddComponentParameter(13, "File", (object)(string)(BindingContext.Data).ImportFilePath);
            // The third argument to `CreateInferredEventCallback` only fixes the inferred type.
            // The setter lambda writes to whatever `BindingContext.Data` is current when the event
            // fires.
            __builder2.AddComponentParameter(14, "FileChanged", (object)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => BindingContext.Data.ImportFilePath = __value, BindingContext.Data.ImportFilePath))));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(15, "\r\n            ");
            __builder2.OpenElement(16, "span");
            __builder2.AddAttribute(17, "class", "error-message");
            // Emits the validation message for `ImportFilePath`. The lambda names the field whose
            // messages are shown, so it must point at the same property the input writes.
            __Blazor.ObroRio.OssAccess.Presentation.Projects.Views.ProjectFormView.TypeInference.CreateValidationMessage_0<string>(__builder2, 18, 19, 
#nullable restore
#line 26 "ObroRio.OssAccess.Presentation.Projects/Views/ProjectFormView.razor"
                            () => BindingContext.Data.ImportFilePath

#line default
#line hidden
#nullable disable
            );
            // Closes, in order, the error span, the input wrapper and the full-width column.
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(20, "\r\n\r\n    ");
            __builder2.OpenElement(21, "div");
            __builder2.AddAttribute(22, "class", "col-6of12");
            __builder2.OpenElement(23, "label");
            // The `required` class only styles the label. This view enforces nothing itself; the
            // validation messages are the only sign of a rule being broken.
            __builder2.AddAttribute(24, "class", "required");
            __builder2.AddAttribute(25, "for", "title");
            __builder2.AddContent(26, (string)(this.localizer["Title"]));
            __builder2.CloseElement();
            __builder2.AddMarkupContent(27, "\r\n        ");
            __builder2.OpenElement(28, "div");
            __builder2.AddAttribute(29, "class", "input");
            // Value, ValueChanged and ValueExpression together form the standard bind triple.
            // `ValueExpression` lets `InputText` resolve its field in the form's `EditContext` for
            // validation state.
            __builder2.OpenComponent<Microsoft.AspNetCore.Components.Forms.InputText>(30);
            __builder2.AddComponentParameter(31, "id", (object)"title");
            __builder2.AddComponentParameter(32, "class", (object)"form-control");
            __builder2.AddComponentParameter(33, "type", (object)"text");
            __builder2.AddComponentParameter(34, "placeholder", (object)(this.localizer["EnterProjectTitle"]));
            __builder2.AddComponentParameter(35, "Value", (object)(string)(BindingContext.Data).Title);
            __builder2.AddComponentParameter(36, "ValueChanged", (object)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => BindingContext.Data.Title = __value, BindingContext.Data.Title))));
            // Builds the same expression as `() => BindingContext.Data.Title` by looking up
            // getters by name: `get_BindingContext`, then `get_Data` on
            // `IFormViewModel<ProjectFormProperties>`, then `get_Title`. If a property is renamed
            // without updating these strings, `GetMethod` returns null and `Expression.Property`
            // throws while rendering.
            __builder2.AddComponentParameter(37, "ValueExpression", (object)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<string>>>(System.Linq.Expressions.Expression.Lambda<System.Func<string>>((System.Linq.Expressions.Expression)System.Linq.Expressions.Expression.Property((System.Linq.Expressions.Expression)System.Linq.Expressions.Expression.Property((System.Linq.Expressions.Expression)System.Linq.Expressions.Expression.Property((System.Linq.Expressions.Expression)System.Linq.Expressions.Expression.Constant(this, typeof(ProjectFormView)), typeof(ProjectFormView).GetMethod("get_BindingContext", new System.Type[] { })), typeof(ObroRio.OssAccess.Presentation.Common.ViewModels.IFormViewModel<ObroRio.OssAccess.Presentation.Projects.ViewModels.ProjectFormProperties>).GetMethod("get_Data", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new System.Type[] { }, null)), typeof(ObroRio.OssAccess.Presentation.Projects.ViewModels.ProjectFormProperties).GetMethod("get_Title", new System.Type[] { })), System.Array.Empty<System.Linq.Expressions.ParameterExpression>()))));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(38, "\r\n            ");
            __builder2.OpenElement(39, "span");
            __builder2.AddAttribute(40, "class", "error-message");
            // Validation message for `Title`, placed in the span under the input.
            __Blazor.ObroRio.OssAccess.Presentation.Projects.Views.ProjectFormView.TypeInference.CreateValidationMessage_1<string>(__builder2, 41, 42, 
#nullable restore
#line 45 "ObroRio.OssAccess.Presentation.Projects.Views/ProjectFormView.razor"
                            () => BindingContext.Data.Title

#line default
#line hidden
#nullable disable
            );
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
            
#nullable restore
#line 49 "ObroRio.OssAccess.Presentation.Projects.Views/ProjectFormView.razor"
            // Both branches fill six columns: 4 + 2 for stamp and length, 2 + 4 for Aid and key.
            // Together with the six-column title they complete a twelve-column row in either mode.
            if (isLegicMode)
            {

#line default
#line hidden
#nullable disable
                __builder2.OpenElement(43, "div");
                __builder2.AddAttribute(44, "class", "col-4of12");
                // The stamp label is literal markup, so unlike the other labels it does not go
                // through the localizer.
                __builder2.AddMarkupContent(45, "<label class=\"required\" for=\"stamp\">Stamp</label>\r\n            ");
                __builder2.OpenElement(46, "div");
                __builder2.AddAttribute(47, "class", "input");
                // The typeahead lists `LaunchDataList` and shows `Stamp` as its text. Picking an
                // entry runs `OnStampItemSelected`, which sets stamp, length and minimum length.
                // Typing runs `OnValueChanged`, which writes only `Stamp` and leaves `StampLength`
                // unchanged.
                __builder2.OpenComponent<ObroRio.OssAccess.UI.Duotones.Molecules.InputTypeahead.InputTypeahead<LegicLaunchData>>(48);
                __builder2.AddComponentParameter(49, "DataSource", (object)(BindingContext.Data).LaunchDataList);
                __builder2.AddComponentParameter(50, "InputValue", (object)(string)(BindingContext.Data).Stamp);
                __builder2.AddComponentParameter(51, "ToggleIcon", (object)("chevron"));
                // With `false`, the chosen entry stays in the option list instead of being hidden.
                __builder2.AddComponentParameter(52, "HideSelectedOption", (object)(bool)(false));
                __builder2.AddComponentParameter(53, "Mode", (object)(ObroRio.OssAccess.UI.Duotones.Molecules.InputTypeahead.TypeaheadMode.Flex));
                __builder2.AddComponentParameter(54, "OnItemSelected", (object)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<LegicLaunchData>(this, new System.Action<LegicLaunchData>(this.OnStampItemSelected))));
                __builder2.AddComponentParameter(55, "OnValueChanged", (object)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, __value => BindingContext.Data.Stamp = __value)));
                // Each candidate is drawn by `GetLegicLaunchDataItem`. `ValueTemplate` ignores its
                // string argument `__item` and instead renders `GetFormattedStamp`, which reads
                // the bound data.
                __builder2.AddComponentParameter(56, "OptionTemplate", (object)(Microsoft.AspNetCore.Components.RenderFragment<LegicLaunchData>)((item) => (RenderFragment)(__builder3 =>
                {
                    __builder3.AddContent(57, this.GetLegicLaunchDataItem(item));
                }))
                );
                __builder2.AddComponentParameter(58, "ValueTemplate", (object)(Microsoft.AspNetCore.Components.RenderFragment<string>)((__item) => (RenderFragment)(__builder3 =>
                {
                    __builder3.AddContent(59, this.GetFormattedStamp());
                }))
                );
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(60, "\r\n                ");
                __builder2.OpenElement(61, "span");
                __builder2.AddAttribute(62, "class", "error-message");
                // This span shows messages for both `Stamp` and, just below, `StampLength`. Errors
                // about the length therefore appear in the stamp column, not under the length
                // input.
                __Blazor.ObroRio.OssAccess.Presentation.Projects.Views.ProjectFormView.TypeInference.CreateValidationMessage_2<string>(__builder2, 63, 64, 
#nullable restore
#line 71 "ObroRio.OssAccess.Presentation.Projects.Views/ProjectFormView.razor"
                                () => BindingContext.Data.Stamp

#line default
#line hidden
#nullable disable
                );
                __builder2.AddMarkupContent(65, "\r\n                    ");
                __Blazor.ObroRio.OssAccess.Presentation.Projects.Views.ProjectFormView.TypeInference.CreateValidationMessage_3<int>(__builder2, 66, 67, 
#nullable restore
#line 72 "ObroRio.OssAccess.Presentation.Projects.Views/ProjectFormView.razor"
                                () => BindingContext.Data.StampLength

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(68, "\r\n        ");
                __builder2.OpenElement(69, "div");
                __builder2.AddAttribute(70, "class", "col-2of12");
                __builder2.OpenElement(71, "label");
                __builder2.AddAttribute(72, "class", "required");
                __builder2.AddAttribute(73, "for", "stampLength");
                __builder2.AddContent(74, (string)(this.localizer["Length"]));
                __builder2.CloseElement();
                __builder2.AddMarkupContent(75, "\r\n            ");
                __builder2.OpenElement(76, "div");
                __builder2.AddAttribute(77, "class", "input");
                // Helper that emits the numeric input with id `stampLength`. The value, change
                // callback and expression arguments form the same bind triple as `InputText`, here
                // typed as `int`.
                __Blazor.ObroRio.OssAccess.Presentation.Projects.Views.ProjectFormView.TypeInference.CreateInputNumber_4(__builder2, 78, 79, "stampLength", 80, 
#nullable restore
#line 78 "ObroRio.OssAccess.Presentation.Projects.Views/ProjectFormView.razor"
                                   BindingContext.Data.StampLength

#line default
#line hidden
#nullable disable
                , 81, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<int>(this, __value => BindingContext.Data.StampLength = __value, BindingContext.Data.StampLength)), 82, 
#nullable restore
#line 78 "ObroRio.OssAccess.Presentation.Projects.Views/ProjectFormView.razor"
                                                                                                                                                                                        () => BindingContext.Data.StampLength

#line default
#line hidden
#nullable disable
                );
                // The length column has no error span of its own; its messages are shown in the
                // stamp column above.
                __builder2.CloseElement();
                __builder2.CloseElement();
            }
            else
            {
#line default
#line hidden
#nullable disable
                // Aid column for the non-Legic mode.
                __builder2.OpenElement(83, "div");
                __builder2.AddAttribute(84, "class", "col-2of12");
                __builder2.OpenElement(85, "label");
                __builder2.AddAttribute(86, "class", "required");
                __builder2.AddAttribute(87, "for", "aid");
                __builder2.AddContent(88, (string)(this.localizer["Aid"]));
                __builder2.CloseElement();
                __builder2.AddMarkupContent(89, "\r\n            ");
                __builder2.OpenElement(90, "div");
                __builder2.AddAttribute(91, "class", "input");
                __builder2.OpenComponent<Microsoft.AspNetCore.Components.Forms.InputText>(92);
                __builder2.AddComponentParameter(93, "id", (object)"aid");
                __builder2.AddComponentParameter(94, "type", (object)"text");
                __builder2.AddComponentParameter(95, "placeholder", (object)"8899AA");
                __builder2.AddComponentParameter(96, "Value", (object)(string)(BindingContext.Data).Aid);
                __builder2.AddComponentParameter(97, "ValueChanged", (object)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => BindingContext.Data.Aid = __value, BindingContext.Data.Aid))));
                __builder2.AddComponentParameter(98, "ValueExpression", (object)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<string>>>(System.Linq.Expressions.Expression.Lambda<System.Func<string>>((System.Linq.Expressions.Expression)System.Linq.Expressions.Expression.Property((System.Linq.Expressions.Expression)System.Linq.Expressions.Expression.Property((System.Linq.Expressions.Expression)System.Linq.Expressions.Expression.Property((System.Linq.Expressions.Expression)System.Linq.Expressions.Expression.Constant(this, typeof(ProjectFormView)), typeof(ProjectFormView).GetMethod("get_BindingContext", new System.Type[] { })), typeof(ObroRio.OssAccess.Presentation.Common.ViewModels.IFormViewModel<ObroRio.OssAccess.Presentation.Projects.ViewModels.ProjectFormProperties>).GetMethod("get_Data", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new System.Type[] { }, null)), typeof(ObroRio.OssAccess.Presentation.Projects.ViewModels.ProjectFormProperties).GetMethod("get_Aid", new System.Type[] { })), System.Array.Empty<System.Linq.Expressions.ParameterExpression>()))));
                __builder2.CloseComponent();
                // In this branch the input wrapper closes before the error span, so the message
                // sits beside the wrapper inside the column. In the stamp branch the span sits
                // inside the wrapper.
                __builder2.CloseElement();
                __builder2.AddMarkupContent(99, "\r\n            ");
                __builder2.OpenElement(100, "span");
                __builder2.AddAttribute(101, "class", "error-message");
                __Blazor.ObroRio.OssAccess.Presentation.Projects.Views.ProjectFormView.TypeInference.CreateValidationMessage_5<string>(__builder2, 102, 103, 
#nullable restore
#line 88 "ObroRio.OssAccess.Presentation.Projects.Views/ProjectFormView.razor"
                            () => BindingContext.Data.Aid

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(104, "\r\n        ");
                __builder2.OpenElement(105, "div");
                __builder2.AddAttribute(106, "class", "col-4of12");
                __builder2.OpenElement(107, "label");
                __builder2.AddAttribute(108, "class", "required");
                __builder2.AddAttribute(109, "for", "key");
                __builder2.AddContent(110, (string)(this.localizer["DesFireKey"]));
                __builder2.CloseElement();
                __builder2.AddMarkupContent(111, "\r\n            ");
                __builder2.OpenElement(112, "div");
                __builder2.AddAttribute(113, "class", "input");
                __builder2.OpenComponent<Microsoft.AspNetCore.Components.Forms.InputText>(114);
                __builder2.AddComponentParameter(115, "id", (object)"key");
                // `password` only masks the characters in the browser. `DesFireKey` still receives
                // the typed value as an ordinary string through `ValueChanged`.
                __builder2.AddComponentParameter(116, "type", (object)"password");
                __builder2.AddComponentParameter(117, "placeholder", (object)"00112233445566778899AABBCCDDEEFF");
                __builder2.AddComponentParameter(118, "Value", (object)(string)(BindingContext.Data).DesFireKey);
                __builder2.AddComponentParameter(119, "ValueChanged", (object)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => BindingContext.Data.DesFireKey = __value, BindingContext.Data.DesFireKey))));
                __builder2.AddComponentParameter(120, "ValueExpression", (object)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<string>>>(System.Linq.Expressions.Expression.Lambda<System.Func<string>>((System.Linq.Expressions.Expression)System.Linq.Expressions.Expression.Property((System.Linq.Expressions.Expression)System.Linq.Expressions.Expression.Property((System.Linq.Expressions.Expression)System.Linq.Expressions.Expression.Property((System.Linq.Expressions.Expression)System.Linq.Expressions.Expression.Constant(this, typeof(ProjectFormView)), typeof(ProjectFormView).GetMethod("get_BindingContext", new System.Type[] { })), typeof(ObroRio.OssAccess.Presentation.Common.ViewModels.IFormViewModel<ObroRio.OssAccess.Presentation.Projects.ViewModels.ProjectFormProperties>).GetMethod("get_Data", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new System.Type[] { }, null)), typeof(ObroRio.OssAccess.Presentation.Projects.ViewModels.ProjectFormProperties).GetMethod("get_DesFireKey", new System.Type[] { })), System.Array.Empty<System.Linq.Expressions.ParameterExpression>()))));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(121, "\r\n            ");
                __builder2.OpenElement(122, "span");
                __builder2.AddAttribute(123, "class", "error-message");
                __Blazor.ObroRio.OssAccess.Presentation.Projects.Views.ProjectFormView.TypeInference.CreateValidationMessage_6<string>(__builder2, 124, 125, 
#nullable restore
#line 92 "ObroRio.OssAccess.Presentation.Projects.Views/ProjectFormView.razor"
                            () => BindingContext.Data.DesFireKey

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.CloseElement();
            }
            
#line default
#line hidden
#nullable disable
            // Second six-column half. Location, image picker and the required-fields note all
            // share this column until it closes after the note. Location's `InputText` sits
            // directly in the column, without an `input` wrapper div.
            __builder2.OpenElement(126, "div");
            __builder2.AddAttribute(127, "class", "col-6of12");
            __builder2.OpenElement(128, "label");
            __builder2.AddAttribute(129, "for", "location");
            __builder2.AddContent(130, (string)(this.localizer["Location"]));
            __builder2.CloseElement();
            __builder2.AddMarkupContent(131, "\r\n        ");
            __builder2.OpenComponent<Microsoft.AspNetCore.Components.Forms.InputText>(132);
            __builder2.AddComponentParameter(133, "id", (object)"location");
            __builder2.AddComponentParameter(134, "type", (object)"text");
            __builder2.AddComponentParameter(135, "placeholder", (object)(this.localizer["EnterLocation"]));
            __builder2.AddComponentParameter(136, "Value", (object)(string)(BindingContext.Data).Location);
            __builder2.AddComponentParameter(137, "ValueChanged", (object)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => BindingContext.Data.Location = __value, BindingContext.Data.Location))));
            __builder2.AddComponentParameter(138, "ValueExpression", (object)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<string>>>(System.Linq.Expressions.Expression.Lambda<System.Func<string>>((System.Linq.Expressions.Expression)System.Linq.Expressions.Expression.Property((System.Linq.Expressions.Expression)System.Linq.Expressions.Expression.Property((System.Linq.Expressions.Expression)System.Linq.Expressions.Expression.Property((System.Linq.Expressions.Expression)System.Linq.Expressions.Expression.Constant(this, typeof(ProjectFormView)), typeof(ProjectFormView).GetMethod("get_BindingContext", new System.Type[] { })), typeof(ObroRio.OssAccess.Presentation.Common.ViewModels.IFormViewModel<ObroRio.OssAccess.Presentation.Projects.ViewModels.ProjectFormProperties>).GetMethod("get_Data", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new System.Type[] { }, null)), typeof(ObroRio.OssAccess.Presentation.Projects.ViewModels.ProjectFormProperties).GetMethod("get_Location", new System.Type[] { })), System.Array.Empty<System.Linq.Expressions.ParameterExpression>()))));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(139, "\r\n\r\n        ");
            __builder2.OpenElement(140, "label");
            __builder2.AddAttribute(141, "for", "project-image");
            __builder2.AddContent(142, (string)(this.localizer["Image"]));
            __builder2.CloseElement();
            __builder2.AddMarkupContent(143, "\r\n        ");
            __builder2.OpenElement(144, "div");
            __builder2.AddAttribute(145, "class", "input");
            // A click runs `SelectImageFile`, which writes `ImageFileInfo`. `File` displays
            // `ImageFilePath`, and `FileChanged` writes `ImageFilePath`. This view never copies
            // one of these properties into the other.
            __builder2.OpenComponent<ObroRio.OssAccess.UI.Duotones.Molecules.FileSelect>(146);
            __builder2.AddComponentParameter(147, "OnClick", (object)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, new System.Func<System.Threading.Tasks.Task>(this.SelectImageFile))));
            __builder2.AddComponentParameter(148, "ActionName", (object)(string)(this.localizer["SelectFile"]));
            __builder2.AddComponentParameter(149, "Placeholder", (object)(string)(this.localizer["SelectFilePlaceHolder"]));
            __builder2.AddComponentParameter(150, "File", (object)(string)(BindingContext.Data).ImageFilePath);
            __builder2.AddComponentParameter(151, "FileChanged", (object)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => BindingContext.Data.ImageFilePath = __value, BindingContext.Data.ImageFilePath))));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(152, "\r\n            ");
            __builder2.OpenElement(153, "span");
            __builder2.AddAttribute(154, "class", "error-message");
            // The image message is keyed on `ImageFileInfo` (a `FileInfo`), not on
            // `ImageFilePath`. Only messages recorded for `ImageFileInfo` appear here.
            __Blazor.ObroRio.OssAccess.Presentation.Projects.Views.ProjectFormView.TypeInference.CreateValidationMessage_7<System.IO.FileInfo>(__builder2, 155, 156, 
#nullable restore
#line 108 "ObroRio.OssAccess.Presentation.Projects.Views/ProjectFormView.razor"
                            () => BindingContext.Data.ImageFileInfo

#line default
#line hidden
#nullable disable
            );
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(157, "\r\n\r\n        ");
            // Localized note about required fields. It is static text and does not depend on
            // validation state.
            __builder2.OpenElement(158, "div");
            __builder2.AddAttribute(159, "class", "required-fields mt-lg-2 mb-lg-2");
            __builder2.AddContent(160, (string)(this.localizer["RequiredFields"]));
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(161, "\r\n\r\n    ");
            // Remark column, the last six-column block before the footer.
            __builder2.OpenElement(162, "div");
            __builder2.AddAttribute(163, "class", "col-6of12");
            __builder2.OpenElement(164, "label");
            __builder2.AddAttribute(165, "for", "remark");
            __builder2.AddContent(166, (string)(this.localizer["Remark"]));
            __builder2.CloseElement();
            __builder2.AddMarkupContent(167, "\r\n        ");
            __builder2.OpenComponent<Microsoft.AspNetCore.Components.Forms.InputText>(168);
            __builder2.AddComponentParameter(169, "id", (object)"remark");
            __builder2.AddComponentParameter(170, "type", (object)"text");
            __builder2.AddComponentParameter(171, "placeholder", (object)(this.localizer["CaptureRemark"]));
            __builder2.AddComponentParameter(172, "Value", (object)(string)(BindingContext.Data).Remark);
            __builder2.AddComponentParameter(173, "ValueChanged", (object)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => BindingContext.Data.Remark = __value, BindingContext.Data.Remark))));
            __builder2.AddComponentParameter(174, "ValueExpression", (object)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<string>>>(System.Linq.Expressions.Expression.Lambda<System.Func<string>>((System.Linq.Expressions.Expression)System.Linq.Expressions.Expression.Property((System.Linq.Expressions.Expression)System.Linq.Expressions.Expression.Property((System.Linq.Expressions.Expression)System.Linq.Expressions.Expression.Property((System.Linq.Expressions.Expression)System.Linq.Expressions.Expression.Constant(this, typeof(ProjectFormView)), typeof(ProjectFormView).GetMethod("get_BindingContext", new System.Type[] { })), typeof(ObroRio.OssAccess.Presentation.Common.ViewModels.IFormViewModel<ObroRio.OssAccess.Presentation.Projects.ViewModels.ProjectFormProperties>).GetMethod("get_Data", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new System.Type[] { }, null)), typeof(ObroRio.OssAccess.Presentation.Projects.ViewModels.ProjectFormProperties).GetMethod("get_Remark", new System.Type[] { })), System.Array.Empty<System.Linq.Expressions.ParameterExpression>()))));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(175, "\r\n\r\n    ");
            // Footer row: an empty six-column spacer, then a right-aligned six-column cell holding
            // FormView's `action`.
            __builder2.OpenElement(176, "div");
            __builder2.AddAttribute(177, "class", "flex-grid");
            __builder2.AddMarkupContent(178, "<div class=\"col-6of12\"></div>\r\n        ");
            __builder2.OpenElement(179, "div");
            __builder2.AddAttribute(180, "class", "col-6of12 text-right");
            // Renders the fragment FormView passed into `ChildContent`. What it contains is
            // decided by FormView, not by this view.
            __builder2.AddContent(181, action);
            __builder2.CloseElement();
            __builder2.CloseElement();
        })));
        __builder.CloseComponent();
    }

    /// <summary>
    /// Supplied by an ancestor cascading a value of type
    /// `IFormViewModel&lt;ProjectFormProperties&gt;`. With no such ancestor it stays null, which is
    /// why the render method and every handler check it first.
    /// </summary>
    [Microsoft.AspNetCore.Components.CascadingParameter] 
    public IFormViewModel<ProjectFormProperties> BindingContext { get; set; }
    
    /// <summary>
    /// Injected before the component first renders. The `null!` initializers only satisfy nullable
    /// analysis and are replaced on injection.
    /// </summary>
    [Inject] private ISettingsService settingsService { get; set; } = null!;
    [Inject] private IFilePickerAdapter filePicker { get; set; } = null!;
    [Inject] private IStringLocalizer<CommonStrings> localizer { get; set; } = null!;

    /// <summary>
    /// Opens the image picker and stores the result in `ImageFileInfo`. A null result, such as a
    /// cancelled dialog, leaves the previous value in place. It runs as an `EventCallback` whose
    /// receiver is this component, so the component re-renders after the task completes and the new
    /// file shows.
    /// </summary>
    private async Task SelectImageFile()
    {
        if (BindingContext is not null)
        {
            var imageFile = await filePicker.PickImageAsync();
            if (imageFile is not null)
            {
                BindingContext.Data.ImageFileInfo = imageFile;
            }
        }
    }

    private async Task SelectImportFile()
    {
        if (BindingContext is not null)
        {
            // The view model supplies the allowed extensions. Only the picked file's `FullName` is
            // stored, as a string in `ImportFilePath`.
            var importFile = await filePicker.PickFileAsync(BindingContext.ImportFileExtensions);
            if (importFile is not null)
            {
                BindingContext.Data.ImportFilePath = importFile.FullName;
            }
        }
    }

    /// <summary>
    /// Copies a chosen launch-data entry into the form. Example: an entry with `StampLength` 5 sets
    /// `Stamp` to its stamp and both `StampLength` and `MinStampLength` to 5. With a null entry,
    /// `Stamp` becomes null, `StampLength` keeps its current value through `??`, and
    /// `MinStampLength` is then set to that kept value.
    /// </summary>
    private void OnStampItemSelected(LegicLaunchData launchData)
    {
        if (BindingContext is not null)
        {
            BindingContext.Data.Stamp = launchData?.Stamp;
            BindingContext.Data.StampLength = launchData?.StampLength ?? BindingContext.Data.StampLength;
            // Runs after the length assignment, so it copies the final `StampLength`, including
            // the fallback case.
            BindingContext.Data.MinStampLength = BindingContext.Data.StampLength;
        }
    }

    /// <summary>
    /// Builds one typeahead option. The outer `dl` holds a `dt` with the stamp text from
    /// `GetSearchStamp` and a `span` with text from `GetRemainingSearchStamp`, both called with the
    /// entry's length. An inline list of zone and stamp length is nested inside the same `dt`.
    /// </summary>
    private RenderFragment GetLegicLaunchDataItem(LegicLaunchData legicLaunchData) => builder =>
    {
        builder.OpenElement(0, "dl");

        builder.OpenElement(1, "dt");
        builder.AddAttribute(0, "style", "margin:0");
        // `StampLength` is cast to `int` here because the two stamp helpers are called with an
        // `int` length, as in `GetFormattedStamp`.
        builder.AddContent(2, legicLaunchData.Stamp.GetSearchStamp((int) legicLaunchData.StampLength));
        builder.OpenElement(3, "span");
        builder.AddContent(4, legicLaunchData.Stamp.GetRemainingSearchStamp((int) legicLaunchData.StampLength));
        builder.CloseElement();

        // Opened while the `dt` from above is still open, so the inline zone/length list nests
        // inside that `dt`. It closes after the length `dd`; the next two closes end the `dt` and
        // then the outer `dl`.
        builder.OpenElement(0, "dl");
        builder.AddAttribute(0, "class", "inline");
        builder.OpenElement(0, "dt");
        builder.AddContent(5, this.localizer["LegicMasterTokenZoneTitle"]);
        builder.CloseElement();

        builder.OpenElement(0, "dd");
        // The zone is shown with its default `ToString()` text.
        builder.AddContent(5, legicLaunchData.Zone.ToString());
        builder.CloseElement();

        builder.OpenElement(0, "dt");
        builder.AddContent(5, this.localizer["StampLengthTitle"]);
        builder.CloseElement();

        builder.OpenElement(0, "dd");
        // Fixed, unlocalized unit suffix: a length of 3 renders as "3 Bytes".
        builder.AddContent(5, legicLaunchData.StampLength.ToString() + " Bytes");
        builder.CloseElement();
               
        builder.CloseElement();

        builder.CloseElement();

        builder.CloseElement();
    };
    
    /// <summary>
    /// Returns null when there is no context. Otherwise it returns a fragment that reads `Stamp`
    /// and `StampLength` when it renders, not when it is created, so typed text and length changes
    /// show on the next render. It shows the same two-part stamp as an option, without zone or
    /// length.
    /// </summary>
    private RenderFragment? GetFormattedStamp()
    {
        if (this.BindingContext is null) return null;
        
        return builder =>
        {
            builder.OpenElement(0, "dl");

            builder.OpenElement(1, "dt");
            builder.AddAttribute(0, "style", "margin:0");
            builder.AddContent(2, this.BindingContext.Data.Stamp.GetSearchStamp(this.BindingContext.Data.StampLength));
            builder.OpenElement(3, "span");
            builder.AddContent(4, this.BindingContext.Data.Stamp.GetRemainingSearchStamp(this.BindingContext.Data.StampLength));
            builder.CloseElement();
            // Closes the `dt`; the span was closed just before, and the outer `dl` closes next.
            builder.CloseElement();

            builder.CloseElement();
        };
    }
}
