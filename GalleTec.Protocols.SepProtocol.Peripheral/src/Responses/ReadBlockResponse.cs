/*
 * Reply to ReadBlock whose block bytes become Data; the base gets no fixed length.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class ReadBlockResponse : PeripheralResponseBase
    {
        public ReadBlockResponse() :
            base(CommandCode.ReadBlock)
        {
        }

        internal override void LoadPayload(CommandReader reader)
        {
            // Overwrites the whole telegram that the factory stored in Data with the bytes read
            // after the code byte.
            this.Data = reader.ReadBytes();
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(Data);
        }
    }
}
