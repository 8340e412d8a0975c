using System.Collections.Generic;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;

namespace ObroRio.EasyAccess.Data.ReadStore.Components.Standard
{
    /// <summary>
    /// Component grid query of Standard plans. Standard media reach a component through its own access profile, so the allowed and white-listed lists are the same.
    /// </summary>
    public class ElectronicComponentsGridQuery : ElectronicComponentsGridQueryBase, IElectronicComponentsGridQueryStandard
    {
        public ElectronicComponentsGridQuery(IUnitOfWorkFactory uowFactory) : base(uowFactory)
        {
        }

        public override IEnumerable<ElectronicMediumDetailsItem> GetWhiteListedMedia(int electronicComponentId)
        {
            return GetMediaOfComponentAccessProfiles(electronicComponentId);
        }

        public override IEnumerable<ElectronicMediumDetailsItem> GetBlackListedMedia(int electronicComponentId)
        {
            return GetDeniedMedia(electronicComponentId);
        }

        public override IEnumerable<ElectronicMediumDetailsItem> GetAllowedMedia(int electronicComponentId)
        {
            return GetMediaOfComponentAccessProfiles(electronicComponentId);
        }
    }
}
