/*
 * Abstract time profile for media, adding the collection of access profiles associated with it.
 */
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Data.Model.TimeProfiles
{
    public abstract class MediumTimeProfile : TimeProfile, IMediumTimeProfile
    {
        public ICollection<AccessProfile> AccessProfiles { get; set; }
    }
}
