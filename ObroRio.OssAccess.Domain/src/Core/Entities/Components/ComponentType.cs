namespace ObroRio.OssAccess.Domain.Core.Entities.Components;

public enum ComponentType
{
    /// <summary>
    /// Zero is also the default when no type is given.
    /// </summary>
    None = 0,

    OLK = 0x01,
    OLA = 0x02,
    OLS = 0x03,
    ONK = 0x04,
    ODH = 0x05,

    OEG = 0x06,
    ODK = 0x07,
    ODG = 0x08,

    /// <summary>
    /// The names the views, filters and the device code use: the hardware families, the kinds of
    /// site element, and a firmware version too short to name a type.
    /// </summary>
    Knob = 0x09,
    ReaderPress,
    Polyboard,
    ReaderCompact,
    ReaderSecurity,
    ReaderSecurityAntenna,
    DigiGrip,
    SecurityFitting,
    MK2,
    Odk010001,
    AccessBoard,
    AccessPoint,
    DoorGroup,
    DoorLock,
    Gate,
    Interface,
    OperationBoard,
    Process,
    Reader,
    UnlockingBoard,
    Unknown
}
