/*
 * Card data that turns the header on and leaves class and pre-title null; Initialized, StatusIcon
 * and DescriptionList are held here only and not passed to the base.
 */
namespace ObroRio.OssAccess.Presentation.Common.ViewModels;

public record CardComponentModel(
  bool Initialized,
  string StatusIcon,
  string? CardHoverText,
  Image CardImage,
  string? CardTitle,
  IEnumerable<DescriptionListItem>? DescriptionList,
  ICommand? CardCommand,
  int? CardCommandParameter) :
  CardModel(
    CardClass:null,
    CardHoverText,
    CardHeader:true,
    CardImage,
    CardTitle,
    CardPreTitle:null,
    CardCommand,
    CardCommandParameter);
