using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Data.Model.TimeProfiles
{
    /// <summary>
    /// Marker interface to indicate a time profile that deals with <see cref="Media.IMedium"/>s.
    /// </summary>
    public interface IMediumTimeProfile
    {
        /// <summary>
        /// The <see cref="AccessProfile"/>s that use the implmenting time profile.
        /// </summary>
        ICollection<AccessProfile> AccessProfiles { get; set; }
    }
}
