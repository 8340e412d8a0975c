/*
 * The device's gateway, carried as a four-byte IPv4Field value.
 */
using System.Net;

namespace GalleTec.Protocols.Ddcp.Fields
{
    public class GatewayField : IPv4Field
    {
        public GatewayField(IPAddress value) : base(FieldType.Gateway, value)
        {
        }
    }
}
