using System.Windows.Input;
using ObroRio.OssAccess.Presentation.Common.ViewModels;

namespace ObroRio.OssAccess.Presentation.Projects.ViewModels;

/// <summary>
/// Stellt die Card Projekte hinzufügen-Card dar
/// </summary>
/// <param name="CardTitle">Der Titel</param>
/// <param name="CardCommand">Der RoutedCommand</param>
public record CardProjectAddModel(string CardTitle, ICommand CardCommand) :
        CardModel("project add", null, false, null, CardTitle, null, CardCommand, null);
