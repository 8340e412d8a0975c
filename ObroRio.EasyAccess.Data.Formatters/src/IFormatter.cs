/*
 * Contract that each philosophy-specific formatter fulfils: it turns entity changes on media and
 * components into queued or live command sequences. It also packs component commands onto mutation
 * media and reads job responses back from them.
 */
using System;
using System.Collections.Generic;
using ObroRio.EasyAccess.Communication.Job;
using ObroRio.EasyAccess.Communication.Job.ComponentCommands;
using ObroRio.EasyAccess.Communication.Job.CommandResponses.Medium;
using ObroRio.EasyAccess.Communication.Job.MediumCommands;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;

namespace ObroRio.EasyAccess.Data.Formatters
{
    public interface IFormatter
    {
        IEnumerable<MediumCommand> GenerateMediumCommands(StandardUseElectronicMedium medium, IEnumerable<EntityChange> mediumChanges);

        IList<IJobCommand> GenerateMediumCommandsLive(StandardUseElectronicMedium medium, IEnumerable<EntityChange> mediumChanges);

        IEnumerable<ComponentCommand> GenerateComponentCommands(ElectronicComponent component, IEnumerable<EntityChange> componentChanges);

        /// <summary>
        /// The Vision implementation adds a search step that uses companyCode before the queued
        /// commands, and it may add a clock write after them.
        /// </summary>
        IEnumerable<IJobCommand> GenerateComponentCommandsLive(ElectronicComponent component, IEnumerable<EntityChange> changes, int companyCode);

        IEnumerable<MediumCommand> GenerateComponentCommandsForMutationMedium(IEnumerable<Tuple<ElectronicComponent, IEnumerable<ComponentCommand>, int>> components);

        IEnumerable<IJobCommand> ReadJobResponsesFromMediumInit();

        IEnumerable<IJobCommand> ReadJobResponsesFromMedium(ReadMutationSegmentInfoResponse segmentInfo);
    }
}
