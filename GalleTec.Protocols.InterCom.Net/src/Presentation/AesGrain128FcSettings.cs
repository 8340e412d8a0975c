using System;
using System.Linq;

namespace GalleTec.Protocols.InterCom.Net.Presentation
{
    public class AesGrain128FcSettings : EncryptionSettings
    {
        /// <summary>
        /// Initializes settings for AES/Grain128/FC mode transfer.
        /// </summary>
        /// <param name="facilityCode">Facility Code half of the Security Code.</param>
        /// <param name="systemCode">System Code half of the Security Code.</param>
        /// <param name="wakeUpMc">Magic constant that is transmitted when waking up discovered devices.</param>
        public AesGrain128FcSettings(ushort facilityCode, byte systemCode, uint wakeUpMc)
            : base(EncryptionMode.AesGrain128Fc)
        {
            FacilityCode = facilityCode;
            SystemCode = systemCode;
            WakeUpMc = wakeUpMc;
        }

        /// <summary>
        /// Facility Code part of the Security Code to use.
        /// </summary>
        public ushort FacilityCode { get; private set; }

        /// <summary>
        /// System Code part of the Security Code to use.
        /// </summary>
        public byte SystemCode { get; private set; }

        /// <summary>
        ///  Magic constant that is transmitted when waking up discovered devices.
        /// </summary>
        public uint WakeUpMc { get; private set; }
        
        #region Overrides of EncryptionSettings

        public override string ToString()
        {
            // All three codes print as decimal numbers.
            return string.Format("{0}: {1}/{2} (MC={3})", Mode, FacilityCode, SystemCode, WakeUpMc);
        }

        /// <summary>
        /// Layout is FC (2 bytes), SC (1), MC (4) = 7 bytes, in BitConverter byte order. On
        /// little-endian hosts FC 0x1234, SC 0x05, MC 0x01020304 give 34 12 05 04 03 02 01.
        /// </summary>
        public override byte[] ToBytes()
        {
            var bytesFc = BitConverter.GetBytes(FacilityCode);
            var bytesSc = new[]{ SystemCode };
            var bytesMc = BitConverter.GetBytes(WakeUpMc);
            return bytesFc.Concat(bytesSc).Concat(bytesMc).ToArray();
        }

        #endregion
    }
}
