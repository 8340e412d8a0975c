/*
 * Standard-specific expandable row for a medium whose detail load only empties the cached detail
 * collections, so they are rebuilt on demand. Clearing sets each collection to null. For the
 * mechanical component list, that null makes the property getter query the media manager again on
 * its next read and cache the result. ReloadDetails runs the same clearing on a thread-pool
 * thread, while the end and failure notifications are dispatched through the UI services.
 */
namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Standard
{
	using ObroRio.EasyAccess.Communication.Job;
	using ObroRio.EasyAccess.Common.Core.Philosophy;
	using ObroRio.EasyAccess.Common.Services;
	using ObroRio.EasyAccess.Common.Services.AccessRights;
	using ObroRio.EasyAccess.Common.Services.Changes;
	using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
	using ObroRio.EasyAccess.Data.Model.AccessProfiles;
	using ObroRio.EasyAccess.Data.Model.Components;
	using ObroRio.EasyAccess.Data.Model.Media;
	using ObroRio.EasyAccess.Presentation.Common.ViewModels;
    using ObroRio.EasyAccess.Common.Core.Services;
    using GalaSoft.MvvmLight;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using Utility.Logging;

    [PhilosophySpecific(Philosophy.Standard)]
    public class MediumExpandableViewModel :
        ObroRio.EasyAccess.Presentation.Media.ViewModels.StandardAndFocus.MediumExpandableViewModel
    {
        #region fields

        /// <summary>
        /// Cache for AllowedMechanicalComponents; null means it was never built or has been
        /// cleared, and the getter then rebuilds it.
        /// </summary>
        private ObservableCollection<MechanicalComponentItem> allowedMechanicalComponents;

        #endregion fields

        #region properties

        /// <inheritdoc />
        public ObservableCollection<MechanicalComponentItem> AllowedMechanicalComponents
        {
            get
            {
                // Lazy build that runs on the first read and again after ClearDetails assigns
                // null.
                if (this.allowedMechanicalComponents == null)
                {
                    ICollection<MechanicalComponentItem> mechanicalComponents = null;

                    if (this.ShouldShowMechanicalDetails)
                    {
                        // The cast gives access to the Standard manager's query. In each returned
                        // tuple, Item1 and Item2 build the item and Item3 holds whether the
                        // component is electronically authorized.
                        var components = ((IMediaManager)this.MediaManagerStandardAndFocus)
                            .GetAllowedMechanicalComponentsForMedium(this.Id)
                            .Select(almc => new Tuple<MechanicalComponentItem, bool>(
                                new MechanicalComponentItem(almc.Item1, this.ComponentsManager, almc.Item2),
                                almc.Item3))
                            .ToList();
                        components.ForEach(m => { m.Item1.ElectronicAuthorized = m.Item2; });

                        mechanicalComponents = components.Select(i => i.Item1).ToList();
                    }

                    // With mechanical details hidden the cache still becomes an empty collection
                    // rather than null, so later reads do not repeat the check.
                    this.allowedMechanicalComponents =
                        new ObservableCollection<MechanicalComponentItem>(
                            mechanicalComponents ?? new List<MechanicalComponentItem>());
                }

                return this.allowedMechanicalComponents;
            }

            set
            {
                this.allowedMechanicalComponents = value;
                // Raised even when null is assigned, so bound views read the getter again, which
                // then rebuilds the list.
                this.RaisePropertyChanged(() => this.AllowedMechanicalComponents);
            }
        }

        #endregion properties

        #region constructors

        public MediumExpandableViewModel(
            IMediaManagerStandardAndFocus mediaManagerStandardAndFocus,
            IComponentsManagerStandardAndFocus componentsManagerStandardAndFocus,
            IAccessRightsManager accessRightsManager,
            IPeopleManager peopleManager, IJobManager jobManager,
            IChangeHandlerManager changeHandlerManager, IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServices, IDatesValidator datesValidator,
            ILogger logger, IMediaBusinessLogic mediaBusinessLogic, ViewModelParameters viewModelParameters = null) :
            base(
                mediaManagerStandardAndFocus,
                componentsManagerStandardAndFocus,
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
        }

        #endregion constructors

        #region methods

        private void ClearDetails()
        {
            this.AccessProfiles = null;
            this.BlackListElectronicComponents = null;
            this.AllowedElectronicComponents = null;
            this.Jobs = null;
            this.AllowedMechanicalComponents = null;
        }

        #endregion methods

        #region overrides

        /// <inheritdoc />
        protected override async Task ReloadDetails()
        {
            // LoadDetailsAsync runs on a pool thread here, so its begin step and the clearing
            // happen off the UI thread.
            await Task.Run(() => this.LoadDetailsAsync());
        }

        /// <inheritdoc />
        protected override void LoadDetailsAsync(Action doneCallback = null)
        {
            this.OnLoadDetailsBegin();

            try
            {
                this.ClearDetails();
                // Completion is marshalled through the dispatcher; an exception thrown while
                // clearing is routed to OnLoadDetailFailed through the same dispatcher instead.
                UiServices.DispatcherService.Invoke(this.OnLoadDetailsEnd);
            }
            catch (Exception e)
            {
                UiServices.DispatcherService.Invoke(() => this.OnLoadDetailFailed(e));
            }
            finally
            {
                // The optional callback runs after success and after failure alike.
                if (doneCallback != null)
                {
                    doneCallback();
                }
            }
        }

        #endregion overrides
    }
}
