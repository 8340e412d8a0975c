/*
 * Base card fields. Each parameter defaults to null or false, so derived records set only what
 * they need.
 */
namespace ObroRio.OssAccess.Presentation.Common.ViewModels;

public abstract record CardModel(
  string? CardClass = null,
  string? CardHoverText = null,
  bool CardHeader = false,
  Image? CardImage = null,
  string? CardTitle = null,
  string? CardPreTitle = null,
  ICommand? CardCommand = null,
  int? CardCommandParameter = null);
