/*
 * Requests the device battery state. The command carries no payload of its own and only sets the
 * ReadBatteryState command code.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// ReadBatteryStateCommand class
  /// </summary>
  public sealed class ReadBatteryStateCommand : DeviceCommand
  {
    /// <summary>
    /// ReadBatteryStateCommand constructor
    /// </summary>
    public ReadBatteryStateCommand()
    {
      // The command code is the only field this command sets.
      Command = (byte)DeviceCommandResponseCode.ReadBatteryState;
    }
  }
}
