/*
 * Checks the DDCP datagram codec. A set request encodes to fixed header and field bytes and
 * decodes back to the same typed fields. A response keeps its text and error fields while an
 * unknown field is skipped. Malformed datagrams and addresses raise FormatException.
 */
using System.Net;
using System.Text;
using GalleTec.Protocols.Ddcp;
using GalleTec.Protocols.Ddcp.Datagram;
using GalleTec.Protocols.Ddcp.Fields;
using Xunit;

namespace GalleTec.Tests.Ddcp;

public class DdcpDatagramTests
{
    /// <summary>
    /// A unicast device address, used as the target of both the request and the response.
    /// </summary>
    private static readonly DdcpAddress Device = DdcpAddress.Parse("02:00:00:00:00:2a");

    [Fact]
    public void SetRequest_EncodesHeaderAndFieldsAndDecodesBack()
    {
        var request = new DdcpRequest(DatagramType.Set, Device);
        request.Fields.Add(new DhcpEnabledField(false));
        request.Fields.Add(new IpAddressField(IPAddress.Parse("10.0.0.5")));
        request.Fields.Add(new NetworkMaskField(IPAddress.Parse("255.255.255.0")));
        request.Fields.Add(new GatewayField(IPAddress.Parse("10.0.0.1")));

        var data = request.Encode();

        // These bytes pin the start of the encoding: the ASCII magic, the header values, the
        // address bytes 02 00 00 00 00 2a, and then the first fields in the order they were added.
        Assert.Equal(new byte[] { (byte)'D', (byte)'D', (byte)'C', (byte)'P', 1, 2, 0, 2, 0, 0, 0, 0, 0x2a, 6, 1, 0, 0, 3, 4, 0, 10, 0, 0, 5 },
            data.Take(24).ToArray());
        var decoded = Assert.IsType<DdcpRequest>(DdcpDatagram.Decode(data));
        Assert.Equal(DatagramType.Set, decoded.Header.Type);
        // An address parsed with colons prints with hyphens in upper case, and that text parses
        // back to an equal address.
        Assert.Equal("02-00-00-00-00-2A", decoded.Header.Address.ToString());
        Assert.Equal(Device, DdcpAddress.Parse(decoded.Header.Address.ToString()));
        Assert.False(decoded.GetField<DhcpEnabledField>().Value);
        Assert.Equal(IPAddress.Parse("10.0.0.5"), decoded.GetField<IpAddressField>().Value);
        Assert.Equal(IPAddress.Parse("255.255.255.0"), decoded.GetField<NetworkMaskField>().Value);
        Assert.Equal(IPAddress.Parse("10.0.0.1"), decoded.GetField<GatewayField>().Value);
        // GetField returns null for a field type the datagram doesn't carry.
        Assert.Null(decoded.GetField<SerialNumberField>());
    }

    [Fact]
    public void Response_CarriesTextsAndErrorAndSkipsUnknownFields()
    {
        var response = new DdcpResponse(DatagramType.Get, Device);
        response.Fields.Add(new SerialNumberField("66001234"));
        response.Fields.Add(new SoftwareVersionField("2.1.0"));
        response.Fields.Add(new ErrorCodeField(ErrorCode.InvalidConfiguration));
        response.Fields.Add(new ErrorMessageField("No mask – set one"));
        // These bytes are appended after a valid response as a field whose tag the decoder doesn't
        // know.
        var unknownField = new byte[] { 0x7f, 2, 0, 0xaa, 0xbb };

        var decoded = Assert.IsType<DdcpResponse>(DdcpDatagram.Decode(response.Encode().Concat(unknownField).ToArray()));

        // Only the four known fields survive; the unknown one is dropped without an error.
        Assert.Equal(4, decoded.Fields.Count);
        Assert.Equal("66001234", decoded.GetField<SerialNumberField>().Value);
        Assert.Equal("2.1.0", decoded.GetField<SoftwareVersionField>().Value);
        Assert.Equal(1, (int)decoded.GetField<ErrorCodeField>().ErrorCode);
        Assert.Equal("No mask – set one", decoded.GetField<ErrorMessageField>().Value);
        Assert.True(DdcpAddress.BroadcastAddress.IsBroadcast);
        Assert.False(decoded.Header.Address.IsBroadcast);
    }

    [Fact]
    public void Decode_RejectsWhatIsNoDdcpDatagram()
    {
        var valid = new DdcpRequest(DatagramType.Get, DdcpAddress.BroadcastAddress).Encode();
        var foreign = Encoding.ASCII.GetBytes("M-SEARCH * HTTP/1.1");
        // Both append an address field with tag 3, as in the set request's bytes. The first
        // declares 4 value bytes but only 2 follow; the second declares 2, which is too few for an
        // IPv4 address.
        var cutOffField = valid.Concat(new byte[] { 3, 4, 0, 10, 0 }).ToArray();
        var shortAddress = valid.Concat(new byte[] { 3, 2, 0, 10, 0 }).ToArray();

        Assert.Throws<FormatException>(() => DdcpDatagram.Decode(foreign));
        // Ten bytes cut off the header itself.
        Assert.Throws<FormatException>(() => DdcpDatagram.Decode(valid.Take(10).ToArray()));
        Assert.Throws<FormatException>(() => DdcpDatagram.Decode(cutOffField));
        Assert.Throws<FormatException>(() => DdcpDatagram.Decode(shortAddress));
        // Five groups, or a group that isn't hex, don't make a six-byte address.
        Assert.Throws<FormatException>(() => DdcpAddress.Parse("02-00-00-00-00"));
        Assert.Throws<FormatException>(() => DdcpAddress.Parse("02-00-00-00-00-zz"));
    }
}
