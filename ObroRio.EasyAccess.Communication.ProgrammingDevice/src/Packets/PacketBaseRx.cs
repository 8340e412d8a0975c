/*
 * Base for reply packets: it holds the reply element, exposes its local name, and leaves field
 * reading to each subclass's Parse, which must run before parsed properties are read.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets
{
    using System.Xml.Linq;

    public abstract class PacketBaseRx : IPacketParser
    {
        public string ElementName
        {
            get { return XData.Name.LocalName; }
        }

        protected XElement XData { get; private set; }

        public PacketBaseRx(XElement data)
        {
            XData = data;
        }

        public abstract void Parse();

        public override string ToString()
        {
            return XData.ToString();
        }
    }
}
