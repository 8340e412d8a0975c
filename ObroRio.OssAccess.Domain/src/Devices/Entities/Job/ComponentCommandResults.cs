/*
 * Named list type for the command results of DoComponentJobResponse.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ObroRio.OssAccess.Domain.Devices.Entities.Job
{
    public class ComponentCommandResults : List<ComponentCommandResult>
    {

    }
}
