/*
 * Wraps the device blacklist read as a workflow command. SendListOfForSendCommands fetches and
 * stores all entries, and BuildResponseObject returns that stored result, which stays null until
 * the send step has run.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using ObroRio.OssAccess.Domain.Devices;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data;
using ObroRio.OssAccess.Domain.Devices.Models;
using GalleTec.Utility.Logging;

namespace ObroRio.OssAccess.Components.Domain.Devices.Models;
    
public class GetBlackList : CommunicationGenerateDeviceCommands<GenericResponse<IReadOnlyList<BlackListEntry>>>
{
    private readonly ILogger logger;
    private GenericResponse<IReadOnlyList<BlackListEntry>> blackList;

    public GetBlackList() : base()
    {
        logger = LogHelper.CreateLogger<GetBlackList>();
    }

    public override GenericResponse<IReadOnlyList<BlackListEntry>> BuildResponseObject()
    {
        return blackList;
    }

    public override async Task<WorkflowCommandsReturnCode> SendListOfForSendCommands(IDeviceCommunicationHandler deviceCommunication)
    {
        var data = await deviceCommunication.BlacklistListCommand(logger);
        blackList = new (data);
        // Reports NoError in every case, because the helper logs failures and returns whatever it
        // collected.
        return WorkflowCommandsReturnCode.NoError;
    }
}
