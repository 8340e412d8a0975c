/*
 * Reads the medium events in the reply as pairs of medium code and raw bytes, one per MediumEvent
 * element in document order, leaving the bytes undecoded. Parse must run before BinaryEvents is
 * read.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets;

    public class GetMediaEventsResponse : PacketBaseRx, IPacketParser
    {
        public int Version { get; private set; }

        public IList<Tuple<int, byte[]>> BinaryEvents { get; private set; }

        public GetMediaEventsResponse(XElement data)
            : base(data)
        {
        }

        public override void Parse()
        {
            Version = (int)XData.Attribute("Version");

            BinaryEvents = new List<Tuple<int, byte[]>>();
            foreach (XElement binaryDataElement in XData.Elements("MediumEvent"))
            {
                int mediumCode = (int)binaryDataElement.Attribute("Medium");
                // The text is base64, and invalid text throws FormatException partway through the
                // loop.
                byte[] binaryData = Convert.FromBase64String(binaryDataElement.Value);
                BinaryEvents.Add(new Tuple<int, byte[]>(mediumCode, binaryData));
            }
        }
    }
}
