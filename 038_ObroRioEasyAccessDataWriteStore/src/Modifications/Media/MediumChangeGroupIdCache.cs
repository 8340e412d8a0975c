using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Data.WriteStore.Modifications.Media
{
    /// <summary>
    /// Medium updates and lost media share one group id per cache instance.
    /// </summary>
    public class MediumChangeGroupIdCache : ChangeGroupIdCache
    {

        private static readonly List<ChangeType[]> MediumGroups;

        static MediumChangeGroupIdCache()
        {
            MediumGroups = new List<ChangeType[]>
            {
                new []
                {
                    ChangeType.UpdateMedium,
                    ChangeType.LostMedium
                }
                
            };
        }

        public MediumChangeGroupIdCache() : base( MediumGroups )
        {
        }
    }
}
