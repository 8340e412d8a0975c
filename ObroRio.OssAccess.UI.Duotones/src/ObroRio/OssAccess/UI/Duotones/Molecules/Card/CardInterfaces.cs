using ObroRio.OssAccess.Domain.Core.ValueObjects;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.Card;

/// <summary>
/// What a Card cascades to its markup.
/// </summary>
public interface ICardParameters
{
    string? Class { get; }

    string? HoverText { get; }

    bool Header { get; }

    Image? Image { get; }

    string? Title { get; }

    string? PreTitle { get; }

    void OnClick();
}

/// <summary>
/// The sections a card template supplies to the card markup.
/// </summary>
public interface ICardTemplates
{
    RenderFragment? RenderImageHeaderInfo();

    RenderFragment? RenderContent();

    RenderFragment? RenderStatusBadge();
}
