/*
 * Builds device command objects from raw telegram bytes. A single shared factory maps each
 * response code to a command class found by naming convention. It creates a blank instance of that
 * class and lets it read its own payload through a command reader over the given byte range.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    using System.Collections.Generic;
    using System.Linq;
    using NLog;
    using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Commands;
    using GalleTec.Protocols.Utility;
    using GalleTec.Utility.Logging;

    public class DeviceCommandFactory : ICommandFactory
    {
        private static DeviceCommandFactory instance;

        private readonly Logger logger;

        private Dictionary<DeviceCommandResponseCode, System.Type> types = new Dictionary<DeviceCommandResponseCode, System.Type>();

        private DeviceCommandFactory()
        {
            this.logger = LogHelper.GetLogger(typeof(DeviceCommandFactory));

            var baseType = typeof(DeviceCommand);
            foreach (DeviceCommandResponseCode code in System.Enum.GetValues(typeof(DeviceCommandResponseCode)).Cast<DeviceCommandResponseCode>())
            {
                try
                {
                    // For a code named Foo this looks up FooCommand in DeviceCommand's namespace
                    // and assembly; with throwOnError false, a missing class is stored as a null
                    // entry instead of throwing.
                    this.types.Add(code, baseType.Assembly.GetType(baseType.Namespace + "." + code.ToString() + "Command", false));
                }
                catch (System.TypeLoadException ex)
                {
                    this.logger.Error(ex, string.Format("Unknown command code 0x{0:X2}", 0x00));
                }
            }
        }

        public static DeviceCommandFactory Instance 
        {
            get 
            {
                // The factory is created on first access and reused afterwards, so the reflection
                // scan runs once.
                if( instance == null)
                {
                    instance = new DeviceCommandFactory();
                }
                return instance;
            }
        }

        public DeviceCommand CreateCommand(DeviceCommandResponseCode commandCode, byte[] data, int offset, int? length = null)
        {
            var command = this.CreateEmptyCommand(commandCode);
            var reader = new CommandReader(data, offset, length);
            command.LoadPayload(reader);
            return command;
        }

        public IDeviceCommand CreateCommand(byte commandCode, byte[] data, int offset, int? length = null)
        {
            // A byte with no matching enum value has no dictionary key, so the lookup in
            // CreateEmptyCommand throws KeyNotFoundException.
            return this.CreateCommand((DeviceCommandResponseCode)commandCode, data, offset, length);
        }

        private DeviceCommand CreateEmptyCommand(DeviceCommandResponseCode command)
        {
            return (DeviceCommand)System.Activator.CreateInstance(this.types[command]);
        }
    }
}
