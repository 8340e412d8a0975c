using System.Collections.Generic;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;

namespace ObroRio.EasyAccess.Data.ReadStore.Components.FocusPro
{
    /// <summary>
    /// Component grid query of FocusPro plans. FocusPro media allow a component through their access profiles, directly or through a door group, unless the profile denies it.
    /// </summary>
    public class ElectronicComponentsGridQuery : ElectronicComponentsGridQueryBase, IElectronicComponentsGridQueryFocusPro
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
            return GetMediaOfMediumAccessProfiles(electronicComponentId, true);
        }
    }
}
