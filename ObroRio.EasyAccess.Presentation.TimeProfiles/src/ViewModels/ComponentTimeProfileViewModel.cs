using System;
using System.Collections.ObjectModel;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Time.TimeProfiles;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.Model.TimeProfiles.StandardAndFocus;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels
{
    /// <summary>
    ///     View model for the time profile.
    /// </summary>
    [PhilosophySpecific(Philosophy.Focus, Philosophy.FocusPro, Philosophy.Standard, Philosophy.Foreign)]
    public class ComponentTimeProfileViewModel : TimeProfileViewModel<ComponentTimeProfile>
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="ComponentTimeProfileViewModel" /> class.
        /// </summary>
        /// <param name="componentsManager">The components manager.</param>
        /// <param name="jobManager">The job manager.</param>
        /// <param name="unitOfWork">The unit of work.</param>
        /// <param name="uiServices">The UI services.</param>
        /// <param name="currentUserManager">The current user manager.</param>
        /// <param name="hierarchyLogic">The hierarchy logic.</param>
        /// <param name="viewModelParameters">The view model parameters.</param>
        public ComponentTimeProfileViewModel(IComponentsManager componentsManager, IJobManager jobManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices, ICurrentUserManager currentUserManager, IHierarchyLogic hierarchyLogic, ViewModelParameters viewModelParameters = null)
            : base(componentsManager, componentsManager.ComponentTimeProfileManipulator, jobManager, unitOfWork, uiServices, viewModelParameters, currentUserManager)
        {
            this.componentsManager = componentsManager;
            this.hierarchyLogic = hierarchyLogic;
        }

        #endregion

        #region Methods: Overrides

        /// <summary>
        ///     Loads the objects, that could not be loaded with the simple "EntityLoaded" method (navigation and complex
        ///     properties).
        /// </summary>
        protected override void LoadMissingDetails()
        {
            base.LoadMissingDetails();
            this.LoadElectronicComponents();
        }

        /// <summary>
        ///     Loads the missing details has finished.
        /// </summary>
        protected override void LoadMissingDetailsFinished()
        {
            base.LoadMissingDetailsFinished();
            // Raised after base completion so the view rebinds to the collection built during
            // LoadMissingDetails.
            RaisePropertyChanged(() => this.EntryPointElectronicComponents);
        }

        #endregion

        #region Methods: Interface

        /// <summary>
        ///     Loads the electronic components with their entry points that use this time profile.
        /// </summary>
        protected void LoadElectronicComponents()
        {
            // The same query drives the assignment warning in the detail view, so both screens
            // agree on which doors use the profile.
            var electronicComponentsWithEntryPointsForComponentTimeProfile = this.componentsManager.GetAllElectronicComponentsWithEntryPointsForComponentTimeProfile(this.Entity.Id);
            if (electronicComponentsWithEntryPointsForComponentTimeProfile == null)
            {
                // A null result clears the list rather than keeping entries from a previously
                // loaded profile.
                this.EntryPointElectronicComponents = null;
                return;
            }

            // Each tuple pairs a component with its entry point; one EntryPointItem is built per
            // pair, so a component with several entry points appears several times.
            this.EntryPointElectronicComponents = new ObservableCollection<EntryPointItem>(electronicComponentsWithEntryPointsForComponentTimeProfile.Select(tuple =>
            {
                return new EntryPointItem(this.componentsManager, this.hierarchyLogic, tuple.Item1, tuple.Item2);
            }));
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Creates an empty entity.
        /// </summary>
        /// <returns>Empty <c>TimeProfile</c>.</returns>
        protected override ComponentTimeProfile CreateEmptyEntity()
        {
            ComponentTimeProfile timeProfile;

            // A FocusPro plan gets the FocusPro profile type and every other philosophy the
            // StandardAndFocus type, as the components manager creates them.
            if (this.CurrentUserManager.GetCurrentLockingPlanPhilosophy() == Philosophy.FocusPro)
            {
                timeProfile = new FocusProComponentTimeProfile();
            }
            else
            {
                timeProfile = new StandardAndFocusComponentTimeProfile();
            }

            // Starts with an empty time zone collection so bindings and editors never meet a null
            // list on a new profile.
            timeProfile.TimeZones = new Collection<Data.Model.TimeProfiles.TimeZone>();
            return timeProfile;
        }

        #endregion

        #region Fields: End

        /// <summary>
        /// Replaced as a whole rather than modified, so the change notification in
        /// LoadMissingDetailsFinished is what refreshes the view.
        /// </summary>
        public ObservableCollection<EntryPointItem> EntryPointElectronicComponents { get; private set; }

        private readonly IComponentsManager componentsManager;
        private readonly IHierarchyLogic hierarchyLogic;
        #endregion
    }
}
