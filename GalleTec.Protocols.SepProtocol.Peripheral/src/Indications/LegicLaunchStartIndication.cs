/*
 * Indication that passes only its command code to the empty indication base, so it has no payload.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Indications
{
    public class LegicLaunchStartIndication : EmptyPeripheralIndicationBase
    {
        public LegicLaunchStartIndication()
            : base(CommandCode.IndicateLegicLaunchStart)
        {
        }
    }
}
