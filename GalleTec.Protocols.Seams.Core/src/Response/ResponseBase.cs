/*
 * Common base for response telegrams; it only passes the command code on to TelegramBase.
 */
using GalleTec.Protocols.Seams.Core.Data;

namespace GalleTec.Protocols.Seams.Core.Response
{
    public abstract class ResponseBase : TelegramBase
    {
        protected ResponseBase(CommandCode commandCode)
            : base(commandCode)
        {
        }
    }
}
