using System;
using System.Security.Cryptography;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Log in command
  /// </summary>
  public sealed class LoginCommand : DeviceCommand
  {
    /// <summary>
    /// Gets the command with a default random value for the login token
    /// </summary>
    public static LoginCommand Default
    {
      get
      {
        var randomBytes = new byte[4];
        using (var random = RandomNumberGenerator.Create())
          random.GetBytes(randomBytes);
        // Masking clears the sign bit so the token lies in 0..int.MaxValue. For example, random
        // bytes FF FF FF FF give 0x7FFFFFFF.
        var random32 = BitConverter.ToInt32(randomBytes, 0) & int.MaxValue;
        return new LoginCommand {Login = (uint) random32};
      }
    }

    /// <summary>
    /// Login token / Random 32 bit login
    /// </summary>
    public uint Login
    {
      // The token reads the first 4 bytes little-endian. The default data length is 4 for this
      // reason.
      get { return EndianBitConverter.Little.ToUInt32(Data, 0); }
      set { EndianBitConverter.Little.CopyBytes(value, Data, 0); }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LoginCommand"/> class.
    /// </summary>
    public LoginCommand() : this(4)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LoginCommand"/> class.
    /// </summary>
    /// <param name="dataLength">Data length</param>
    public LoginCommand(int dataLength) : base(new byte[dataLength])
    {
      // The data length can differ from 4 when the command is decoded from a received payload.
      Command = (byte) DeviceCommandResponseCode.Login;
    }
  }
}
