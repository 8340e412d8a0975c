/*
 * Parses the generic reply returned for requests whose ResponseElement is Response. Success is
 * true only when the Result attribute equals 0, and Id and Description are null when absent.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets
{
    using System.Xml.Linq;

    public class Response : PacketBaseRx
    {
        public int Version { get; private set; }

        public string Id { get; private set; }

        public bool Success { get; private set; }

        public string Description { get; private set; }

        public Response(XElement data)
            : base(data)
        {
        }

        public override void Parse()
        {
            Version = (int)XData.Attribute("Version");
            Id = (string)XData.Attribute("Id");
            Success = (int)XData.Attribute("Result") == 0;
            Description = (string)XData.Attribute("Description");
        }
    }
}
