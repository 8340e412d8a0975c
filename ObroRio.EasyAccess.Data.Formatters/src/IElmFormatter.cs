/*
 * Contract for building one job transfer command from a FocusPlus electronic medium.
 */
using GalleTec.Protocols.Seams.Core.Command;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.Formatters
{
    public interface IElmFormatter
    {
        JobTransferCommand GenerateJobTransferCommand(FocusPlusElectronicMedium medium);
    }
}
