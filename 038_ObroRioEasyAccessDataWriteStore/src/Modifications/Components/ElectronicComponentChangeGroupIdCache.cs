using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using System.Collections.Generic;
namespace ObroRio.EasyAccess.Data.WriteStore.Modifications.Components
{
    /// <summary>
    /// Cylinder edits and updates share one group id, and reader edits and updates another; the two
    /// groups never share one.
    /// </summary>
    class ElectronicComponentChangeGroupIdCache : ChangeGroupIdCache
    {
        static readonly List<ChangeType[]> ElectronicComponentGroups = new List<ChangeType[]>
                {
                    new []
                    {
                        ChangeType.EditCylinder,
                        ChangeType.UpdateCylinder
                    },
                    new []
                    {
                        ChangeType.EditReader,
                        ChangeType.UpdateReader
                    },
               
                };

        public ElectronicComponentChangeGroupIdCache()
            : base( ElectronicComponentGroups )
        {
        }
    }
}
