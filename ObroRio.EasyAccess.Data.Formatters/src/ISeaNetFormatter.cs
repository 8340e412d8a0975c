/*
 * Contract for the SeaNet side: it produces VNT commands for media and VNT devices, and UIU
 * commands for components and UIU devices, from job transfers and entity changes.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Communication.Job;
using ObroRio.EasyAccess.Communication.Job.UiuCommands;
using ObroRio.EasyAccess.Communication.Job.VntCommands;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.GarbeRia;

namespace ObroRio.EasyAccess.Data.Formatters
{
    public interface ISeaNetFormatter
    {
        IEnumerable<VntCommand> GenerateSeaNetMediumCommands(JobTransfer mediumJobTransfer, string vntAddress, bool forceFullMutation = false);

        IEnumerable<UiuCommand> GenerateSeaNetComponentCommands(ElectronicComponent component, IEnumerable<EntityChange> componentChanges);

        /// <summary>
        /// Takes the media manager because a device change can require commands for every medium of
        /// the plan, as VisionFormatter does for change type 807.
        /// </summary>
        IEnumerable<VntCommand> GenerateSeaNetVntCommands(VntDevice vntDevice, IMediaManager mediaManager, IEnumerable<EntityChange> vntChanges);

        IEnumerable<UiuCommand> GenerateSeaNetUiuCommands(UiuDevice uiuDevice, IEnumerable<EntityChange> uiuChanges);
    }
}
