/*
 * The device's IPv4 network mask, carried as a four-byte IPv4Field value.
 */
using System.Net;

namespace GalleTec.Protocols.Ddcp.Fields
{
    public class NetworkMaskField : IPv4Field
    {
        public NetworkMaskField(IPAddress value) : base(FieldType.NetworkMask, value)
        {
        }
    }
}
