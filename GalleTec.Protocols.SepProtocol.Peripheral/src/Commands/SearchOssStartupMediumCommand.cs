namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    /// <summary>
    /// Asks for the OSS stamps and the UID of the LEGIC startup medium in the field; the command
    /// carries no payload.
    /// </summary>
    public class SearchOssStartupMediumCommand : EmptyPeripheralCommandBase
    {
        public SearchOssStartupMediumCommand() : base(Telegrams.CommandCode.SearchOssStartupMedium)
        { }
    }
}
