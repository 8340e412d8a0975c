/*
 * Base for outgoing device commands that holds a command code and payload bytes. Save serializes
 * them by writing the code and then calling SavePayload, the hook that subclasses override to lay
 * out their own payload.
 */
using System;
using GalleTec.Protocols.Utility;


namespace GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Commands
{
    public class DeviceCommandBase 
    {

        #region Constructor(s)

        public DeviceCommandBase(): this(new byte[0])
        {
          
        }

        /// <summary>
        /// Null data throws, while an empty array gives a command with no payload.
        /// </summary>
        public DeviceCommandBase(params byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            this.Data = data;
        }

        #endregion

        #region Properties



        public ushort Target { get; set; }
        public byte Command { get; protected set; }
        public byte[] Data { get; protected set; }


        #endregion

        #region Methods

        public override string ToString()
        {
            // For example, Command 5 on this type gives "DeviceCommandBase (0x05)".
            return string.Format("{0} (0x{1:X2})", GetType().Name, Command);
        }


        /// <summary>
        /// Target is not written here, and the code always precedes the payload.
        /// </summary>
        public CommandWriter Save()
        {
            var writer = new CommandWriter(2);

            writer.Write((int)Command, 8);
            SavePayload(writer);

            return writer;
        }


        protected virtual void SavePayload(CommandWriter writer)
        {
            writer.Write(Data);
        }

        #endregion

        
    }
}
