/*
 * The device's IPv4 address, carried as a four-byte IPv4Field value.
 */
using System.Net;

namespace GalleTec.Protocols.Ddcp.Fields
{
    public class IpAddressField : IPv4Field
    {
        public IpAddressField(IPAddress value) : base(FieldType.IpAddress, value)
        {
        }
    }
}
