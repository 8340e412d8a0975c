/*
 * Renders one option row for a door group item in two columns: the item's Id inside a Chip and its
 * Name as text. It uses the same typeahead-option class and option role as the rows that
 * InputTypeahead builds.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ObroRio.OssAccess.UI.Duotones.Atoms;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.InputTypeahead
{
    /// <summary>
    /// Represents a single option item in the typeahead option container
    /// <see cref="ObroRio.OssAccess.Domain.Audible.ValueObjects.TupleOption"/> and <see cref="ObroRio.OssAccess.Domain.Audible.ValueObjects.DoorGroupStream"/>
    /// </summary>
    public class InputTypeaheadTupleOption : ComponentBase
    {
        /// <summary>
        /// This a TupleOption that is bound to this Component.
        /// </summary>
        [Parameter]
        public IDoorGroupTypeaheadItem? Item { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Without an item no row is rendered, not even an empty li.
            if (Item == null)
            {
                return;
            }

            builder.OpenElement(0, "li");
            builder.AddAttribute(1, "class", "typeahead-option");
            builder.AddAttribute(2, "role", "option");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "typeahead-option-col-1");
            builder.OpenComponent<Chip>(5);
            // The Id is converted with ToString, so the chip shows whatever that type's ToString
            // returns.
            builder.AddAttribute(6, "Text", Item.Id.ToString());
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(7, "\r\n  ");
            builder.OpenElement(8, "div");
            // Only the name column carries the truncate class in addition to its column class.
            builder.AddAttribute(9, "class", "typeahead-option-col-2 truncate");
            builder.AddContent(10, Item.Name);
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
