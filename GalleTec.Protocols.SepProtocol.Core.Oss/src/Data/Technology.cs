/*
 * Lists the two card technologies, Legic as 0 and Desfire as 1.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data
{
    public enum Technology : int
    {
        Legic,
        Desfire
    }
}
