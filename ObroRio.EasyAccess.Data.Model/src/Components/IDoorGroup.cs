/*
 * Contract for a door group: a name, a description, a numeric code, and the electronic components
 * and access profiles linked to it.
 */
using System;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Data.Model.Components
{
    public interface IDoorGroup
    {
        String Name { get; set; }

        String Description { get; set; }

        int DoorGroupCode { get; set; }

        ICollection<ElectronicComponent> ElectronicComponents { get; set; }
        /// <summary>
        /// Seen from the other side, this matches AccessProfile.AllowedDoorGroups.
        /// </summary>
        ICollection<AccessProfiles.AccessProfile> AccessProfiles { get; set; }
    }
}
