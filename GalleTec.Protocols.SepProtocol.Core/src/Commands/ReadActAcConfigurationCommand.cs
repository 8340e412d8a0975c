using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Reads the ACT-AC configuration
  /// </summary>
  public sealed class ReadActAcConfigurationCommand : DeviceCommand
  {
    /// <summary>
    /// Default constructor
    /// </summary>
    public ReadActAcConfigurationCommand()
    {
      Command = (byte) DeviceCommandResponseCode.ReadActAcConfiguration;
    }
  }
}
