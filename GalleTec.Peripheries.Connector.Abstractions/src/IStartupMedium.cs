namespace GalleTec.Peripheries.Connector.Abstractions;

/// <summary>
/// The medium registered at the peripheral; the application supplies its own type.
/// </summary>
public interface IStartupMedium
{
}
