namespace ObroRio.OssAccess.Core.Events;

/// <summary>
/// Represents the type of update that occurred within an application.
/// </summary>
public enum UpdateTypes
{
    /// <summary>
    /// Some aspect of a peripheral was updated
    /// </summary>
    Peripheral,
    /// <summary>
    /// Some aspect of a component was updated.
    /// </summary>
    Component,
    /// <summary>
    /// Some aspect of the application was updated.
    /// </summary>
    Application,

    /// <summary>
    /// The names the updaters and views use: the Jarvis (the peripheral device) and the remote
    /// component.
    /// </summary>
    PERIPHERAL = Peripheral,
    PeripheralUpdate = Peripheral,
    Device = Peripheral,
    Remote = Component
}
