using GalleTec.Utility.Core.Converter;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Sets the operation mode
  /// </summary>
  public sealed class EnableProCommand : DeviceCommand
  {
    /// <summary>
    /// Layout is facility code in bytes 0–1, system code in byte 2 and login level in byte 3.
    /// </summary>
    private const int _systemCodeIndex = 2;
    private const int _loginLevelIndex = 3;

    /// <summary>
    /// Gets the command with default values
    /// </summary>
    public static EnableProCommand Default
    {
      // Default uses facility code 5555 and system code 15. The level stays at Service, as set by
      // the constructor.
      get { return new EnableProCommand {FacilityCode = 5555, SystemCode = 15}; }
    }

    public ushort FacilityCode
    {
      get { return EndianBitConverter.Little.ToUInt16(Data, 0); }
      set { EndianBitConverter.Little.CopyBytes(value, Data, 0); }
    }

    /// <summary>
    /// System code
    /// </summary>
    public byte SystemCode
    {
      get { return Data[_systemCodeIndex]; }
      set { Data[_systemCodeIndex] = value; }
    }

    /// <summary>
    /// Operation mode / Login level
    /// </summary>
    public LoginLevel Level
    {
      get { return (LoginLevel) Data[_loginLevelIndex]; }
      set { Data[_loginLevelIndex] = (byte) value; }
    }

    /// <summary>
    /// Initializes the EnableProCommand with default values
    /// </summary>
    public EnableProCommand()
      : base(new byte[4])
    {
      Command = (byte) DeviceCommandResponseCode.EnablePro;
      // Without this assignment byte 3 would stay zero, so a fresh command always requests the
      // Service level.
      Level = LoginLevel.Service;
    }
  }
}
