/*
 * Decodes a software-version reply into an IP address, several short version fields and two text
 * fields. GetVersionString joins four of them into a single line.
 */
namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Vnt
{
    public class SoftwareVersionResponse : VntCommandResponse
    {
        public System.Net.IPAddress IpAddress { get; private set; }
        public string AcuVersion { get; private set; }
        public string AcuRevision { get; private set; }
        public string VntVersion { get; private set; }
        public string VntRevision { get; private set; }
        public string PacketVersion { get; private set; }
        public string ProductionDate { get; private set; }
        public string AdditionalInfo { get; private set; }

        public SoftwareVersionResponse(string operationName, string dataString)
            : base(operationName, dataString, true)
        {

        }

        protected override void ParseData()
        {
            // The fields are consumed strictly in sequence. The address comes first, five
            // ReadChars values follow, and two ReadString values come last, so this order must
            // match the payload.
            IpAddress = ReadAddress();
            AcuVersion = ReadChars();
            AcuRevision = ReadChars();
            VntVersion = ReadChars();
            VntRevision = ReadChars();
            PacketVersion = ReadChars();
            ProductionDate = ReadString();
            AdditionalInfo = ReadString();
        }

        public string GetVersionString()
        {
            // Joins the four fields with single spaces. A field that was never parsed is null and
            // shows as an empty string, which leaves extra spaces.
            return string.Format("{0} {1} {2} {3}", AcuVersion, AcuRevision, VntVersion, VntRevision);
        }

    }
}
