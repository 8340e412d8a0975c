/*
 * Response whose payload is a single medium status byte, read and written as 8 bits; size 2 covers
 * the command code plus that byte. Only MediumStatus is stored. Each flag property decodes part of
 * it on every get, so assigning a new byte changes all of them at once. No flag can be set on its
 * own: to alter one, build a new status byte and assign it to MediumStatus.
 */
using GalleTec.Protocols.Utility;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class ReadMediumStatusResponse : PeripheralResponseBase
    {
        public ReadMediumStatusResponse()
            : base(CommandCode.ReadMediumStatus, 2)
        {
        }

        public byte MediumStatus { get; set; }

        public bool FreepassOffFunction
        {
            get { return BitCopy.GetBitToBoolean(MediumStatus, 0); }
        }

        public int SegmentVersion
        {
            get { return BitCopy.GetBits(MediumStatus, 1, 3); }
        }

        public bool HasCommunicationBit
        {
            get { return BitCopy.GetBitToBoolean(MediumStatus, 4); }
        }

        public bool ChangeBattery
        {
            get { return BitCopy.GetBitToBoolean(MediumStatus, 5); }
        }

        public bool DisassembleFunction
        {
            get { return BitCopy.GetBitToBoolean(MediumStatus, 6); }
        }

        public bool ValidationActive
        {
            get { return BitCopy.GetBitToBoolean(MediumStatus, 7); }
        }

        internal override void LoadPayload(CommandReader reader)
        {
            MediumStatus = reader.ReadByte();
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(MediumStatus, 8);
        }
    }
}
