/*
 * Carries a batch of device events as nine-byte records laid end to end, with no count or length
 * prefix. Each Event holds its record in RawData and exposes bit-packed properties that read and
 * rewrite those bytes in place, so setting one field keeps the bits of the others. Deserializing
 * clears the list first, then reads records until the payload stream ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GalleTec.Protocols.Seams.Core.Data;
using GalleTec.Utility.Core.Data;

namespace GalleTec.Protocols.Seams.Core.Command
{
    public class EventsCommand : CommandBase
    {
        public EventsCommand()
            : base(CommandCode.EventsCommand)
        {
            Events = new List<Event>();
        }

        public List<Event> Events { get; private set; }

        internal override void SerializePayload(BinaryWriter writer)
        {
            foreach (var e in Events)
            {
                e.Serialize(writer);
            }
        }

        internal override void DeserializePayload(BinaryReader reader)
        {
            Events.Clear();
            // The record count comes only from the stream length: reading stops when the position
            // reaches the end of the payload stream, which the serializer bounds to exactly this
            // payload.
            while (reader.BaseStream.Position != reader.BaseStream.Length)
            {
                var @event = new Event();
                @event.Deserialize(reader);
                Events.Add(@event);
            }
        }

        public class Event
        {
            public Event()
            {
                RawData = new byte[9];
            }

            /// <summary>
            /// The date is packed across four bytes. x[0] holds the day in bits 0-4 and the low
            /// three month bits in bits 5-7. x[1] holds the fourth month bit in bit 0 and the year
            /// minus 2000 in bits 1-7. x[2] holds the minute in bits 0-6 and the low two hour bits
            /// in bits 6-7. x[3] holds the high three hour bits in bits 0-2. Seconds are not stored
            /// and read back as zero.
            /// </summary>
            public DateTime DateTime
            {
                get
                {
                    var x = RawData;
                    return DateTimeFactory.Create(
                        (x[1] >> 1) + 2000,
                        (x[0] >> 5) | ((x[1] & 0x01) << 3),
                        (x[0] & 0x1F),
                        (x[2] >> 6) | ((x[3] & 0x07) << 2),
                        (x[2] & 0x3F),
                        0);
                }
                set
                {
                    var x = RawData;
                    // For month 11 (binary 1011), x[0] gets 011 in its top three bits and x[1]
                    // gets 1 in bit 0. The getter rebuilds the month as 3 | (1 << 3) = 11.
                    x[0] = (byte) (value.Day | ((value.Month << 5) & 0xE0));
                    x[1] = (byte) ((value.Month >> 3 & 0x01) | ((value.Year - 2000) << 1 & 0xFE));
                    x[2] = (byte) (value.Minute | ((value.Hour << 6) & 0xC0));
                    x[3] = (byte) ((x[3] & 0xF8) | ((value.Hour >> 2) & 0x07));
                }
            }

            /// <summary>
            /// Result occupies the upper five bits of x[3], so values 0 to 31 fit. The setter keeps
            /// the three hour bits below them.
            /// </summary>
            public byte Result
            {
                get
                {
                    var x = RawData;
                    return (byte) (x[3] >> 3);
                }
                set
                {
                    var x = RawData;
                    x[3] = (byte) ((value << 3) | (x[3] & 0x07));
                }
            }

            /// <summary>
            /// A 17-bit little-endian value: x[4] is the low byte, x[5] the middle byte, and bit 0
            /// of x[6] is bit 16, so the largest value held is 131071.
            /// </summary>
            public uint MediumCode
            {
                get
                {
                    var x = RawData;
                    return (uint) (x[4] | (x[5] << 8) | ((x[6] & 0x01) << 16));
                }
                set
                {
                    var x = RawData;
                    x[4] = (byte) (value & 0xFF);
                    x[5] = (byte) ((value >> 8) & 0xFF);
                    x[6] = (byte) (((value >> 16) & 0x01) | (x[6] & 0xFE));
                }
            }

            public byte TypeCode
            {
                get
                {
                    var x = RawData;
                    return (byte) ((x[6] >> 1) & 0x07);
                }
                set
                {
                    var x = RawData;
                    x[6] = (byte) ((x[6] & 0xF1) | ((value & 0x07) << 1));
                }
            }

            public byte EventType
            {
                get
                {
                    var x = RawData;
                    return (byte) ((x[6] >> 4) & 0x0F);
                }
                set
                {
                    var x = RawData;
                    x[6] = (byte) ((x[6] & 0x0F) | ((value & 0x0F) << 4));
                }
            }

            public ushort LockCode
            {
                get
                {
                    var x = RawData;
                    return (ushort) (x[7] | (x[8] << 8));
                }
                set
                {
                    var x = RawData;
                    x[7] = (byte) (value & 0xFF);
                    x[8] = (byte) ((value >> 8) & 0xFF);
                }
            }

            public byte[] RawData { get; private set; }

            internal void Serialize(BinaryWriter writer)
            {
                writer.Write(RawData, 0, 9);
            }

            internal void Deserialize(BinaryReader reader)
            {
                RawData = reader.ReadBytes(9);
            }
        }
    }
}
