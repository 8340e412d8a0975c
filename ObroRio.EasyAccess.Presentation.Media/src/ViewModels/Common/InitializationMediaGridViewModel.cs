/*
 * Builds the grid of initialization media for the current locking plan and connects it to shared
 * shell commands. The constructor checks its dependencies and registers three relay commands
 * (export to XLS, print preview and locking plan matrix printing), each of which only sends a
 * message through the messenger. Cleanup unregisters the same three commands, so the constructor
 * and Cleanup work as a pair for each instance. LoadData fetches the management statuses once,
 * reuses them for every row and builds each row through CreateEmptyViewModel. A failed load posts
 * an error info bar that carries a retry view model and the id to focus.
 */
using System;
using System.Collections.Generic;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using System.Windows.Input;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Data.Model.Media;
using GalaSoft.MvvmLight.Command;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Common.Licensing;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using Utility.Logging;
using Localization = ObroRio.EasyAccess.Common.Localization;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Common
{
    public class InitializationMediaGridViewModel :GridViewModelBase<InitializationMediumViewModel,InitializationMedium>
    {
        private readonly IEntityManipulator<InitializationMedium, int> mediaManipulator;
        private readonly IUnitOfWorkService unitOfWork;
        private readonly IMediaManager mediaManager;
        private readonly IShellCommands shellCommands;
        private readonly ICurrentUserManager userManager;
        private readonly IComponentsManager componentsManager;

        /// <summary>
        /// Supplies no command for a left double click on a row of this grid.
        /// </summary>
        public override ICommand LeftMouseDoubleClickCommand
        {
            get { return null; }
        }

        public InitializationMediaGridViewModel(IUnitOfWorkService unitOfWork, 
                                                IUiServicesFacade uiServices,
                                                IEntityManipulator<InitializationMedium, int> mediaManipulator,
                                                IMediaManager mediaManager,
                                                IComponentsManager componentsManager,
                                                IShellCommands shellCommands,
                                                ICurrentUserManager userManager,
                                                ILicensingManager licensingManager, 
                                                ILogger logger)
            :base(uiServices, shellCommands, logger)
        {
            // Every dependency except the logger is checked before any field is assigned, so a
            // null argument stops construction before any command is registered.
            if (unitOfWork == null) throw new ArgumentNullException("unitOfWork");
            if (uiServices == null) throw new ArgumentNullException("uiServices");
            if (mediaManipulator==null) throw new ArgumentNullException("mediaManipulator");
            if (mediaManager==null) throw new ArgumentNullException("mediaManager");
            if (componentsManager==null) throw new ArgumentNullException("componentsManager");
            if (shellCommands==null) throw new ArgumentNullException("shellCommands");
            if (userManager == null) throw new ArgumentNullException("userManager");
            if (licensingManager == null) throw new ArgumentNullException("licensingManager");
            this.unitOfWork = unitOfWork;
            this.mediaManipulator = mediaManipulator;
            this.mediaManager = mediaManager;
            this.componentsManager = componentsManager;
            this.shellCommands = shellCommands;
            this.userManager = userManager;

            // Each can-execute predicate combines the base CanExecute with a permission check on
            // the current user, and it is evaluated again each time the command is queried.
            var exportGridToXlsCommand = new SafeRelayCommand(() =>
            {
                MessengerInstance.Send(new ExportGridToXlsMessage());
            }, () => CanExecute() && userManager.CanExecute(MediaActions.ExportGridToXls));

            var gridPrintPreviewCommand = new SafeRelayCommand(() =>
            {
                MessengerInstance.Send(new GridPrintPreviewMessage());
            }, () => CanExecute() && userManager.CanExecute(MediaActions.GridPrintPreview));

            var printLockingplanMatrixCommand = new SafeRelayCommand(() =>
            {
                MessengerInstance.Send(new PrintLockingplanMatrixMessage());
            }, () => CanPrintLockingPlanMatrix());

            // These registrations are undone in Cleanup, which clears the same three shell command
            // slots.
            this.shellCommands.ExportGridToXlsCommand.RegisterCommand(exportGridToXlsCommand);
            this.shellCommands.GridPrintPreviewCommand.RegisterCommand(gridPrintPreviewCommand);
            this.shellCommands.PrintLockingplanMatrixCommand.RegisterCommand(printLockingplanMatrixCommand);
        }

        /// <summary>
        /// Needs both the base CanExecute result and a mechanics license with the print permission;
        /// a null current license gives false without asking for the permission.
        /// </summary>
        private bool CanPrintLockingPlanMatrix()
        {
            var anyCellSelected = CanExecute();
            var license = userManager.CurrentLicense;
            var menuItemIsVisible = license != null && license.IsMechanics && userManager.CanExecute(LockingPlanActions.PrintLockingPlanMatrix);
            return anyCellSelected && menuItemIsVisible;
        }

        protected override IList<InitializationMediumViewModel> LoadData()
        {
            // Materialized once and shared by every row in the projection below, instead of being
            // fetched per row.
            var allMediaManagementStatuses = mediaManager.GetAllMediaManagementStatuses()
                                                         .ToList();

            var currentPhilosophy = userManager.GetCurrentLockingPlanPhilosophy();
            // Only the FocusPro philosophy has a performance profile, the localized "Big" name;
            // for any other philosophy every row gets an empty string.
            var performanceProfile = currentPhilosophy == Philosophy.FocusPro ? Localization.Model.ElectronicComponent.CylinderType.EnumNames.ResourceManager.GetString("Big") : string.Empty;
            // ToArray forces the projection here, so every row view model is built and filled
            // inside LoadData rather than when the grid later enumerates the result.
            return mediaManager.GetAllInitializationMediaFullDetailsForCurrentLockingPlan()
                               .Select(medium =>
                               {
                                   // SetEntity must run before SetManagementStatus, because that
                                   // method matches statuses against the entity's management
                                   // status id.
                                   var vm = CreateEmptyViewModel();
                                   vm.SetEntity(medium);
                                   vm.SetManagementStatus(allMediaManagementStatuses);
                                   vm.PerformanceProfile = performanceProfile; //now is the same for the whole grid
                                   return vm;
                               })
                               .ToArray();
        }

        /// <summary>
        /// The exception is not used here; the error bar gets a RetryRefreshViewModel keyed by the
        /// grid name with idToFocus, plus localized caption, message and button text.
        /// </summary>
        protected override void OnDataLoadFailed(Exception e, int? idToFocus)
        {
            MessengerInstance.Send(OpenInfoBarMessage.CreateError("InfoBarMessageWithButton", new RetryRefreshViewModel("InitializationMediaGrid", idToFocus, Logger)
            {
                Caption = Localization.Presentation.Media.MediaStrings.InitializationMediaGridLoadFailedInfoBarCaption,
                Message = Localization.Presentation.Media.MediaStrings.InitializationMediaGridLoadFailedInfoBarMessage,
                ActionText = Localization.Presentation.Media.MediaStrings.InitializationMediaGridLoadFailedInfoBarButtonText
            }));
        }

        /// <summary>
        /// Every row is given the grid's own service instances, so all rows share one unit of work
        /// and one manipulator.
        /// </summary>
        protected override InitializationMediumViewModel CreateEmptyViewModel()
        {
            return new InitializationMediumViewModel(mediaManager, componentsManager, mediaManipulator, unitOfWork, UiServices);
        }

        /// <summary>
        /// Base cleanup runs first, then the three shell command slots filled in the constructor
        /// are cleared.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            shellCommands.ExportGridToXlsCommand.UnregisterCommand();
            shellCommands.GridPrintPreviewCommand.UnregisterCommand();
            shellCommands.PrintLockingplanMatrixCommand.UnregisterCommand();
        }
    }
}
