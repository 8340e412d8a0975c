using System;

using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Indications;
using GalleTec.Protocols.Utility;


namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams
{
    /// <summary>
    /// Can create a indication from its raw data.
    /// </summary>
    public class PeripheralIndicationFactory
    {
        /// <summary>
        /// Determines whether the specified command code is a indication.
        /// </summary>
        /// <param name="commandCode">The command code.</param>
        /// <returns>
        ///   <c>true</c> if the specified command code is indication; otherwise, <c>false</c>.
        /// </returns>
        public bool IsIndication(CommandCode commandCode)
        {
            // Must list the same codes CreateEmptyIndication handles, or CreateIndication will
            // throw for a code reported as an indication.
            switch (commandCode)
            {
                case  CommandCode.IndicateLegicLaunchStart:
                case CommandCode.IndicateLegicLaunchDone:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Creates the indication.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>IndicationBase.</returns>
        public PeripheralIndicationBase CreateIndication(byte[] data)
        {
            CommandReader reader = new CommandReader(data);
            // The first byte selects the indication type; the remaining bytes are the payload read
            // by LoadPayload.
            CommandCode commandCode = (CommandCode) reader.ReadByte();

            PeripheralIndicationBase response = this.CreateEmptyIndication(commandCode);
            response.LoadPayload(reader);

            return response;
        }
       
                
        private PeripheralIndicationBase CreateEmptyIndication(CommandCode responseCode)
        {
            switch (responseCode)
            {
                case CommandCode.IndicateLegicLaunchStart:
                    return new LegicLaunchStartIndication();
                case CommandCode.IndicateLegicLaunchDone:
                    return new LegicLaunchDoneIndication();
                default:
                    // Unknown codes fail here rather than producing an indication with an unread
                    // payload.
                    throw new ArgumentOutOfRangeException($"Unsupported indication code 0x{(int) responseCode:X2}");
            }
        }
    }
}
