/*
 * Turns a received byte frame into a typed DeviceCommand object. The public byte-array overload
 * strips a two-byte little-endian target and a one-byte command code, then hands the rest to the
 * code-based overload. That overload routes the two extension codes to sub-command factories keyed
 * by the first payload byte, and sends every other code to the main switch. Each branch returns a
 * freshly constructed command. The shared tail then copies the payload into that command's Data
 * buffer, cut to the buffer's size, so the typed properties of each command read their fields from
 * the copied bytes.
 */
using System;
using GalleTec.Utility.Core.Converter;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium.Legacy;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Peripherie;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Factory for creating all kinds of device commands
  /// </summary>
  public static class DeviceCommandFactory
  {
    /// <summary>
    /// Creates a command from a byte array
    /// </summary>
    /// <param name="data">Data to use</param>
    /// <param name="offset">Starting index to take data from</param>
    /// <param name="length">Number of bytes</param>
    /// <returns>Instance of a command</returns>
    public static DeviceCommand CreateCommand(byte[] data, int offset, int length)
    {
      // The frame starts with the target as a little-endian 16-bit value, so bytes 0x34 0x12 give
      // target 0x1234; length counts these header bytes too, and the frame needs at least three
      // bytes.
      var target = EndianBitConverter.Little.ToUInt16(data, offset);
      // The offset moves forward and the length shrinks in step, so both keep describing only what
      // is left. With offset 0 and length 10, this line gives offset 2 and length 8, and the next
      // step gives offset 3 and length 7.
      offset += 2; length -= 2;
      var commandCode = data[offset];
      offset++; length--;

      // The raw byte is cast to the enum without checking it. A value with no matching case falls
      // through to CreateDeviceCommand and throws ArgumentOutOfRangeException there.
      var cmd = CreateCommand((DeviceCommandResponseCode)commandCode, data, offset, length);
      // Target is set only after creation and payload copying, so it overwrites any target a
      // constructor may have set.
      cmd.Target = target;
      return cmd;
    }
    /// <summary>
    /// Creates a command from a byte array
    /// </summary>
    /// <param name="commandCode">Command-type to create</param>
    /// <param name="data">Data to use</param>
    /// <param name="offset">Starting index to take data from</param>
    /// <param name="length">Number of bytes</param>
    /// <returns>Instance of a command</returns>
    /// <exception cref="ArgumentOutOfRangeException">Command byte is unknown</exception>
    public static DeviceCommand CreateCommand(DeviceCommandResponseCode commandCode, byte[] data, int offset, int length)
    {
      // Each branch assigns this variable, and the shared copy below then fills its Data.
      DeviceCommand command;

      // Only the two extension codes need a second dispatch level; every other code is resolved
      // from the command byte alone.
      switch (commandCode)
      {
        case DeviceCommandResponseCode.PeripherieExtensionCommand:
          // The sub-command is read from the first payload byte, but offset is not moved past it.
          // The copy below therefore also places that sub-command byte at Data[0]. This line needs
          // length of at least 1.
          command = CreatePeripherieExtensionCommand((PeripherieSubCommandResponseCode)data[offset], data, offset, length);
          break;

        case DeviceCommandResponseCode.MediumExtensionCommand:
          // The medium sub-command is read in the same way as the peripherie one, from the
          // unconsumed first payload byte.
          command = CreateMediumExtensionCommand((MediumSubCommandResponseCode)data[offset], data, offset, length);
          break;

        default:
          // For plain commands, data and length are passed through because a few cases depend on
          // them: the first payload byte, or a buffer sized from the length.
          command = CreateDeviceCommand(commandCode, data, offset, length);
          break;
      }

      // The copy takes the smaller of the payload length and the command's buffer size. With
      // EnableCommand's 3-byte buffer and a 5-byte payload, only 3 bytes are copied. With a 2-byte
      // payload to EnableProCommand, Data[3] keeps the Service level its constructor set. Login
      // and UpdateFrames size their buffers from length, so they receive the whole payload.
      Array.Copy(data, offset, command.Data, 0, Math.Min(length, command.Data.Length));
      return command;
    }

    /// <summary>
    /// Creates a card medium command from a byte array
    /// </summary>
    /// <param name="command">Command-type to create</param>
    /// <param name="data">Data to use</param>
    /// <param name="offset">Starting index to take data from</param>
    /// <param name="length">Number of bytes</param>
    /// <returns>Instance of a command</returns>
    /// <exception cref="ArgumentOutOfRangeException">Command byte is unknown</exception>
    private static DeviceCommand CreateDeviceCommand(DeviceCommandResponseCode command, byte[] data, int offset, int length)
    {
      // The command code maps one to one onto a new instance, with two exceptions:
      // WriteTimeZoneDate, which also looks at the payload, and the two cases that size their
      // buffer from length.
      switch (command)
      {
        case DeviceCommandResponseCode.Enable:
          return new EnableCommand();

        case DeviceCommandResponseCode.Login:
          // The buffer is sized to the received payload length rather than the default 4 bytes, so
          // a longer or shorter login payload is copied whole.
          return new LoginCommand(length);

        case DeviceCommandResponseCode.EnablePro:
          return new EnableProCommand();

        case DeviceCommandResponseCode.Eot:
          return new EotCommand();

        case DeviceCommandResponseCode.ComponentReadIdn:
          return new ComponentReadIdnCommand();

        case DeviceCommandResponseCode.Init:
          return new InitCommand();

        case DeviceCommandResponseCode.EraseInitPattern:
          return new EraseInitPatternCommand();

        case DeviceCommandResponseCode.WriteKeyTalSetup:
          return new WriteKeyTalSetupCommand();

        case DeviceCommandResponseCode.ReadKeyTalSetup:
          return new ReadKeyTalSetupCommand();

        case DeviceCommandResponseCode.WriteKeyScListSetup:
          return new WriteKeyScListSetupCommand();

        case DeviceCommandResponseCode.WriteSoftwareConfiguration:
          return new WriteSoftwareConfigurationCommand();

        case DeviceCommandResponseCode.ReadSoftwareConfiguration:
          return new ReadSoftwareConfigurationCommand();

        case DeviceCommandResponseCode.ReadActAcConfiguration:
          return new ReadActAcConfigurationCommand();

        case DeviceCommandResponseCode.EnableMediumCode:
          return new EnableMediumCodeCommand();

        case DeviceCommandResponseCode.DisableMediumCode:
          return new DisableMediumCodeCommand();

        case DeviceCommandResponseCode.ReadEnabledMediumCode:
          return new ReadEnabledMediumCodeCommand();

        case DeviceCommandResponseCode.ReadFreePassMode:
          return new ReadFreePassModeCommand();

        case DeviceCommandResponseCode.WriteFreePassMode:
          return new WriteFreePassModeCommand();

        case DeviceCommandResponseCode.InsertMediumCode:
          return new InsertMediumCodeCommand();

        case DeviceCommandResponseCode.RemoveMediumCode:
          return new RemoveMediumCodeCommand();

        case DeviceCommandResponseCode.EnableDoorGroup:
          return new EnableDoorGroupCommand();

        case DeviceCommandResponseCode.DisableDoorGroup:
          return new DisableDoorGroupCommand();

        case DeviceCommandResponseCode.ReadDoorGroupList:
          return new ReadDoorGroupListCommand();

        case DeviceCommandResponseCode.ReadTal:
          return new ReadTalCommand();

        case DeviceCommandResponseCode.ReadTalContinue:
          return new ReadTalContinueCommand();

        case DeviceCommandResponseCode.ReadTalSetup:
          return new ReadTalSetupCommand();

        case DeviceCommandResponseCode.WriteTalSetup:
          return new WriteTalSetupCommand();

        case DeviceCommandResponseCode.EraseTal:
          return new EraseTalCommand();

        case DeviceCommandResponseCode.WriteSpecialTA:
          return new WriteSpecialTACommand();

        case DeviceCommandResponseCode.ReadTACount:
          return new ReadTACountCommand();

        case DeviceCommandResponseCode.ReadDateTime:
          return new ReadDateTimeCommand();

        case DeviceCommandResponseCode.WriteDateTime:
          return new WriteDateTimeCommand();

        case DeviceCommandResponseCode.ReadParameter:
          return new ReadParameterCommand();

        case DeviceCommandResponseCode.WriteParameter:
          return new WriteParameterCommand();

        case DeviceCommandResponseCode.WriteJobNumber:
          return new WriteJobNumberCommand();

        case DeviceCommandResponseCode.ReadJobNumber:
          return new ReadJobNumberCommand();

        case DeviceCommandResponseCode.ReadBuildInfo:
          return new ReadBuildInfoCommand();

        case DeviceCommandResponseCode.WriteTimeZoneDate:
          // The first payload byte selects the variant. A value below 9, for example 3, yields
          // WriteTimeZoneZonesCommand, while 9 or above yields WriteTimeZoneDateCommand. This line
          // also reads data[offset], so the payload must not be empty.
          if (data[offset] < 9)
            return new WriteTimeZoneZonesCommand();

          return new WriteTimeZoneDateCommand();

        case DeviceCommandResponseCode.WriteCommunicationStatus:
          return new WriteCommunicationStatusCommand();

        case DeviceCommandResponseCode.WriteTimeZoneStatus:
          return new WriteTimeZoneStatusCommand();

        case DeviceCommandResponseCode.EnableSc:
          return new EnableScCommand();

        case DeviceCommandResponseCode.DisableSc:
          return new DisableScCommand();

        case DeviceCommandResponseCode.EraseScList:
          return new EraseScListCommand();

        case DeviceCommandResponseCode.SelectMedium:
          return new SelectMediumCommand();

        case DeviceCommandResponseCode.WriteVisionMutationNumber:
          return new WriteVisionMutationNumberCommand();

        case DeviceCommandResponseCode.WriteMediumStatus2:
          return new WriteMediumStatus2Command();

        case DeviceCommandResponseCode.ReadCounters:
          return new ReadCountersCommand();

        case DeviceCommandResponseCode.WriteEventSegmentConfiguration:
          return new WriteEventSegmentConfigurationCommand();

        case DeviceCommandResponseCode.ReadEventSegmentConfiguration:
          return new ReadEventSegmentConfigurationCommand();

        case DeviceCommandResponseCode.ReadLegicOSVersion:
          return new ReadLegicOSVersionCommand();

        case DeviceCommandResponseCode.ReadSerialNumber:
          return new ReadSerialNumberCommand();

        case DeviceCommandResponseCode.WriteSerialNumber:
          return new WriteSerialNumberCommand();

        case DeviceCommandResponseCode.ReadBootloaderInfo:
          return new ReadBootloaderInfoCommand();

        case DeviceCommandResponseCode.ReadHolidayList:
          return new ReadHolidayListCommand();

        case DeviceCommandResponseCode.WriteSingleHoliday:
          return new WriteSingleHolidayCommand();

        case DeviceCommandResponseCode.WriteHolidayRange:
          return new WriteHolidayRangeCommand();

        case DeviceCommandResponseCode.EraseHolidayList:
          return new EraseHolidayListCommand();

        case DeviceCommandResponseCode.ReadHolidayListContinue:
          return new ReadHolidayListContinueCommand();

        case DeviceCommandResponseCode.WriteHolidayListContinue:
          // This code is created as the FocusPro holiday-list-continue command class.
          return new WriteHolidayFocusProListContinueCommand();

        case DeviceCommandResponseCode.ReadSummerWinterTimeStatus:
          return new ReadSummerWinterTimeStatusCommand();

        case DeviceCommandResponseCode.WriteSummerWinterTimeStatus:
          return new WriteSummerWinterTimeStatusCommand();

        case DeviceCommandResponseCode.ReadSummerWinterTimeDate:
          return new ReadSummerWinterTimeDateCommand();

        case DeviceCommandResponseCode.WriteOperationLEDMode:
          return new WriteOperationLEDModeCommand();

        case DeviceCommandResponseCode.ReadOperationLEDMode:
          return new ReadOperationLEDModeCommand();

        case DeviceCommandResponseCode.UpdateSoftware:
          return new UpdateSoftwareCommand();

        case DeviceCommandResponseCode.UpdateEraseFlash:
          return new UpdateEraseFlashCommand();

        case DeviceCommandResponseCode.UpdateFrames:
          // As with Login, the buffer takes the payload length, so the whole update frame lands in
          // Data.
          return new UpdateFramesCommand(length);

        default:
          // Codes with no case end here, including some that have command classes of their own,
          // such as OpenDoor, EndBauzeit and ReadBatteryState. The exception names the code.
          throw new ArgumentOutOfRangeException("command", "Unknown command " + command.ToString());
      }
    }

    /// <summary>
    /// Creates a peripherie extension command from a byte array
    /// </summary>
    /// <param name="subCommand">Sub-command-type to create</param>
    /// <param name="data">Data to use</param>
    /// <param name="offset">Starting index to take data from</param>
    /// <param name="length">Number of bytes</param>
    /// <returns>Instance of a command</returns>
    /// <exception cref="ArgumentOutOfRangeException">Sub-command byte is unknown</exception>
    private static PeripherieCommandBase CreatePeripherieExtensionCommand(PeripherieSubCommandResponseCode subCommand, byte[] data, int offset, int length)
    {
      // Only the sub-command picks the class here; data, offset and length go unused, and the
      // caller fills Data afterwards.
      switch (subCommand)
      {
        case PeripherieSubCommandResponseCode.ReadIdentification:
          return new ReadIdentificationCommand();

        case PeripherieSubCommandResponseCode.SearchMedium:
          return new SearchMediumCommand();

        case PeripherieSubCommandResponseCode.DisconnectMedium:
          return new DisconnectMediumCommand();

        case PeripherieSubCommandResponseCode.SearchComponent:
          return new SearchComponentCommand();

        default:
          // An undefined sub-command byte throws here, and the exception propagates out of
          // CreateCommand.
          throw new ArgumentOutOfRangeException("subCommand", "Unknown Peripherie sub-command");
      }
    }

    /// <summary>
    /// Creates a card medium extension command from a byte array
    /// </summary>
    /// <param name="subCommand">Sub-command-type to create</param>
    /// <param name="data">Data to use</param>
    /// <param name="offset">Starting index to take data from</param>
    /// <param name="length">Number of bytes</param>
    /// <returns>Instance of a command</returns>
    /// <exception cref="ArgumentOutOfRangeException">Sub-command byte is unknown</exception>
    private static MediumCommandBase CreateMediumExtensionCommand(MediumSubCommandResponseCode subCommand, byte[] data, int offset, int length)
    {
      // Nearly every sub-command yields an empty instance for the caller to fill. WriteBlock is
      // the only case that reads the payload itself.
      switch (subCommand)
      {
        case MediumSubCommandResponseCode.ConnectSegment:
          return new ConnectSegmentCommand();

        case MediumSubCommandResponseCode.ReadBlock:
          return new ReadBlockCommand();

        case MediumSubCommandResponseCode.WriteBlock:
          // WriteBlock also carries its block bytes in MediumData, extracted here before the
          // common copy into Data.
          var writeBlockCommand = new WriteBlockCommand();
          // The first four payload bytes, starting with the sub-command byte, are skipped, and the
          // rest become the block data. A length of 20 gives 16 bytes of medium data, and a length
          // of 4 gives an empty array. A length below 4 makes the array size negative, and the
          // allocation throws.
          var dataBytes = new byte[length - 4];
          // The source begins four bytes past the unconsumed sub-command byte, matching the size
          // computed above.
          Array.Copy(data, offset + 4, dataBytes, 0, dataBytes.Length);
          writeBlockCommand.MediumData = dataBytes;
          return writeBlockCommand;

        case MediumSubCommandResponseCode.ReadMediumStatus:
          return new ReadMediumStatusCommand();

        case MediumSubCommandResponseCode.WriteEasyMediumStatus:
          return new WriteEasyMediumStatusCommand();

        case MediumSubCommandResponseCode.ReadSegmentStatus:
          return new ReadSegmentStatusCommand();

        case MediumSubCommandResponseCode.WriteSegmentStatus:
          return new WriteSegmentStatusCommand();

        case MediumSubCommandResponseCode.WriteStartEndDate:
          return new WriteStartEndDateCommand();

        case MediumSubCommandResponseCode.WriteValidation:
          return new WriteValidationCommand();

        case MediumSubCommandResponseCode.ReadEventStatus:
          return new ReadEventStatusCommand();

        case MediumSubCommandResponseCode.WriteEventStatus:
          return new WriteEventStatusCommand();

        case MediumSubCommandResponseCode.ReadMutationNumber:
          return new ReadMutationNumberCommand();

        case MediumSubCommandResponseCode.WriteMutationNumber:
          return new WriteMutationNumberCommand();

        case MediumSubCommandResponseCode.ReadMutationSegmentInfo:
          return new ReadMutationSegmentInfoCommand();

        case MediumSubCommandResponseCode.WriteMutationSegmentInfo:
          return new WriteMutationSegmentInfoCommand();

        case MediumSubCommandResponseCode.ReadTXPType:
          return new ReadTxpTypeCommand();

        case MediumSubCommandResponseCode.ReadSegmentLength:
          return new ReadSegmentLengthCommand();

        default:
          // An unknown medium sub-command throws with only the parameter name and no message text.
          throw new ArgumentOutOfRangeException("subCommand");
      }
    }
  }
}
