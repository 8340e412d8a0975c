/*
 * Abstract base for medium time profile view models. It hands the media manager and that manager's
 * MediumTimeProfileManipulator to the generic time profile base, checks its two managers for null
 * and exposes them to subclasses.
 */
namespace ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels
{
    using System;

    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Data.Model.TimeProfiles;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    public abstract class MediumTimeProfileViewModel : TimeProfileViewModel<MediumTimeProfile>
    {
        private readonly IAccessProfileManager accessProfileManager;
        private readonly IMediaManager mediaManager;

        #region Constructors
        /// <summary>
        /// The base constructor receives mediaManager.MediumTimeProfileManipulator as the
        /// manipulator for MediumTimeProfile entities. accessProfileManager is kept only here, for
        /// subclasses.
        /// </summary>
        protected MediumTimeProfileViewModel(IMediaManager mediaManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices, IAccessProfileManager accessProfileManager, IJobManager jobManager, ICurrentUserManager currentUserManager, ViewModelParameters viewModelParameters = null) : 
            base(mediaManager, mediaManager.MediumTimeProfileManipulator, jobManager, unitOfWork, uiServices, viewModelParameters, currentUserManager)
        {
            if (mediaManager == null)
            {
                throw new ArgumentNullException("mediaManager");
            }

            if (accessProfileManager == null)
            {
                throw new ArgumentNullException("accessProfileManager");
            }

            this.mediaManager = mediaManager;
            this.accessProfileManager = accessProfileManager;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Read-only accessors, so subclasses use the managers given at construction and cannot
        /// replace them.
        /// </summary>
        protected IAccessProfileManager AccessProfileManager
        {
            get
            {
                return this.accessProfileManager;
            }
        }

        protected IMediaManager MediaManager
        {
            get
            {
                return this.mediaManager;
            }
        }
        #endregion
    }
}
