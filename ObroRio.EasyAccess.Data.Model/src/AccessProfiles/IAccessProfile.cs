/*
 * Lists the AccessProfile properties, grouped by region into plain values, lists and sizes.
 * AccessProfile implements it. The owner type, locking plan and service function are not part of
 * it.
 */
using System;
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;

namespace ObroRio.EasyAccess.Data.Model.AccessProfiles
{
    /// <summary>
    /// Defines serializable properties on AccessProfile
    /// </summary>
    public interface IAccessProfile
    {
        #region Serializable NavigationProperties

        string Name { get; set; }
        string Description { get; set; }

        /// <summary>
        /// AccessProfile's constructor creates both dates.
        /// </summary>
        ActivableDate StartDate { get; set; }
        ActivableDate EndDate { get; set; }
        int? ValidationDayCount { get; set; }

        #endregion

        #region Serializable lists

        /// <summary>
        /// A component can appear in both the allowed and the denied list, because no rule here
        /// keeps the two apart.
        /// </summary>
        ICollection<ElectronicComponent> AllowedComponents { get; set; }
        ICollection<ElectronicComponent> DeniedComponents { get; set; }

        ICollection<DoorGroup> AllowedDoorGroups { get; set; }
        ICollection<StandardUseElectronicMedium> AssignedMedia { get; set; }

        /// <summary>
        /// Both the navigation object and its nullable id are exposed.
        /// </summary>
        MediumTimeProfile MediumTimeProfile { get; set; }
        int? MediumTimeProfileId { get; set; }

        #endregion

        #region Serializable sizes

        /// <summary>
        /// Only the values are declared; the interface does not check them or relate them to each
        /// other.
        /// </summary>
        int BlockSize { get; set; }

        int TimeProfileSize { get; set; }

        int DoorGroupsSize { get; set; }

        int ComponentsSize { get; set; }

        #endregion
    }
}
