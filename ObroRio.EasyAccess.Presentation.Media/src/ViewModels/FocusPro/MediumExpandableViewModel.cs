/*
 * Extends the common medium expandable view model for the FocusPro philosophy with three
 * additions: the mechanical components the medium may use, a killed flag and a validation expiry,
 * all read from the entity or from IMediaManager. The allowed mechanical components load lazily
 * the first time the property is read. A reload runs LoadDetailsAsync on a thread pool task. That
 * method nulls the detail collections, so AllowedMechanicalComponents is rebuilt on its next read,
 * and then reports completion or failure through the UI dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Media.ViewModels.Common;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.FocusPro
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class MediumExpandableViewModel : Common.MediumExpandableViewModel
    {
        private readonly IMediaManager mediaManager;

        /// <summary>
        /// Null means the list has not been loaded, or was cleared and must be loaded again.
        /// </summary>
        private ObservableCollection<MechanicalComponentItem> allowedMechanicalComponents;

        public ObservableCollection<MechanicalComponentItem> AllowedMechanicalComponents
        {
            get
            {
                // Lazy load: the first read after construction or after ClearDetails queries the
                // media manager, and later reads return the cached collection.
                if (allowedMechanicalComponents == null)
                {
                    LoadAllowedMechanicalComponents();
                }

                return allowedMechanicalComponents;
            }
            set
            {
                // Setting null, as ClearDetails does, only clears the cache and raises the change,
                // so a bound view reads again and triggers a fresh load.
                allowedMechanicalComponents = value;
                RaisePropertyChanged(() => AllowedMechanicalComponents);
            }
        }

        /// <summary>
        /// False both when the entity is not a FocusPlusElectronicMedium and when its IsKilled is
        /// false.
        /// </summary>
        public bool IsKilled => (Entity as FocusPlusElectronicMedium)?.IsKilled == true;

        /// <summary>
        /// Returns a value only when CanShowValidationExpiry and AutoUpdateEndDateActive are both
        /// true and the entity implements IFocusPlusElectronicMedium; for example, with
        /// AutoUpdateEndDateActive false it is null whatever the entity holds.
        /// </summary>
        public DateTime? ValidationExpiry =>
            !CanShowValidationExpiry || !AutoUpdateEndDateActive ? null : (Entity as IFocusPlusElectronicMedium)?.ValidationExpiry;

        internal bool CanShowValidationExpiry { get; set; }

        public MediumExpandableViewModel(IMediaManager mediaManager,
                                         IComponentsManager componentsManager,
                                         IAccessRightsManager accessRightsManager,
                                         IPeopleManager peopleManager,
                                         IJobManager jobManager,
                                         IChangeHandlerManager changeHandlerManager,
                                         IUnitOfWorkService unitOfWork,
                                         IUiServicesFacade uiServices,
                                         IDatesValidator datesValidator,
                                         ILogger logger,
                                         IMediaBusinessLogic mediaBusinessLogic,
                                         ViewModelParameters viewModelParameters = null)
            : base(mediaManager,
                   componentsManager,
                   accessRightsManager,
                   peopleManager,
                   jobManager,
                   changeHandlerManager,
                   unitOfWork,
                   uiServices,
                   datesValidator,
                   logger,
                   mediaBusinessLogic,
                   viewModelParameters)
        {
            // Checked again here because this class keeps its own reference for loading mechanical
            // components.
            if (mediaManager == null)
            {
                throw new ArgumentNullException(nameof(mediaManager));
            }

            this.mediaManager = mediaManager;
        }

        protected override async Task ReloadDetails()
        {
            // Moves the detail loading off the calling thread; UI updates inside LoadDetailsAsync
            // go through the dispatcher.
            await Task.Run(() => LoadDetailsAsync());
        }

        private void ClearDetails()
        {
            AccessProfiles = null;
            BlackListElectronicComponents = null;
            AllowedElectronicComponents = null;
            Jobs = null;
            // Nulling the mechanical list defers its reload to the getter instead of loading it
            // here.
            AllowedMechanicalComponents = null;
        }

        private void LoadAllowedMechanicalComponents()
        {
            var result = new List<MechanicalComponentItem>();

            // When mechanical details are hidden the result stays empty, but the collection is
            // still non-null, so the getter does not query again.
            if (ShouldShowMechanicalDetails)
            {
                // Each tuple from the manager carries the component and a second value passed to
                // the item constructor, and its third value says whether electronic access is
                // authorized.
                var mechanicalComponentWithAllow =
                    mediaManager.GetAllowedMechanicalComponentsForMedium(Id)
                        .Select(almc => new Tuple<MechanicalComponentItem, bool>(new MechanicalComponentItem(almc.Item1, ComponentsManager, almc.Item2), almc.Item3))
                        .ToList();

                // Copies that authorization flag onto each item before the tuples are dropped.
                mechanicalComponentWithAllow.ForEach(m => m.Item1.ElectronicAuthorized = m.Item2);
                result.AddRange(mechanicalComponentWithAllow.Select(i => i.Item1).ToList());
            }

            // Writes the field directly, so no property change is raised; the getter that called
            // this returns the new collection itself.
            allowedMechanicalComponents = new ObservableCollection<MechanicalComponentItem>(result);
        }

        protected override void LoadDetailsAsync(Action doneCallback = null)
        {
            // Begin is signalled before clearing; End or Failed always follows on the dispatcher.
            OnLoadDetailsBegin();
            try
            {
                ClearDetails();

                UiServices.DispatcherService.Invoke(OnLoadDetailsEnd);
            }
            catch (Exception ex)
            {
                UiServices.DispatcherService.Invoke(() => OnLoadDetailFailed(ex));
            }
            finally
            {
                // Runs in finally, so the callback fires after both success and failure.
                doneCallback?.Invoke();
            }
        }
    }
}
