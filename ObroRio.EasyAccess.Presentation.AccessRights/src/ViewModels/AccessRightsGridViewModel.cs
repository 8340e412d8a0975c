/*
 * Loads access data for the current locking plan through the dispatcher service and can narrow it
 * to chosen components or media. It publishes the media, components and raw access rows, plus a
 * new fast-grid model. The export and refresh commands are registered with the shell when the view
 * model is built and unregistered in Cleanup, which Dispose calls. Each new grid model is handed
 * to the date-time filter panel. The help tooltip switches to the filtered legend while that
 * model's FilterDateTime has a value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight.Threading;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.AccessRights;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Filters;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.AccessRights.ViewModels {
  public sealed class AccessRightsGridViewModel : ViewModelBase, IRefreshableGrid, IDisposable {
    private readonly IUiServicesFacade uiServices;
    private readonly IShellCommands shellCommands;
    private readonly IAccessRightsManager accessRightsManager;
    private readonly ObroRio.EasyAccess.Common.Services.IMediaManager mediaManager;
    private readonly ILogger logger;
    private readonly HelpToolTipViewModel regularToolTip;
    private readonly HelpToolTipViewModel filteredToolTip;
    private IList<MediumItemViewModel> media;
    private IList<ElectronicComponentViewModel> components;
    private IList<MediumAccessInfo> mediumAccesses;
    private AccessRightsFastGridViewModel accessRights;
    private HelpToolTipViewModel helpToolTip;

    public AccessRightsGridViewModel(IUiServicesFacade uiServices, IShellCommands shellCommands,
      ICurrentUserManager currentUserManager, IAccessRightsManager accessRightsManager,
      ObroRio.EasyAccess.Common.Services.IMediaManager mediaManager, ILogger logger)
      : base() {
      this.uiServices = uiServices;
      this.shellCommands = shellCommands;
      this.accessRightsManager = accessRightsManager;
      this.mediaManager = mediaManager;
      this.logger = logger;
      // The panel gets its grid model later, in the AccessRights setter.
      this.FilterDateTime = new DateTimeFilterViewModel(this.logger);

      // Export is enabled only while no load is running and currentUserManager.CanExecute(7003)
      // returns true. It only sends a message; the export itself is done by whoever receives it.
      var exportGridToXlsCommandViewModel = new CommandViewModel(
          (object o) =>
            this.MessengerInstance.Send(new ExportGridToXlsMessage()),
          (object o) => !this.IsBusy
            && currentUserManager.CanExecute(7003)
        );
      this.shellCommands.ExportGridToXlsCommand.RegisterCommand(
        exportGridToXlsCommandViewModel);
      // Refreshing first closes any open info bar, so a message from an earlier load does not stay
      // on screen over fresh data.
      this.shellCommands.RefreshViewCommand.RegisterCommand(
        new SimpleCommand(this.RefreshView));

      this.regularToolTip = new HelpToolTipViewModel(
        new HelpDetailViewModel(@"Images\access-empty-20.png",
          AccessRightStrings.HelpTooltipRegularEmptyDesc),
        new HelpDetailViewModel(@"Images\access-denied-20.png",
          AccessRightStrings.HelpTooltipRegularDeniedDesc),
        new HelpDetailViewModel(@"Images\access-granted-20.png",
          AccessRightStrings.HelpTooltipRegularGrantedDesc),
        new HelpDetailViewModel(@"Images\access-timed-20.png",
          AccessRightStrings.HelpTooltipRegularTimedDesc));
      // The filtered legend has three entries and no timed entry, unlike the regular one.
      this.filteredToolTip = new HelpToolTipViewModel(
        new HelpDetailViewModel(@"Images\access-empty-20.png",
          AccessRightStrings.HelpTooltipFilteredEmptyDesc),
        new HelpDetailViewModel(@"Images\access-denied-20.png",
          AccessRightStrings.HelpTooltipFilteredDeniedDesc),
        new HelpDetailViewModel(@"Images\access-granted-20.png",
          AccessRightStrings.HelpTooltipFilteredGrantedDesc));

      // No filter time exists yet, so the regular legend applies.
      this.helpToolTip = this.regularToolTip;
    }

    private void RefreshView() {
      this.MessengerInstance.Send(new CloseInfoBarMessage());
      this.RefreshAsync();
    }

    public IList<MediumItemViewModel> Media {
      get { return this.media; }
      private set { this.Set(() => this.Media, ref this.media, value); }
    }

    public IList<ElectronicComponentViewModel> Components {
      get { return this.components; }
      private set { this.Set(() => this.Components, ref this.components, value); }
    }

    public IList<MediumAccessInfo> MediumAccesses {
      get => this.mediumAccesses;
      private set => this.Set(ref this.mediumAccesses, value);
    }

    public AccessRightsFastGridViewModel AccessRights {
      get => this.accessRights;
      private set {
        var oldValue = this.accessRights;
        // Set returns false for the same instance, which leaves the handlers and tooltip
        // untouched.
        if (!this.Set(ref this.accessRights, value)) {
          return;
        }

        // Swapping the handler means only the current grid model's filter changes drive the
        // tooltip.
        if (oldValue != null) {
          oldValue.PropertyChanged -= this.AccessRightsOnPropertyChanged;
        }
        if (value != null) {
          value.PropertyChanged += this.AccessRightsOnPropertyChanged;
        }

        // OnDataLoaded always passes a newly built model with no filter time, so after a refresh
        // the grid is unfiltered and the regular legend is shown.
        this.FilterDateTime.FastGridViewModel = value;
        this.HelpToolTip = value != null && value.FilterDateTime.HasValue
          ? this.filteredToolTip
          : this.regularToolTip;
      }
    }

    public DateTimeFilterViewModel FilterDateTime { get; }

    public HelpToolTipViewModel HelpToolTip {
      get => this.helpToolTip;
      private set => this.Set(ref this.helpToolTip, value);
    }

    /// <summary>
    /// This filter applies to the next load only, because LoadData clears it after use.
    /// </summary>
    public MediaComponentsFilter Filter { get; set; }

    /// <summary>
    /// IsBusy stays true until one of the callbacks runs, which also keeps export disabled
    /// meanwhile. Each callback clears IsBusy before handling the result or the error.
    /// </summary>
    public void RefreshAsync(int? idToFocus = null) {
      this.IsBusy = true;

      this.uiServices.DispatcherService.RunAsyncAndContinue(
        this.LoadData,
        (loadedData) => {
          this.IsBusy = false;
          this.OnDataLoaded(loadedData, idToFocus);
        },
        (exception) => {
          this.IsBusy = false;
          this.OnDataLoadFailed(exception, idToFocus);
        }
      );
    }

    public override void Cleanup() {
      base.Cleanup();

      this.shellCommands.ExportGridToXlsCommand.UnregisterCommand();
      this.shellCommands.RefreshViewCommand.UnregisterCommand();
    }

    private void OnDataLoaded(LockingPlanAccessInfo loadedData, int? idToFocus) {
      // Each medium must be a Medium from Data.Model.Media, otherwise this cast throws.
      this.Media = loadedData.AllMediumAccesses.Select(m =>
        new MediumItemViewModel((Medium) m.Medium, this.mediaManager)).ToList();
      // Components are paired with entry points by index, so AllEntryPoints must line up with
      // AllComponents.
      this.Components = loadedData.AllComponents.Select((c, i) =>
          new ElectronicComponentViewModel(c, loadedData.AllEntryPoints[i], this.logger))
        .ToList();
      this.MediumAccesses = loadedData.AllMediumAccesses;
      // The grid model is set last; its setter also rewires the filter panel and resets the
      // legend.
      this.AccessRights = new AccessRightsFastGridViewModel(loadedData.AllMediumAccesses);
    }

    private void OnDataLoadFailed(Exception exception, int? idToFocus) {
      this.logger.Error(exception, "Loading of the access rights failed");
      // On failure the error goes to the log and an info bar, and the previously loaded lists stay
      // as they were.
      this.MessengerInstance.Send(OpenInfoBarMessage.CreateError(CommonStrings.LoadOfDataFailed));
    }

    private LockingPlanAccessInfo LoadData() {
      var loadedData = this.accessRightsManager.GetAccessInfoForCurrentLockingPlan();
      if (this.Filter == null) {
        return loadedData;
      }

      // The component filter takes precedence: when both ID sets are given, MediumIds is ignored.
      if (this.Filter.ComponentIds != null) {
        var components = new List<ElectronicComponent>();
        var entryPoints = new List<EntryPoint>();
        // Each row is copied with an empty access list, so the loaded rows are not changed while
        // columns are picked. Example: components [A, B, C] with filter {C, A} keep A then C, and
        // each row takes entries 0 and 2. Plan order wins over filter order.
        var mediumAccesses = loadedData.AllMediumAccesses.Select(ma =>
            new MediumAccessInfo(ma.Medium, new List<ComponentAccessInfo>()))
          .ToList();
        for (var i = 0; i < loadedData.AllComponents.Count; i++) {
          if (this.Filter.ComponentIds.Contains(loadedData.AllComponents[i].Id)) {
            components.Add(loadedData.AllComponents[i]);
            entryPoints.Add(loadedData.AllEntryPoints[i]);
            for (var j = 0; j < mediumAccesses.Count; j++) {
              // This relies on each row's AccessInfos being aligned by index with AllComponents.
              mediumAccesses[j].AccessInfos.Add(loadedData.AllMediumAccesses[j].AccessInfos[i]);
            }
          }
        }

        loadedData = new LockingPlanAccessInfo(components, entryPoints, mediumAccesses);
      }
      else if (this.Filter.MediumIds != null) {
        // The medium filter keeps every component and entry point and drops only the rows whose
        // medium Id is not listed.
        loadedData = new LockingPlanAccessInfo(loadedData.AllComponents,
          loadedData.AllEntryPoints,
          loadedData.AllMediumAccesses.Where(ma => this.Filter.MediumIds.Contains(((Medium) ma.Medium).Id)).ToList());
      }

      // The filter is cleared even when neither ID set was given.
      this.Filter = null;
      return loadedData;
    }

    /// <summary>
    /// Only FilterDateTime changes matter here. The handler reads AccessRights rather than the
    /// sender, which matches because only the current model is subscribed.
    /// </summary>
    private void AccessRightsOnPropertyChanged(object sender, PropertyChangedEventArgs e) {
      if (e.PropertyName == nameof(AccessRightsFastGridViewModel.FilterDateTime)) {
        this.HelpToolTip = this.AccessRights.FilterDateTime.HasValue
          ? this.filteredToolTip
          : this.regularToolTip;
      }
    }

    public void Dispose() {
      this.Cleanup();
    }
  }
}
