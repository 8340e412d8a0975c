using GalleTec.Protocols.SepProtocol.Peripheral.Master;

namespace ObroRio.OssAccess.Domain.Communication;

/// <summary>
/// A component search of the peripheral: whether a component took the medium, its UID on the bus
/// (its InterCom address) and the settings that connect to it; Settings is null when none did.
/// </summary>
public record OssComponentSearchResult(bool ComponentFound, ulong Uid, ComponentConnectionSettingsOss Settings);
