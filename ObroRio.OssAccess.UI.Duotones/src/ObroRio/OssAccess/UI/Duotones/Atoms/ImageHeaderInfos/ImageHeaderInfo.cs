using Microsoft.AspNetCore.Components.Rendering;

namespace ObroRio.OssAccess.UI.Duotones.Atoms.ImageHeaderInfos;

/// <summary>
/// A figure on an image header: an icon (Icon, IconSvg or Img) and its text (Text, Value, Label or
/// Title); the callers fill one of each.
/// </summary>
public interface IImageHeaderInfoItem
{
    string Text { get; }

    string Value { get; }

    string Label { get; }

    string Title { get; }

    string Icon { get; }

    string IconSvg { get; }

    string Img { get; }
}

public class ImageHeaderInfo : ComponentBase
{
    [Parameter]
    public IEnumerable<IImageHeaderInfoItem>? DataSource { get; set; }

    [Parameter]
    public bool Multiline { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "ul");
        builder.AddAttribute(1, "class", "image-header-info " + (Multiline ? "multiline" : ""));
        foreach (var item in DataSource ?? [])
        {
            builder.OpenElement(2, "li");
            builder.SetKey(item);
            var icon = item.Icon ?? item.IconSvg ?? item.Img;
            if (icon != null)
            {
                builder.OpenComponent<Svg>(3);
                builder.AddAttribute(4, "Type", "icon");
                builder.AddAttribute(5, "Name", icon);
                builder.CloseComponent();
            }
            builder.AddContent(6, item.Text ?? item.Value ?? item.Label ?? item.Title);
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
