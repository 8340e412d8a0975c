using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Reads the inserted card medium list
  /// </summary>
  public sealed class ReadInsertedMediumCodeCommand : ReadEnabledMediumCodeCommand
  {
    /// <summary>
    /// Default constructor
    /// </summary>
    public ReadInsertedMediumCodeCommand() : base()
    {
      // The start-code payload and range rule are inherited, and only the command code differs.
      Command = (byte) DeviceCommandResponseCode.ReadInsertedMediumCode;
    }
  }
}
