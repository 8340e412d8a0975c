namespace ObroRio.EasyAccess.Data.Model.Common
{
    using System.ComponentModel.DataAnnotations.Schema;

    [ComplexType]
    public class IpAddress
    {
        public PcInterface PcInterface { get; set; }

        public string Ip { get; set; }

        public int Port { get; set; }

        public string DefaultGateway { get; set; }

        public string SubnetMask { get; set; }

        public IpAddress()
        {
            this.PcInterface = PcInterface.Lan;
            this.Ip = "0.0.0.0";
            this.Port = 2000;
            this.DefaultGateway = "0.0.0.0";
            this.SubnetMask = "0.0.0.0";
        }
    }
}
