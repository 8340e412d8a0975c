namespace ObroRio.OssAccess.Presentation.Projects.ViewModels;

/// <summary>
/// A form model that tells when its edit context changes and takes field changes.
/// </summary>
public interface INotifiableEditContextModel
{
    event Action OnEditContextChangedEvent;

    object EditContext { get; }

    void OnEditContextFieldChanged();
}
