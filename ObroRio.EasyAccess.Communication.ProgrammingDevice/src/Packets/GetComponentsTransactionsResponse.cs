/*
 * Reads the component transactions in the reply as pairs of component number and raw bytes, one
 * per ComponentTransaction element in document order, leaving the bytes undecoded.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets;

    public class GetComponentsTransactionsResponse : PacketBaseRx, IPacketParser
    {
        public int Version { get; private set; }

        public IList<Tuple<int, byte[]>> BinaryEvents { get; private set; }

        public GetComponentsTransactionsResponse(XElement data)
            : base(data)
        {
        }

        public override void Parse()
        {
            Version = (int)XData.Attribute("Version");

            BinaryEvents = new List<Tuple<int, byte[]>>();
            foreach (XElement binaryDataElement in XData.Elements("ComponentTransaction"))
            {
                int cylinderNumber = (int)binaryDataElement.Attribute("Component");
                // The element text is base64. Invalid text throws FormatException, leaving
                // BinaryEvents with only the entries read so far.
                byte[] binaryData = Convert.FromBase64String(binaryDataElement.Value);
                BinaryEvents.Add(new Tuple<int, byte[]>(cylinderNumber, binaryData));
            }
        }
    }
}
