/*
 * Marks whether an update begins (0) or ends (1).
 */
namespace GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data
{
    public enum UpdateStatus
    {
        Start = 0,
        End = 1
    }
}
