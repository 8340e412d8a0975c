/*
 * Drives duplicating one template focus medium onto other media of a locking plan. On loading, it
 * fetches every medium of the plan, shows the template as the edited entity and wraps each other
 * medium in a duplication item. When editing ends, the base class does its work first. If
 * CopyDeniedComponents is set, this class then loads denied components for the given media-code
 * range and gives each item to edit both its own list and the template's list.
 * SetAttributesOnItems adds the two focus-only flags to the values copied from the template, and
 * CreateRequest packages the resulting modifications as a focus mass-edit request.
 */
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using Utility.Logging;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.Focus;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit;
using ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit.Focus;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Media.MassEdit.Validation;
using ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Common;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Focus
{
  [PhilosophySpecific(Philosophy.Focus)]
  public class DuplicateMediaDetailViewModel
    : StandardAndFocusDuplicateMediaDetailViewModel<FocusMediumItemDuplicationViewModel, FocusMedium>
  {
    /// <summary>
    /// Focus-specific query, also passed to the base, used here to load media, the template and
    /// denied components.
    /// </summary>
    private readonly IFocusMediaMassEditQuery dataQuery;
    private readonly IMediaBusinessLogic mediaBusinessLogic;
    private readonly IFocusMediumValidator mediumValidator;
    private readonly ILogger logger;

    public DuplicateMediaDetailViewModel(
      IFocusMediaMassEditQuery dataQuery,
      IMediaBusinessLogic mediaBusinessLogic,
      IFocusMediumValidator mediumValidator,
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
    /// Backing field for CopyDeniedComponents; OnEndEdit reads it to decide whether denied
    /// components are copied at all.
    /// </summary>
    private bool copyDeniedComponents;
    public bool CopyDeniedComponents
    {
      get
      {
        return this.copyDeniedComponents;
      }
      set
      {
        this.copyDeniedComponents = value;
        this.RaisePropertyChanged(() => this.CopyAllowedComponents);
      }
    }

    /// <summary>
    /// Chooses the focus request type for the base class's packaged modifications of the locking
    /// plan and user.
    /// </summary>
    protected override MediumMassEditRequest CreateRequest(int lockingplanId, string username, IEnumerable<IEntityModificationsPackage> modifiedEntities)
    {
      return new FocusMediumMassEditRequest(lockingplanId, username, modifiedEntities);
    }

    protected override void OnDataLoading(int templateMediumId)
    {
      // Materialized once, so the query runs a single time before filtering and wrapping.
      var allMedia = this.dataQuery.GetAllMedia(this.LockingPlanId).ToArray();

      var templateMedium = this.dataQuery.GetDuplicationTemplateMedium(templateMediumId);

      // The template medium is loaded by its own query call, separate from the list of all media.
      this.SetEntity(templateMedium);

      // Every medium except the template becomes a candidate, matched by Id; each wrapper gets
      // rules chosen by that medium's key type. For example, with media 1, 2 and 3 and template 2,
      // the list holds wrappers for 1 and 3.
      ItemsNotToEdit = new System.ComponentModel.BindingList<FocusMediumItemDuplicationViewModel>(
          (allMedia
          .Where(m => m.Id != templateMediumId)
          .Select(
            m =>
            {
              var vm = new FocusMediumItemDuplicationViewModel(
                this.mediaBusinessLogic.StandardAndFocusRules(m.KeyTypeId), this.mediumValidator, logger);
              vm.SetEntity(m);
              return vm;
            })
          .ToList()));
    }

    protected override void OnEndEdit(int minMediaCode, int maxMediaCode)
    {
      // Base work runs before any denied-component modifications are added to the items.
      base.OnEndEdit(minMediaCode, maxMediaCode);

      if (this.CopyDeniedComponents)
      {
        // Returns denied component ids keyed by medium id for media whose codes fall between
        // minMediaCode and maxMediaCode; the busy service receives progress while loading.
        var deniedComponentsPerMedium =
          ProgressedLoader.LoadDeniedComponents(this.dataQuery, this.LockingPlanId, minMediaCode, maxMediaCode,
            1000, 55, 80, this.BusyService);

        // The template may have no entry, which leaves this null.
        var deniedComponentsToCopy = deniedComponentsPerMedium.GetValueOrDefault(this.TemplateMedium.Id);

        foreach (var medium in this.ItemsToEdit)
        {
          var deniedComponents = deniedComponentsPerMedium.GetValueOrDefault(medium.Id);
          // Missing lists become empty arrays, so every item to edit gets the call, even when it
          // or the template has no denied components.
          medium.CreateDeniedComponentModifications(deniedComponents ?? new int[0], deniedComponentsToCopy ?? new int[0]);
        }
      }

      // Progress is set to 85 whether or not denied components were copied.
      this.SetProgress(85);
    }

    protected override void SetAttributesOnItems()
    {
      base.SetAttributesOnItems();
      // After the base attributes, the template's two focus-only flags are applied to the items,
      // so they are duplicated as well.
      this.SetMassEditValue(m => m.AutoUpdateEndDateActive, this.TemplateMedium.AutoUpdateEndDateActive);
      this.SetMassEditValue(m => m.DoesCollectBatteryStatus, this.TemplateMedium.DoesCollectBatteryStatus);
    }
  }
}
