/*
 * Reads and builds the 15-byte identification reply. Its layout is: facility code at bytes 0-1,
 * system code at 2, lock code at 3-4, a three-byte list size at 5-7, model at 8 and a
 * six-character ASCII software version at 9-14. The getters decode straight from Data, so values
 * written by the second constructor read back through them.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;
using System;
using System.Text;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses
{
    public class ComponentReadIdnResponse : DeviceResponse
    {
        public ComponentReadIdnResponse() : base(DeviceCommandResponseCode.ComponentReadIdn, new byte[15])
        {
        }

        public ComponentReadIdnResponse(ushort facilityCode, byte systemCode, ushort lockCode, uint mcListSize, ModelType model, string swVersion)
            : base(DeviceCommandResponseCode.ComponentReadIdn, new byte[15])
        {
            EndianBitConverter.Little.CopyBytes(facilityCode, base.Data, 0);
            base.Data[2] = systemCode;
            EndianBitConverter.Little.CopyBytes(lockCode, base.Data, 3);
            // Only three bytes are written, so a list size above 0xFFFFFF loses its top byte.
            EndianBitConverter.Little.CopyBytes(mcListSize, 3, base.Data, 5);
            base.Data[8] = (byte)model;
            // A version longer than six characters is cut. A shorter one leaves zero bytes, which
            // SwVersion returns untrimmed as NUL characters.
            Encoding.ASCII.GetBytes(swVersion, 0, Math.Min(6, swVersion.Length), base.Data, 9);
        }

        public ushort FacilityCode
        {
            get
            {
                return EndianBitConverter.Little.ToUInt16(base.Data, 0);
            }
        }

        public byte SystemCode
        {
            get
            {
                return base.Data[2];
            }
        }

        public ushort LockCode
        {
            get
            {
                return EndianBitConverter.Little.ToUInt16(base.Data, 3);
            }
        }

        public uint McListSize
        {
            get
            {
                return EndianBitConverter.Little.ToUInt32(base.Data, 5, 3);
            }
        }

        public ModelType Model
        {
            get
            {
                return (ModelType)base.Data[8];
            }
        }

        public string SwVersion
        {
            get
            {
                return Encoding.ASCII.GetString(base.Data, 9, 6);
            }
        }
    }
}
