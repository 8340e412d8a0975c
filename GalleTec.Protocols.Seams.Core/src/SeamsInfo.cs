/*
 * Holds the protocol's fixed server port number as a shared value.
 */
namespace GalleTec.Protocols.Seams.Core
{
    public static class SeamsInfo
    {
        public static readonly int ServerPort = 2351;
    }
}
