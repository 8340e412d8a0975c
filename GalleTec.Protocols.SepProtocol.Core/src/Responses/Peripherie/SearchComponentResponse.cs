/*
 * Builds or parses the reply to a component search. The constructor with arguments writes every
 * field into a 17-byte buffer after the sub-command byte. The getters read the same offsets back.
 * A failed reply reuses byte 1 as an error code.
 */
using System;
using System.Text;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Peripherie;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses.Peripherie {
    public class SearchComponentResponse : PeripherieResponseBase {
        private const int _facilityCodeIndex = 1;
        private const int _systemCodeIndex = 3;
        private const int _lockCodeIndex = 4;
        private const int _keyCodeSizeIndex = 6;
        private const int _modelIndex = 9;
        private const int _firmwareIndex = 10;

        /// <summary>
        /// Firmware starts at index 10 and takes six bytes; the extra byte makes 17 in all, leaving
        /// index 16 unused by the fields.
        /// </summary>
        private const int _responseLength = _firmwareIndex + 7;

        /// <summary>
        /// On failure the error is read from index 1, the same byte as the facility code's first
        /// byte; on success it is always 0.
        /// </summary>
        public byte ErrorCode {
            get { return HasSucceeded ? (byte)0 : Data[_facilityCodeIndex]; }
        }

        public ushort FacilityCode {
            get { return EndianBitConverter.Little.ToUInt16(Data, _facilityCodeIndex); }
        }

        public byte SystemCode {
            get { return Data[_systemCodeIndex]; }
        }

        public ushort LockCode {
            get { return EndianBitConverter.Little.ToUInt16(Data, _lockCodeIndex); }
        }

        /// <summary>
        /// Three bytes at indexes 6–8, so the value fits in 24 bits.
        /// </summary>
        public uint MediumCodeSize {
            get { return EndianBitConverter.Little.ToUInt32(Data, _keyCodeSizeIndex, 3); }
        }

        public ModelType Model {
            get { return (ModelType)Data[_modelIndex]; }
        }

        public string Firmware {
            get { return Encoding.ASCII.GetString(Data, _firmwareIndex, 6).TrimEnd('\0'); }
        }

        public SearchComponentResponse() {
        }

        /// <summary>
        /// firmware must not be null because its Length is read; only its first six characters are
        /// encoded, and shorter strings leave the rest of the field zero, which the getter trims
        /// off.
        /// </summary>
        public SearchComponentResponse(ushort facilityCode, byte systemCode, ushort lockCode, uint mediumCodeSize,
            ModelType model, string firmware) : base(PeripherieSubCommandResponseCode.SearchComponent,
            new byte[_responseLength]) {
            EndianBitConverter.Little.CopyBytes(facilityCode, Data, _facilityCodeIndex);
            Data[_systemCodeIndex] = systemCode;
            EndianBitConverter.Little.CopyBytes(lockCode, Data, _lockCodeIndex);
            EndianBitConverter.Little.CopyBytes(mediumCodeSize, 3, Data, _keyCodeSizeIndex);
            Data[_modelIndex] = (byte) model;
            System.Text.Encoding.ASCII.GetBytes(firmware, 0, Math.Min(firmware.Length, 6), Data, _firmwareIndex);
        }
    }
}
