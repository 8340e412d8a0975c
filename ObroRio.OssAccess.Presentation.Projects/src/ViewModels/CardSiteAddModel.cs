using System.Windows.Input;
using ObroRio.OssAccess.Presentation.Common.ViewModels;

namespace ObroRio.OssAccess.Presentation.Projects.ViewModels;

/// <summary>
/// Stellt die Card Standorte hinzufügen-Card dar
/// </summary>
/// <param name="CardTitle">Der Titel</param>
/// <param name="CardCommand">Der RoutedCommand</param>
/// <param name="CardCommandParameter">Das zu übergebene Command-Parameter</param>
public record CardSiteAddModel(string CardTitle, ICommand CardCommand, int? CardCommandParameter) :
    CardModel("site add", null, false, null, CardTitle, null, CardCommand, CardCommandParameter);
