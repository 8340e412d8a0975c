using System.Collections.Generic;
using System.Windows.Input;
using ObroRio.OssAccess.Domain.Core.ValueObjects;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.UI.Duotones.Atoms.ImageHeaderInfos;

namespace ObroRio.OssAccess.Presentation.Projects.ViewModels;

/// <summary>
/// Stellt die Projektkarte dar
/// </summary>
public record CardProjectModel : CardModel
{
    /// <summary>
    /// Erstellt die Projektkarte; die Argumente folgen der Reihenfolge von Deconstruct
    /// </summary>
    public CardProjectModel(bool available, string? actionText, Image? image, string title, string? badgeText,
        string? status, bool disabled, IEnumerable<string>? statusDescription,
        IEnumerable<IImageHeaderInfoItem>? imageHeaderInfoItems, IEnumerable<DescriptionListItem>? descriptionListItems,
        ICommand cardAction, int? projectId, bool? otherMode)
        : base("project", actionText, true, image, title, badgeText, cardAction, projectId)
    {
        HasStamp = available;
        StatusBadgeIcon = status;
        StatusBadgeDisabled = disabled;
        StatusBadgeToolTipContent = statusDescription;
        ImageHeaderInfo = imageHeaderInfoItems;
        DescriptionList = descriptionListItems;
        Disabled = otherMode;
    }

    /// <summary>
    /// Ruft einen Wert ab oder legt diesen fest, der gibt an, ob die Karte ein Stempel hat
    /// </summary>
    public bool HasStamp { get; init; }

    /// <summary>
    /// Ruft den Wert ab oder legt diesen fest, der das Bagde-Icon angibt.
    /// </summary>
    public string? StatusBadgeIcon { get; init; }

    /// <summary>
    /// Ruft einen Wert ab oder legt diesen fest, der angibt, ob das Bagde deaktiviert ist.
    /// </summary>
    public bool StatusBadgeDisabled { get; init; }

    /// <summary>
    /// Ruft den Wert ab oder legt diesen fest, der den Badge-Tooltipinhalt festlegt
    /// </summary>
    public IEnumerable<string>? StatusBadgeToolTipContent { get; init; }

    /// <summary>
    /// Ruft ein Wert ab oder legt diesen fest, der die Eigenschaften der Card-Beschreibungsliste
    /// </summary>
    public IEnumerable<DescriptionListItem>? DescriptionList { get; init; }

    /// <summary>
    /// Ruft ein Wert ab oder legt diesen fest, der angibt das die Card deaktiviert ist
    /// </summary>
    public bool? Disabled { get; init; }

    /// <summary>
    /// Ruft ein Wert ab oder legt diesen mit den ImageHeader-Overlay-Items fest
    /// </summary>
    public IEnumerable<IImageHeaderInfoItem>? ImageHeaderInfo { get;  set; }

    /// <summary>
    /// Zerlegt die Projektkarte in ihre Bestandteile
    /// </summary>
    public void Deconstruct(out bool HasStamp, out string? CardHoverText, out Image? CardImage, out string CardTitle,
        out string? CardPreTitle, out string? StatusBadgeIcon, out bool StatusBadgeDisabled,
        out IEnumerable<string>? StatusBadgeToolTipContent, out IEnumerable<IImageHeaderInfoItem>? ImageHeaderInfo,
        out IEnumerable<DescriptionListItem>? DescriptionList, out ICommand CardCommand, out int? CardCommandParameter,
        out bool? Disabled)
    {
        // Callers deconstruct by position, so the order of the out parameters is the contract.
        // Swapping two bool or two string? slots still compiles but hands callers the wrong
        // values.
        HasStamp = this.HasStamp;
        // The out parameters shadow the property names, so the this. and base. qualifiers are
        // required to read the properties. Hover text, image, titles, command and parameter come
        // from CardModel.
        CardHoverText = base.CardHoverText;
        CardImage = base.CardImage;
        CardTitle = base.CardTitle;
        CardPreTitle = base.CardPreTitle;
        StatusBadgeIcon = this.StatusBadgeIcon;
        StatusBadgeDisabled = this.StatusBadgeDisabled;
        StatusBadgeToolTipContent = this.StatusBadgeToolTipContent;
        // ImageHeaderInfo has a public setter, so this returns whatever sequence is assigned at
        // the time of the call.
        ImageHeaderInfo = this.ImageHeaderInfo;
        DescriptionList = this.DescriptionList;
        CardCommand = base.CardCommand;
        CardCommandParameter = base.CardCommandParameter;
        Disabled = this.Disabled;
    }
}
