/*
 * Provides a media manager that can be requested through IMediaManagerFocusPro. It declares no
 * members of its own, and its constructor hands its repository factory, current-user,
 * access-rights and logging dependencies unchanged to MediaManager.
 */
namespace ObroRio.EasyAccess.Common.Services.Media
{
    #region Using Directives

    using ObroRio.EasyAccess.Data.DataLayer;
    using ObroRio.EasyAccess.Data.DataLayer.Resolvers;
    using ObroRio.EasyAccess.Data.Model;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Common.Core;
    using ObroRio.EasyAccess.Data.ReadStore;
    using ObroRio.EasyAccess.Common.Core.Exceptions;
    using GalleTec.Utility.Core;
    using ObroRio.EasyAccess.Common.Services.AccessRights;

    #endregion

    /// <summary>
    /// Since the class is not abstract and declares no members, inherited MediaManager members must
    /// satisfy every member of IMediaManagerFocusPro.
    /// </summary>
    public class MediaManagerFocusPro : MediaManager, IMediaManagerFocusPro
    {
        #region Constructors

        /// <summary>
        ///   Constructor
        /// </summary>
        public MediaManagerFocusPro(IRepositoryFactory repositoryFactory, ICurrentUserManager userManager, IAccessRightsManager accessRightsManager, ILoggingManager loggingManager)
            : base(repositoryFactory, userManager, accessRightsManager, loggingManager)
        {
        }

        #endregion
    }
}
