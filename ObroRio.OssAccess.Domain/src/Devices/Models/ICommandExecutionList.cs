/*
 * An enumerable command list that reports its count and accepts device commands.
 */
namespace ObroRio.OssAccess.Domain.Devices.Models;

using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Commands;

public interface ICommandExecutionList : IEnumerable<ICommandExecution>
{
    int Count { get; }

    void AddCommand(IDeviceCommand command);
}
