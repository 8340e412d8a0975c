namespace ObroRio.OssAccess.UI.Duotones.Molecules.Modales;

/// <summary>
/// The content of a delete prompt: the text the user has to type to confirm and an optional
/// description.
/// </summary>
public interface IDeleteContent
{
    string ValidationText { get; set; }

    string? Description { get; set; }
}
