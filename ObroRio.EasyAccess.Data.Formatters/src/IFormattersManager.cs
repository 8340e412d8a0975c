/*
 * Single entry point that hands out the formatter for the current locking plan.
 */
using GalleTec.Protocols.Seams.Core.Command;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.Formatters
{
    public interface IFormattersManager
    {
        IFormatter GetFormatter();
    }
}
