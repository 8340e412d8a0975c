/*
 * Builds the request for the component transaction records held by the device for one facility,
 * sending only version and facility code, with its reply matched by the
 * GetComponentsTransactionsResponse element name.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets
{
    using System;
    using System.Xml.Linq;
    using GalleTec.Utility.Core;

    public class GetComponentsTransactions : PacketBaseTx
    {
        public override string ResponseElement
        {
            get { return "GetComponentsTransactionsResponse"; }
        }

        public override string ResponseSubElement
        {
            get { return null; }
        }

        public GetComponentsTransactions(int companyCode)
        {
            XData.Add(new XElement("GetComponentsTransactions",
                new XAttribute("Version", VersionNumber),
                new XAttribute("Facility", companyCode)));
        }
    }
}
