/*
 * Decodes an OS version reply from an eleven-byte buffer. It exposes product type, hardware
 * identification, circuit version, two bootloader version bytes and an application type, one byte
 * each at indexes 0 to 5, followed by four firmware bytes. Every single-byte property is writable
 * in place, while firmware is read-only.
 */
using System;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses {
    public sealed class ReadLegicOSVersionResponse : DeviceResponse {
        private const int _productTypeIndex = 0;
        private const int _hardwareIdentificationIndex = 1;
        private const int _applicationCircuitVersionIndex = 2;
        private const int _bootloaderVersionMSBIndex = 3;
        private const int _bootloaderVersionLSBIndex = 4;
        private const int _applicationTypeIndex = 5;
        private const int _firmwareIndex = 6;
        private const int _firmwareLength = 4;

        public ProductType ProductType {
            get { return (ProductType) Data[_productTypeIndex]; }
            set { Data[_productTypeIndex] = (byte) value; }
        }

        public HardwareIdentification HardwareIdentification {
            get { return (HardwareIdentification) Data[_hardwareIdentificationIndex]; }
            set { Data[_hardwareIdentificationIndex] = (byte) value; }
        }

        public LegicOSInfoCircuitVersion ApplicationCircuitVersion {
            get { return (LegicOSInfoCircuitVersion) Data[_applicationCircuitVersionIndex]; }
            set { Data[_applicationCircuitVersionIndex] = (byte) value; }
        }

        public byte BootloaderVersionMSB {
            get { return Data[_bootloaderVersionMSBIndex]; }
            set { Data[_bootloaderVersionMSBIndex] = value; }
        }

        public byte BootloaderVersionLSB {
            get { return Data[_bootloaderVersionLSBIndex]; }
            set { Data[_bootloaderVersionLSBIndex] = value; }
        }

        public LegicOSType ApplicationType {
            get { return (LegicOSType) Data[_applicationTypeIndex]; }
            set { Data[_applicationTypeIndex] = (byte) value; }
        }

        public byte[] Firmware {
            get {
                // Each read copies indexes 6–9 into a new array, so changing the returned bytes
                // leaves Data untouched.
                var firmware = new byte[_firmwareLength];
                Array.Copy(Data, _firmwareIndex, firmware, 0, _firmwareLength);
                return firmware;
            }
        }

        /// <summary>
        /// 6 + 4 + 1 gives eleven bytes; index 10 is not read by any property.
        /// </summary>
        public ReadLegicOSVersionResponse() : base(DeviceCommandResponseCode.ReadLegicOSVersion,
            new byte[_firmwareIndex + _firmwareLength + 1]) {
        }
    }
}
