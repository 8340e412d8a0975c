/*
 * Base read model for a medium in mass editing, which the standard and focus media extend with
 * time profile and key type ids. StandardMediaMassEditQuery fills it by projection from the stored
 * medium, copying depot, person and designation values flat so that no entity navigation is needed
 * later.
 */
namespace ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit
{
    using System;
    using ObroRio.EasyAccess.Data.ReadStore.Media.Models;

    public class ElectronicMedium : IPersonalized
    {
        public int Id { get; set; }
        public int MediumCode { get; set; }
        public int MediumTypeId { get; set; }
        public string DesignationCode { get; set; }
        public string DesignationName { get; set; }
        /// <summary>
        /// Null when the medium has no depot, and DepotName follows the same rule.
        /// </summary>
        public int? DepotId { get; set; }
        public int? OldDepotId { get; set; }
        public string DepotName { get; set; }
        public string DepotPlace { get; set; }
        public string OldDepotPlace { get; set; }
        public int? PersonId { get; set; }
        public int? OldPersonId { get; set; }
        public int ManagementStatusId { get; set; }
        public string PersonFirstName { get; set; }
        public string PersonLastName { get; set; }
        public string PersonGroup { get; set; }
        public bool CommunicationFunctionEnabled { get; set; }
        public bool DoesCollectEvents { get; set; }
        public bool ValidationActive { get; set; }
        public DateTime? StartDate { get; set; }
        public bool? StartDateActive { get; set; }
        public DateTime? EndDate { get; set; }
        public bool? EndDateActive { get; set; }
    }
}
