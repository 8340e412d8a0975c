using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using System.Collections.Generic;
namespace ObroRio.EasyAccess.Data.WriteStore.Modifications.Components
{
    /// <summary>
    /// No two component change types share a group id, so each call gives a new one.
    /// </summary>
    class ElectronicComponentChangeGroupIdCache : ChangeGroupIdCache
    {
        static readonly List<ChangeType[]> ElectronicComponentGroups = new List<ChangeType[]>();

        public ElectronicComponentChangeGroupIdCache()
            : base( ElectronicComponentGroups )
        {
        }
    }
}
