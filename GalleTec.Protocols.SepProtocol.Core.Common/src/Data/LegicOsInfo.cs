/*
 * Data objects for the two LEGIC OS information replies decoded by the reader extensions. Each has
 * a copy constructor and properties that render four version bytes as dotted decimal text.
 */
using System;

namespace GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data
{
    public class LegicOSInfo
    {
        public ProductType ProductType { get; set; }

        public HardwareIdentification HardwareIdentification { get; set; }

        public LegicOSInfoCircuitVersion ApplicationCircuitVersion { get; set; }

        public byte BootloaderVersionMSB { get; set; }

        public byte BootloaderVersionLSB { get; set; }

        public LegicOSType ApplicationType { get; set; }

        public byte[] Firmware { get; set; }
        public string FirmwareText 
        { 
            get
            {
                return this.Firmware[0].ToString() + "." + this.Firmware[1].ToString() + "." + this.Firmware[2].ToString() + "." + this.Firmware[3].ToString(); 
            }
        }

        public LegicOSInfo()
        {
            Firmware = new byte[4];
        }

        public LegicOSInfo(LegicOSInfo legicOSInfo)
        {
            // With a null source nothing is assigned and Firmware stays null.
            if (legicOSInfo != null)
            {
                this.ProductType = legicOSInfo.ProductType;
                this.HardwareIdentification = legicOSInfo.HardwareIdentification;
                this.ApplicationCircuitVersion = legicOSInfo.ApplicationCircuitVersion;
                this.BootloaderVersionMSB = legicOSInfo.BootloaderVersionMSB;
                this.BootloaderVersionLSB = legicOSInfo.BootloaderVersionLSB;
                this.ApplicationType = legicOSInfo.ApplicationType;

                // A new array is filled, so the copy shares no firmware bytes with the source;
                // Array.Copy throws if the source holds fewer than four.
                this.Firmware = new byte[4];
                Array.Copy(legicOSInfo.Firmware, this.Firmware, 4);
            }
        }
    }

    public class LegicSM6xOSInfo
    {
        public ProductType HardwareProductId { get; set; }

        public LegicOSType OsProductId { get; set; }

        public byte[] OsVersion { get; set; }
        public string OsVersionText
        {
            get
            {
                return this.OsVersion[0].ToString() + "." + this.OsVersion[1].ToString() + "." + this.OsVersion[2].ToString() + "." + this.OsVersion[3].ToString();
            }
        }

       
        public byte[] MinOsVersion { get; set; }
        public string MinOsVersionText
        {
            get
            {
                return this.MinOsVersion[0].ToString() + "." + this.MinOsVersion[1].ToString() + "." + this.MinOsVersion[2].ToString() + "." + this.MinOsVersion[3].ToString();
            }
        }

        /// <summary>
        /// Both version arrays stay null, so the text properties throw until the arrays are set.
        /// </summary>
        public LegicSM6xOSInfo()
        {
            
        }

        public LegicSM6xOSInfo(LegicSM6xOSInfo legicOSInfo)
        {
            if (legicOSInfo != null)
            {
                this.HardwareProductId = legicOSInfo.HardwareProductId;
                this.OsProductId = legicOSInfo.OsProductId;
                // Array references are assigned, so the copy and the source share the same version
                // bytes.
                this.OsVersion = legicOSInfo.OsVersion;
                this.MinOsVersion = legicOSInfo.MinOsVersion;
      
            }
        }
    }
}
