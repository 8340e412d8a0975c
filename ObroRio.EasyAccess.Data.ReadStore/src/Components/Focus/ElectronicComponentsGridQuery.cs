/*
 * Maps the three media lists of a Focus plan onto the shared base queries: the white list comes
 * from component-owned profiles, the black list from the component's deny list, and allowed media
 * from medium-owned profiles that list the component directly.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;

namespace ObroRio.EasyAccess.Data.ReadStore.Components.Focus
{
    /// <summary>
    /// Component grid query of Focus plans. Focus media allow a component through their own access profile (their component list).
    /// </summary>
    public class ElectronicComponentsGridQuery : ElectronicComponentsGridQueryBase, IElectronicComponentsGridQueryFocus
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
            // Passing false leaves door groups out, so a medium that reaches the component only
            // through a door group is not listed here, unlike the FocusPro query, which passes
            // true.
            return GetMediaOfMediumAccessProfiles(electronicComponentId, false);
        }
    }
}
