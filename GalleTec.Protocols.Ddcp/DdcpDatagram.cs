using System;
using System.Collections.Generic;
using System.Linq;
using GalleTec.Protocols.Ddcp.Datagram;
using GalleTec.Protocols.Ddcp.Fields;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.Ddcp
{
    /// <summary>
    /// One DDCP datagram, sent in one UDP datagram. Wire format (multi-byte numbers little-endian):
    /// the header is "DDCP" (4 ASCII bytes), the version (1 byte, 1), the type (1 byte, DatagramType),
    /// the flags (1 byte, bit 0 set in a response) and the address (6 bytes); then each field as
    /// type (1 byte, FieldType), length (2 bytes) and that many bytes of value.
    /// </summary>
    public abstract class DdcpDatagram
    {
        private const string Magic = "DDCP";
        private const int Version = 1;
        private const int HeaderLength = 7 + DdcpAddress.Length;

        protected DdcpDatagram(DatagramType type, DdcpAddress address)
        {
            Header = new DatagramHeader(type, address ?? throw new ArgumentNullException(nameof(address)));
        }

        public DatagramHeader Header { get; }

        public IList<DdcpField> Fields { get; } = new List<DdcpField>();

        internal abstract bool IsResponse { get; }

        /// <summary>The first field of type T, or null when the datagram has none.</summary>
        public T GetField<T>() where T : DdcpField => Fields.OfType<T>().FirstOrDefault();

        public byte[] Encode()
        {
            var writer = new CommandWriter(64);
            writer.Write(Magic, Magic.Length, '\0');
            writer.Write(Version);
            writer.Write((byte)Header.Type);
            writer.Write(IsResponse);
            writer.Write(Header.Address.GetBytes());
            foreach (var field in Fields)
            {
                var value = field.GetValueBytes();
                writer.Write((byte)field.Type);
                writer.Write(value.Length, 16);
                writer.Write(value);
            }
            return writer.GetBinaryData();
        }

        /// <summary>
        /// Reads a DdcpRequest or a DdcpResponse, as the flags say. Fields of a type this version does
        /// not know are skipped. Throws FormatException when the data is no DDCP datagram of this version.
        /// </summary>
        public static DdcpDatagram Decode(byte[] data)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            if (data.Length < HeaderLength) throw new FormatException("The datagram is shorter than a DDCP header.");

            var reader = new CommandReader(data);
            if (reader.ReadAsciiString(Magic.Length) != Magic || reader.ReadInt() != Version)
            {
                throw new FormatException("Not a DDCP datagram of version " + Version + ".");
            }
            var type = (DatagramType)reader.ReadByte();
            var isResponse = (reader.ReadByte() & 1) != 0;
            var address = new DdcpAddress(reader.ReadBytes(DdcpAddress.Length));
            DdcpDatagram datagram = isResponse ? (DdcpDatagram)new DdcpResponse(type, address) : new DdcpRequest(type, address);

            while (reader.Position < reader.Size)
            {
                if (reader.Size - reader.Position < 24) throw new FormatException("A field header is cut off.");
                var fieldType = (FieldType)reader.ReadByte();
                var length = reader.ReadInt(16);
                if (reader.Size - reader.Position < length * 8) throw new FormatException("The value of field " + fieldType + " is cut off.");
                var field = DdcpField.Create(fieldType, reader.ReadBytes(length));
                if (field != null)
                {
                    datagram.Fields.Add(field);
                }
            }
            return datagram;
        }
    }
}
