/*
 * Named list type for the commands of a DoComponentJob.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ObroRio.OssAccess.Domain.Devices.Entities.Job
{
    public class ComponentCommands : List<ComponentCommand>
    {
    }
}
