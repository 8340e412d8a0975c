/*
 * Makes the shared ComponentsManager logic available through the IFocusProComponentsManager
 * interface. It adds no members of its own, so every call runs base class code.
 */
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Resolvers;
using Utility.Logging;

namespace ObroRio.EasyAccess.Common.Services.Components
{
    public class FocusProComponentsManager : ComponentsManager, IFocusProComponentsManager
    {
        /// <summary>
        /// The five dependencies go to the base constructor unchanged and in the same order, so the
        /// base class's requirements on them apply here as well.
        /// </summary>
        public FocusProComponentsManager(IRepositoryFactory repositoryFactory, ICurrentUserManager userManager,
                                         IAccessRightsManager accessRightsManager, ILoggingManager loggingManager,
                                         ILogger logger)
            : base(repositoryFactory, userManager, accessRightsManager, loggingManager, logger)
        {
        }
    }
}
