/*
 * Base for request packets: it starts an XML document with a UTF-8 declaration, each subclass
 * constructor adds the root element, and later Add methods append under that root.
 * ProcessResponseLocator uses ResponseElement to pick the reply processor.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets
{
    using System;
    using System.Xml.Linq;

    public abstract class PacketBaseTx
    {
        protected const int VersionNumber = 1;

        public abstract string ResponseElement { get; }

        public abstract string ResponseSubElement { get; }

        /// <summary>
        /// Reads Root, so it works only after a subclass constructor has added the root element.
        /// </summary>
        public string ElementName
        {
            get { return XData.Root.Name.LocalName; }
        }

        public XDocument XData { get; private set; }

        public bool IgnoreProcessing { get; set; }

        protected PacketBaseTx()
        {
            XData = new XDocument(
                new XDeclaration("1.0", "utf-8", "yes"));
        }

        public override string ToString()
        {
            return XData.ToString();
        }

        private Action<object> success = o => { };
        private Action<object> failure = o => { };
    }
}
