/*
 * Drives duplicating one template standard medium onto other media of a locking plan. On loading,
 * it fetches all media of the plan, shows the template as the edited entity and wraps every other
 * medium in a standard item with rules chosen by its key type. Ending the edit defers to the base
 * class and then sets progress. CreateRequest packages the modifications as a standard mass-edit
 * request. Unlike the focus variant, it has no denied-component copying and no extra attributes to
 * apply.
 */
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using Utility.Logging;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit;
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
  public class DuplicateMediaDetailViewModel
    : StandardAndFocusDuplicateMediaDetailViewModel<StandardMediumItemViewModel, StandardMedium>
  {
    private readonly IStandardMediaMassEditQuery dataQuery;
    private readonly IMediaBusinessLogic mediaBusinessLogic;
    private readonly IStandardMediumValidator mediumValidator;
    private readonly ILogger logger;

    public DuplicateMediaDetailViewModel(
      IStandardMediaMassEditQuery dataQuery,
      IMediaBusinessLogic mediaBusinessLogic,
      IStandardMediumValidator mediumValidator,
      ICurrentUserManager currentUserManager,
      ICommandBus commandBus,
      IUiServicesFacade uiServicesFacade,
      IInfoBarService infoBarService,
      IMessenger messenger,
      IPreventExitService preventExitService,
      ILogger logger)
      : base(dataQuery, currentUserManager, commandBus, uiServicesFacade, infoBarService, messenger,
        preventExitService)
    {
      this.dataQuery = dataQuery;
      this.mediaBusinessLogic = mediaBusinessLogic;
      this.mediumValidator = mediumValidator;
      this.logger = logger;
    }

    /// <summary>
    /// Chooses the standard request type for the base class's packaged modifications.
    /// </summary>
    protected override MediumMassEditRequest CreateRequest(
      int lockingplanId,
      string username,
      IEnumerable<IEntityModificationsPackage> modifiedEntities)
    {
      return new StandardMediumMassEditRequest(lockingplanId, username, modifiedEntities);
    }

    protected override void OnDataLoading(int templateMediumId)
    {
      // Materialized once before filtering, so the query runs only one time.
      var allMedia = this.dataQuery.GetAllMedia(this.LockingPlanId).ToArray();

      var templateMedium = this.dataQuery.GetDuplicationTemplateMedium(templateMediumId);

      SetEntity(templateMedium);
      // The template is excluded by Id, so only the other media can be chosen as duplication
      // targets.
      ItemsNotToEdit = new System.ComponentModel.BindingList<StandardMediumItemViewModel>(allMedia
          .Where(m => m.Id != templateMediumId)
          .Select(
            m =>
            {
              var vm = new StandardMediumItemViewModel(
                this.mediaBusinessLogic.StandardAndFocusRules(m.KeyTypeId),
                this.mediumValidator, logger);
              // Loaded with null allowed components, like the focus duplication items.
              vm.SetEntity(m, null);
              return vm;
            })
          .ToList());

      // Loading reports 95 percent progress once the item list is built.
      this.SetProgress(95);
    }

    protected override void OnEndEdit(int minMediaCode, int maxMediaCode)
    {
      // Base editing work runs first, then progress is set to 85.
      base.OnEndEdit(minMediaCode, maxMediaCode);

      this.SetProgress(85);
    }
  }
}
