/*
 * Bundles entry points with transfers so both travel as one object; each list is null until set.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.ReadStore.Jobs;

namespace ObroRio.EasyAccess.Common.Services
{
    public class TransferWithEntryPoint
    {
        public IEnumerable<EntryPoint> EntryPoints { get; set; }
        public IEnumerable<Transfer> Transfers { get; set; }
    }
}
