/*
 * Card data with the fixed class "site", the header on and no pre-title; ImageHeaderInfo and
 * DescriptionList are held here only and not passed to the base.
 */
namespace ObroRio.OssAccess.Presentation.Common.ViewModels;

public record CardSiteModel(
  string? CardHoverText,
  Image CardImage,
  string? CardTitle,
  IEnumerable<IImageHeaderInfoItem>? ImageHeaderInfo,
  IEnumerable<DescriptionListItem>? DescriptionList,
  ICommand? CardCommand,
  int? CardCommandParameter) :
  CardModel(
    CardClass: "site",
    CardHoverText,
    CardHeader:true,
    CardImage,
    CardTitle,
    CardPreTitle: null,
    CardCommand,
    CardCommandParameter);
