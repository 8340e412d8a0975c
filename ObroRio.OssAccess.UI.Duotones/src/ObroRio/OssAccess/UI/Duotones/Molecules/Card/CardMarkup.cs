/*
 * Renders the visible card from the settings cascaded by an enclosing Card: a clickable outer div,
 * an optional header with an image, and a body with the title and template slots. Layout and text
 * come from Parameters. The status badge, header info and main content come from CardTemplates,
 * and each is skipped when CardTemplates is null.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using ObroRio.OssAccess.Domain.Core.ValueObjects;
using ObroRio.OssAccess.UI.Duotones.Atoms;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.Card
{
    public class CardMarkup : ComponentBase
    {

        [CascadingParameter]
        public ICardParameters? Parameters { get; set; }

        [Parameter]
        public ICardTemplates CardTemplates { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Outside a Card nothing is cascaded, so the component renders nothing at all.
            if (Parameters == null)
            {
                return;
            }

            builder.OpenElement(0, "div");
            // Class is added after a space: "featured" gives "card featured", and null gives "card
            // ".
            builder.AddAttribute(1, "class", "card " + Parameters.Class);
            // A click anywhere in the card calls the cascaded OnClick. The callback's receiver is
            // this component, so this component is the one re-rendered afterwards.
            builder.AddAttribute<MouseEventArgs>(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(Parameters.OnClick)));

            if (Parameters.Header)
            {
                builder.OpenElement(3, "header");
                builder.AddAttribute(4, "class", "card-header");
                builder.AddAttribute(5, "data-hover-text", Parameters.HoverText);
                builder.AddContent(6, CardTemplates?.RenderImageHeaderInfo());
                // The image wrapper sits inside the header element, so it also needs Header to be
                // true. The card title is used as the image's alt text.
                if (Parameters.Image != null)
                {
                    builder.OpenElement(7, "div");
                    builder.AddAttribute(8, "class", "card-image-wrapper");
                    builder.OpenComponent<Img>(9);
                    builder.AddAttribute(10, "ImageSource", (ImageSource?)Parameters.Image.ImageSource);
                    builder.AddAttribute(11, "Name", Parameters.Image.ImagePath);
                    builder.AddAttribute(12, "ContentType", Parameters.Image.ContentType);
                    builder.AddAttribute(13, "Alt", Parameters.Title);
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "card-body");
            builder.AddContent(16, CardTemplates?.RenderStatusBadge());
            builder.AddMarkupContent(17, "\r\n\r\n     \r\n            ");
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "card-title");
            if (Parameters.PreTitle != null)
            {
                builder.OpenElement(20, "span");
                builder.AddAttribute(21, "class", "card-pre-title");
                builder.AddContent(22, Parameters.PreTitle);
                builder.CloseElement();
            }
            if (Parameters.Title != null)
            {
                builder.OpenElement(23, "h3");
                builder.AddContent(24, Parameters.Title);
                builder.CloseElement();
            }
            else
            {
                // With no title, a non-breaking space still gives the title row an h3 with content
                // rather than leaving it empty.
                builder.AddMarkupContent(25, "<h3>&nbsp;</h3>");
            }
            builder.CloseElement();
            builder.AddMarkupContent(26, "\r\n            \r\n\r\n            ");
            builder.AddContent(27, CardTemplates?.RenderContent());
            builder.CloseElement();
            builder.CloseElement();
        }

    }
}
