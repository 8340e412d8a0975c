/*
 * Card holds the settings for one card and passes itself down to its content as a cascading value,
 * so nested markup can read those settings and send clicks back through OnClick to the inherited
 * Execute. When no content is given, it supplies a default CardMarkup.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ObroRio.OssAccess.Domain.Core.ValueObjects;
using ObroRio.OssAccess.UI.Components;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.Card
{
    public class Card : CommandComponent, ICardParameters
    {
        [Parameter]
        public string? Class { get; set; }

        [Parameter]
        public string? HoverText { get; set; }

        [Parameter]
        public bool Header { get; set; }


        [Parameter]
        public Image? Image { get; set; }

        [Parameter]
        public string? Title { get; set; }

        [Parameter]
        public string? PreTitle { get; set; }


        [Parameter]
        public RenderFragment ChildContent { get; set; } = null!;

        protected override void OnParametersSet()
        {
            // This is checked on every parameter pass. The fallback CardMarkup gets no
            // CardTemplates, so its template slots render nothing.
            if (ChildContent == null)
            {
                ChildContent = new RenderFragment(builder =>
                {
                    builder.OpenComponent<CardMarkup>(0);
                    builder.CloseComponent();
                });
            }

            base.OnParametersSet();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // CardMarkup's cascading parameter is typed ICardParameters, which Card implements, so
            // this value reaches it.
            builder.OpenComponent<CascadingValue<Card>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)((builder2) =>
            {
                builder2.AddContent(0, ChildContent);
            }));
            builder.CloseComponent();
        }

        public void OnClick()
        {
            Execute();
        }
    }
}
