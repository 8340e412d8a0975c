/*
 * Loads the data for mass-editing the media of one locking plan under the Standard philosophy, and
 * builds the request that submits the edits. ExecuteLoadData reads media, time profiles and
 * electronic components for the current LockingPlanId through the query. It then loads each
 * medium's allowed components in batches while reporting progress through BusyService, and wraps
 * every medium in a StandardMediumItemViewModel. The injected business logic and validator are
 * handed to each item view model, and CreateRequest packages the modified entities with the plan
 * id and user name.
 */
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using Utility.Logging;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.Standard;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit;
using ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit.Standard;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Media.MassEdit.Validation;
using ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Common;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Standard
{
  [PhilosophySpecific(Philosophy.Standard)]
  public class StandardMediaMassEditViewModel
    : StandardAndFocusMediaMassEditViewModel<StandardMediumItemViewModel>
  {
    private readonly IStandardMediaMassEditQuery massEditQuery;
    private readonly IMediaBusinessLogic mediaBusinessLogic;
    private readonly IStandardMediumValidator mediumValidator;

    public StandardMediaMassEditViewModel(
      IStandardMediaMassEditQuery massEditQuery,
      IMediaBusinessLogic mediaBusinessLogic,
      IStandardMediumValidator mediumValidator,
      ICurrentUserManager currentUserManager,
      IMediaManager mediaManager,
      ICommandBus commandBus,
      IUiServicesFacade uiServicesFacade,
      IInfoBarService infoBarService,
      IMessenger messenger,
      IPreventExitService preventExitService,
      ILogger logger)
      : base(currentUserManager, mediaManager, commandBus, uiServicesFacade, infoBarService, messenger,
        preventExitService, logger)
    {
      this.massEditQuery = massEditQuery;
      this.mediaBusinessLogic = mediaBusinessLogic;
      this.mediumValidator = mediumValidator;
    }

    protected override void ExecuteLoadData()
    {
      // Materialized once because the media are enumerated three times below: for the lowest code,
      // the highest code and the item view models.
      var allMedia = massEditQuery.GetAllMedia(this.LockingPlanId).ToArray();
      this.MediumTimeProfiles =
        new System.Collections.ObjectModel.ObservableCollection<Data.ReadStore.Media.Models.
                                                                  MediumTimeProfileItem>(
          this.massEditQuery.GetMediumTimeProfiles(this.LockingPlanId));

      // Materialized so both component lists below hold the same view model objects rather than
      // creating new ones on each enumeration.
      this.AllComponents =
        this.massEditQuery.GetAllComponents(this.LockingPlanId)
            .Select(c => new ElectronicComponentItemViewModel(c))
            .ToArray();

      // Allowed components are fetched in batches of 1000 medium codes between the lowest and
      // highest code in the plan, with progress moving from 30 to 70. A plan without media
      // uses the default code for both bounds.
      var allowedComponents = ProgressedLoader.LoadAllowedComponents(
        this.massEditQuery,
        this.LockingPlanId,
        allMedia.Select(m => m.MediumCode).DefaultIfEmpty().Min(),
        allMedia.Select(m => m.MediumCode).DefaultIfEmpty().Max(),
        1000, 30, 70, this.BusyService);

      // Each list gets its own copy of the components, so removing an entry from the allow list
      // leaves the disallow list unchanged.
      this.AvailableComponentsToAllow =
        new System.ComponentModel.BindingList<ElectronicComponentItemViewModel>(this.AllComponents.ToList());
      this.AvailableComponentsToDisallow =
        new System.ComponentModel.BindingList<ElectronicComponentItemViewModel>(this.AllComponents.ToList());

      // Every medium starts in ItemsNotToEdit, and each item gets the business rules for its own
      // key type.
      this.ItemsNotToEdit =
        new System.ComponentModel.BindingList<StandardMediumItemViewModel>(allMedia.Select(
          m =>
          {
            var vm = new StandardMediumItemViewModel(
              this.mediaBusinessLogic.StandardAndFocusRules(m.KeyTypeId),
              this.mediumValidator,
              this.Logger);
            // The lookup matches the medium id against the loaded pairs; a medium with no entry
            // gets a default pair whose Value is null, so it falls back to an empty array of
            // allowed components.
            vm.SetEntity(
              m,
              allowedComponents.FirstOrDefault(x => x.Key == m.Id).Value ?? new int[0]);
            return vm;
          })
                                                                                .ToList());
    }

    /// <summary>
    /// The plan id, user name and modification packages are passed unchanged into the
    /// Standard-specific request type.
    /// </summary>
    protected override MediumMassEditRequest CreateRequest(
      int lockingplanId,
      string username,
      IEnumerable<IEntityModificationsPackage> modifiedEntities)
    {
      return new StandardMediumMassEditRequest(lockingplanId, username, modifiedEntities);
    }
  }
}
