/*
 * Indication with a one-byte payload holding a success flag; size 2 counts the command code plus
 * that byte.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Indications
{
    public class LegicLaunchDoneIndication : PeripheralIndicationBase
    {
        public LegicLaunchDoneIndication()
            : base(CommandCode.IndicateLegicLaunchDone, 2)
        {
        }

        public bool Success { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            // The flag is read from a whole 8-bit field, not from a single bit.
            Success = reader.ReadBool(8);
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(Success);
        }
    }
}
