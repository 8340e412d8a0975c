using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using ObroRio.OssAccess.UI.Duotones.Atoms;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.InputTypeahead
{
    /// <summary>
    /// Generic text input with a dropdown of DataSource items. The render tree is built by hand, so
    /// the sequence numbers must stay fixed for each element and attribute.
    /// </summary>
    public class InputTypeahead<TValue> : ComponentBase
    {
        /// <summary>
        /// This event is triggered when the input text changes. An event binding can be added in the markup in Blazor <see cref="EventCallback"/>
        /// </summary>
        [Parameter]
        public EventCallback<string> OnValueChanged { get; set; }

        /// <summary>
        /// This event is triggered when a text-box item is selected. An event binding can be added in the markup in Blazor <see cref="EventCallback"/>
        /// OnItemSelected delegate is of type TValue
        /// </summary>
        [Parameter]
        public EventCallback<TValue> OnItemSelected { get; set; }

        /// <summary>
        /// This event is triggered when the dropdown is toggled or closed. An event binding can be added in the markup in Blazor <see cref="EventCallback"/>
        /// OnSelectToggle delegate is of type bool which represents toggled on or off
        /// </summary>
        [Parameter]
        public EventCallback<bool> OnSelectToggle { get; set; }

        /// <summary>
        /// This is the 2 way bound value <see cref="string"/>. This can also use an EventCallBack method. 
        /// </summary>
        [Parameter]
        public string? InputValue { get; set; }

        /// <summary>
        /// This is the 2 way bound generic value <see cref="System.Collections.Generic"/>. This can also use an EventCallBack method. 
        /// </summary>.
        [Parameter]
        public TValue? SelectedOption { get; set; }

        /// <summary>
        /// This is a <c>string</c> class name input that will be added to the base <c>typeahead</c> class element.
        /// </summary>.
        [Parameter]
        public string Classes { get; set; } = string.Empty;

        /// <summary>
        /// This is a <c>string</c> for the placeholder attribute on the input-text element.
        /// </summary>
        [Parameter]        
        public string? Placeholder { get; set; }

        /// <summary>
        /// This is a <c>string</c> that sets the icon on the toggle button <see cref="string"/> 
        /// </summary>
        [Parameter]
        public string? ToggleIcon { get; set; }

        [Inject]
        private IJSRuntime jsRuntime { get; set; } = null!;

        /// <summary>
        /// This is a <c>bool</c> that controls if the selected option should be hidden from the user
        /// </summary>
        [Parameter]
        public bool HideSelectedOption { get; set; }

        /// <summary>
        /// This is a <c>bool</c> that controls if the input text should filter the item list down to matching items
        /// </summary>
        [Parameter]
        public bool FilterEnable { get; set; }

        /// <summary>
        /// This is a <c>TypeaheadMode</c> that sets how the input behaves; in list mode the input text is read-only
        /// </summary>
        [Parameter]
        public TypeaheadMode Mode { get; set; } = TypeaheadMode.Typeahead;

        /// <summary>
        /// This is a <c>RenderFragment</c> that determines how the <c>SelectedOption</c> should be rendered
        /// <example>
        /// A basic example could be <code>
        /// <![CDATA[
        /// SelectedOptionTemplate="item => builder => builder.AddContent(1, $"Name: {item}")"
        /// ]]>
        /// </code>
        /// </example>
        /// </summary>
        [Parameter]
        public RenderFragment<TValue>? SelectedOptionTemplate { get; set; } = null!;

        /// <summary>
        /// This is a <c>RenderFragment</c> that determines how the option items in the option list should be rendered
        /// <example>
        /// A basic example could be <code>
        /// <![CDATA[
        /// OptionTemplate="item => builder => builder.AddContent(1, $"Name: {item}")"
        /// ]]>
        /// </code>
        /// </example>        
        /// </summary>
        [Parameter]
        public RenderFragment<TValue>? OptionTemplate { get; set; } = null!;


        /// <summary>
        /// This is a <c>RenderFragment</c> that determines how the value should be rendered when closed
        /// <example>
        /// A basic example could be <code>
        /// <![CDATA[
        ///   ValueTemplate = "value => $"Out side banana {value}"" 
        /// ]]>
        /// </code>
        /// </example>        
        /// </summary>
        [Parameter]
        public RenderFragment<string>? ValueTemplate { get; set; } = null!;

        /// <summary>
        /// This is a <c>IEnumerable</c> that is used to build the typeahead option container.
        /// <example>
        /// A basic example could be <code>
        /// <![CDATA[
        /// DataSource="new List<object>() { Blogger[] , Strings[]}"
        /// ]]>
        /// </code>
        /// </example>        
        /// </summary>
        [Parameter]
        public IEnumerable<TValue>? DataSource { get; set; }

        /// <summary>
        /// toggled is whether the option container is open. hideText records whether ValueTemplate
        /// is drawn over the input during the current render.
        /// </summary>
        private bool toggled = false;
        private bool hideText = false;
        private ElementReference rootElementReference = new();
        private InputText? inputTextElement;
        /// <summary>
        /// Rows are rendered from itemList. It is reset to DataSource on every parameter set and
        /// narrowed by typed text only when FilterEnable is true.
        /// </summary>
        private IEnumerable<TValue>? itemList;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "typeahead " + Classes);
            // Clicks inside the root div do not bubble past it, and their default action is
            // suppressed.
            builder.AddEventStopPropagationAttribute(2, "onclick", true);
            builder.AddEventPreventDefaultAttribute(3, "onclick", true);
            builder.AddElementReferenceCapture(4, value => rootElementReference = value);

            // The selected option is shown only while closed. When the list is open, the input
            // shows the typed text instead.
            if (!toggled && SelectedOption != null && !HideSelectedOption && SelectedOptionTemplate != null)
            {
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "typeahead-text-display");
                builder.AddContent(7, SelectedOptionTemplate?.Invoke(SelectedOption));
                builder.CloseElement();
            }

            // hideText is set during render. While closed with a ValueTemplate, the real input
            // stays in place but its text is made transparent, so only the template shows.
            if (!toggled && ValueTemplate != null)
            {
                hideText = true;
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "typeahead-text-display");
                builder.AddContent(10, ValueTemplate?.Invoke(InputValue!));
                builder.CloseElement();
            }
            else
            {
                hideText = false;
            }

            builder.OpenComponent<InputText>(11);
            // The input is made transparent rather than removed, so it keeps focus, events and its
            // value.
            builder.AddAttribute(12, "style", hideText ? "color:transparent" : "");
            builder.AddAttribute(13, "readonly", Mode == TypeaheadMode.List);
            builder.AddAttribute(14, "class", "typeahead-text-input");
            builder.AddAttribute(15, "autocomplete", "off");
            builder.AddAttribute(16, "type", "text");
            builder.AddAttribute(17, "aria-haspopup", "listbox");
            // The placeholder is blank while the selected option is displayed, so it does not show
            // through behind it.
            builder.AddAttribute(18, "placeholder", !toggled && SelectedOption != null && !HideSelectedOption ? "" : Placeholder);
            builder.AddAttribute(19, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnValueInput));
            builder.AddAttribute(20, "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, OnInputBlur));
            builder.AddAttribute(21, "onfocusin", EventCallback.Factory.Create<FocusEventArgs>(this, OnInputFocusIn));
            builder.AddAttribute(22, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnInputKeyDown));
            builder.AddAttribute(23, "Value", InputValue);
            builder.AddAttribute(24, "ValueChanged", EventCallback.Factory.Create<string?>(this, value => InputValue = value));
            builder.AddAttribute(25, "ValueExpression", (Expression<Func<string?>>)(() => InputValue));
            // The component reference is kept so focus and JS blur can reach the underlying
            // element through Element.
            builder.AddComponentReferenceCapture(26, value => inputTextElement = (InputText)value);
            builder.CloseComponent();
            builder.AddMarkupContent(27, "\r\n\r\n    ");

            builder.OpenElement(28, "button");
            // tabindex -1 keeps the toggle button out of the tab order, so keyboard focus stays on
            // the input.
            builder.AddAttribute(29, "tabindex", "-1");
            builder.AddAttribute(30, "class", "icon ghost typeahead-toggle " + (ToggleIcon == "chevron" ? "chevron" : "") + " " + (toggled ? "openSelect" : ""));
            builder.AddEventStopPropagationAttribute(31, "onclick", true);
            builder.AddEventPreventDefaultAttribute(32, "onclick", true);
            builder.AddAttribute<MouseEventArgs>(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnToggleButtonClick));
            builder.OpenComponent<Svg>(34);
            builder.AddAttribute(35, "Type", "icon");
            builder.AddAttribute(36, "Name", ToggleIcon);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(37, "\r\n    ");

            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "typeahead-option-container " + (toggled ? "" : "hidden"));
            builder.OpenElement(40, "ul");
            builder.AddAttribute(41, "class", "typeahead-option-list");
            builder.AddAttribute(42, "tabindex", "-1");
            builder.AddAttribute(43, "role", "listbox");
            // A null itemList renders an empty list.
            foreach (var item in itemList ?? Enumerable.Empty<TValue>())
            {
                builder.OpenElement(44, "li");
                builder.AddAttribute(45, "class", "typeahead-option");
                builder.AddAttribute(46, "role", "option");
                builder.AddAttribute<MouseEventArgs>(47, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnItemClick(item)));
                // Rows are keyed by the item itself, so Blazor matches rows across filtering by
                // identity rather than position. Items must therefore be distinct by Equals,
                // because Blazor rejects duplicate sibling keys.
                builder.SetKey(item);
                if (OptionTemplate != null)
                {
                    builder.AddContent(48, OptionTemplate?.Invoke(item));
                }
                else
                {
                    builder.AddContent(49, item);
                }
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Any parameter update from the parent discards a filter applied by typed text and shows
        /// the full DataSource again.
        /// </summary>
        protected override void OnParametersSet()
        {
            // initially set the itemList
            itemList = DataSource;
            base.OnParametersSet();
        }

        /// <summary>
        /// keydown event handler for searching the items with a keydown event, and using the Enter key to select an item.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private async Task OnInputKeyDown(KeyboardEventArgs args)
        {
            // Enter with filtering picks the first item whose ToString() starts with the text,
            // case-sensitive. For example, "Ma" over "Main", "Mall" gives "Main". Without
            // filtering, it always picks the first item whatever was typed.
            if (args.Key == "Enter")
            {
                // Enter does nothing when DataSource or InputValue is null. Empty text matches
                // every item under StartsWith, so the first item is taken.
                if (DataSource == null || InputValue == null)
                {
                    return;
                }
                TValue? item;
                if (FilterEnable)
                {
                    item = DataSource.FirstOrDefault(a => a?.ToString()?.StartsWith(InputValue) ?? false);
                }
                else
                {
                    item = DataSource.FirstOrDefault();
                }
                // When nothing matches, the previous SelectedOption is kept.
                if (item != null)
                {
                    SelectedOption = item;
                }

                // OnItemSelected fires even when nothing matched, carrying the previous selection
                // or default.
                await OnItemSelected.InvokeAsync(SelectedOption);
                // Enter flips the open state rather than always closing.
                OnToggle(toggled == false ? true : false);

            }
        }

        /// <summary>
        /// Simulates a blur, (aka click outside) by checking a boolean in a javascript method to determine 
        /// if an element is still active.
        /// </summary>
        /// <returns>void</returns>
        private async void OnInputBlur()
        {
            // The 300 ms wait gives a click on an option or on the toggle button time to be
            // handled before HasActiveElement is asked about the root element.
            await Task.Delay(300);
            if (jsRuntime != null)
            {
                bool hasActiveElement = false;

                try
                {
                    hasActiveElement = await jsRuntime.InvokeAsync<bool>("HasActiveElement", rootElementReference);

                    if (hasActiveElement == false)
                    {
                        // Closing here sets toggled directly, so OnSelectToggle is not raised for
                        // a blur close.
                        toggled = false;

                        // In list mode the text is cleared whenever the list closes on blur.
                        if (Mode == TypeaheadMode.List)
                        {
                            InputValue = string.Empty;
                        }

                        // The re-render is marshalled onto the renderer's dispatcher, because this
                        // runs after the delay and a JS call. Focus stays where the user put it.
                        await InvokeAsync(StateHasChanged);
                        return;
                    }

                    // Focus is still inside the root (the toggle button or the option list): it
                    // returns to the input.
                    if (inputTextElement is not null && inputTextElement.Element is not null)
                    {
                        await inputTextElement.Element.Value.FocusAsync();
                    }
                }
                // By now the page may be gone (a save that navigates, a reload that ends the
                // circuit): there is nothing left to focus.
                catch (Exception e) when (e is JSException or JSDisconnectedException or TaskCanceledException) { }
            }
        }

        /// <summary>
        /// Toggles the visibility of the dropdown option container based on the current state.
        /// Updates the toggled flag and invokes the OnSelectToggle EventCallback with the new state.
        /// Finally, it requests a re-render of the component.
        /// </summary>
        /// <param name="toggle">updates the toggled state</param>
        /// <returns>void</returns>
        private async void OnToggle(bool toggle)
        {
            // Opening focuses the input. Closing blurs it through the JS "Blur" function, and JS
            // failures are ignored.
            toggled = toggle;

            if (toggled)
            {
                // focus on the input and set focus to none
                if (inputTextElement is not null && inputTextElement.Element is not null)
                {
                    await inputTextElement.Element.Value.FocusAsync();
                }

            }
            else if (inputTextElement is not null && inputTextElement.Element is not null)
            {
                try
                {
                    await jsRuntime.InvokeVoidAsync("Blur", inputTextElement.Element);
                }
                catch (Microsoft.JSInterop.JSException) { }
            }

            // This is raised on every call, even when the state did not change, for example
            // OnToggle(true) from focus while already open.
            await OnSelectToggle.InvokeAsync(toggled);
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Handles when the input text value changes. It also handles the filtering of the typeahead options
        /// </summary>
        /// <param name="args">Change event args, where <c>args.Value</c> is the input value</param>
        private void OnValueInput(ChangeEventArgs args)
        {
            InputValue = args.Value?.ToString();
            if (FilterEnable)
            {
                // perform filtering by input text
                if (DataSource is not null && !string.IsNullOrEmpty(InputValue))
                {
                    // This is a case-sensitive prefix match on ToString(), and items whose
                    // ToString() is null are left out. The Where query is lazy, so it is evaluated
                    // at render time.
                    itemList = DataSource.Where(a => a?.ToString()?.StartsWith(InputValue) ?? false);
                }
                else
                {
                    // Null or empty text restores the full list.
                    itemList = DataSource;
                }
            }
            else
            {
                // disables filtering with the input text
                toggled = string.IsNullOrEmpty(args.Value?.ToString()) || string.IsNullOrWhiteSpace(args.Value?.ToString()) ? false : true;
            }
            // Any typing clears the selection, so the selected-option display disappears.
            // OnItemSelected is not raised for this.
            SelectedOption = default;
            // OnValueChanged is not awaited; the handler returns before it completes.
            _ = OnValueChanged.InvokeAsync(args.Value?.ToString());
        }
        /// <summary>
        /// On click when the toggle button is clicked, it toggles the option container.
        /// </summary>
        /// <param name="args"></param>
        private void OnToggleButtonClick(MouseEventArgs args)
        {
            // Detail is the click count. Only a single click toggles, so the second click of a
            // double-click does not flip it back. Keyboard activation reports 0 and is ignored.
            if (args.Detail == 1)
            {
                OnToggle(toggled == false ? true : false);
            }
        }

        /// <summary>
        /// Handles when an option item is clicked. It invokes OnItemSelected.
        /// </summary>
        /// <param name="item"></param>
        private async void OnItemClick(TValue item)
        {
            // Order: store the selection, notify the parent, then close.
            SelectedOption = item;
            await OnItemSelected.InvokeAsync(SelectedOption);
            OnToggle(false);
        }

        /// <summary>
        /// Input focus handler for when the input text gets focus.
        /// When the input text gets focus, it should toggle open the option container; if there are options in the container, that is.
        /// </summary>
        private void OnInputFocusIn()
        {
            // A null or empty DataSource keeps the list closed on focus.
            if (DataSource?.Any() == true)
            {
                OnToggle(true);
            }
        }

    }
}
