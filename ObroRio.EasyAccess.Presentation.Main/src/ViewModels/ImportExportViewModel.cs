/*
 * Hosts the import and export panes. It resolves both controllers by name and initializes them
 * with the lifetime scope, then exposes their views and reaches their view models through each
 * view's DataContext. A ClearImportExportResult message clears both panes' results. Cleanup
 * releases both controllers.
 */
using System.Windows;
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Export.ViewModels;
using ObroRio.EasyAccess.Presentation.Import.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Main.ViewModels
{
    public class ImportExportViewModel : ViewModelBase
    {
        private IController importController;
        private FrameworkElement importView;
        private FrameworkElement exportView;
        private IController exportController;

        public FrameworkElement ImportView
        {
            get
            {
                return importView;
            }

            private set
            {
                Set(() => ImportView, ref importView, value);
            }
        }

        /// <summary>
        /// Returns null when there is no import view or its DataContext is not an
        /// ImportDetailViewModel.
        /// </summary>
        public ImportDetailViewModel ImportViewModel
        {
            get
            {
                if (ImportView != null)
                {
                    return ImportView.DataContext as ImportDetailViewModel;
                }

                return null;
            }
        }

        public FrameworkElement ExportView
        {
            get
            {
                return exportView;
            }

            set
            {
                Set(() => ExportView, ref exportView, value);
            }
        }

        /// <summary>
        /// Not backed by a field. It reads the import view model's ImportResultInfo each time and
        /// raises no change notification of its own.
        /// </summary>
        public string ResultText
        {
            get
            {
                return ImportViewModel.ImportResultInfo;
            }
        }

        public ExportDetailViewModel ExportViewModel
        {
            get
            {
                if (ExportView != null)
                {
                    return ExportView.DataContext as ExportDetailViewModel;
                }

                return null;
            }
        }

        public ImportExportViewModel(ILifetimeScope scope)
        {
            importController = scope.ResolveNamed<IController>("ImportDetail");
            // Receives the scope itself, unlike the backup and restore controllers, and the view
            // is read only after initialization.
            importController.Initialize(scope);
            ImportView = importController.View;
            exportController = scope.ResolveNamed<IController>("ExportDetail");
            exportController.Initialize(scope);
            ExportView = exportController.View;

            MessengerInstance.Register<ClearImportExportResult>(this, ClearResult);
        }

        private void ClearResult(ClearImportExportResult obj)
        {
            // Both view models are used without null checks, so both views must have their detail
            // view models when the message arrives.
            ImportViewModel.ClearResult();
            ExportViewModel.ClearResult();
        }

        public override void Cleanup()
        {
            base.Cleanup();

            // Base cleanup runs first, then each controller is cleaned up and its reference
            // dropped.
            importController.Cleanup();
            importController = null;
            exportController.Cleanup();
            exportController = null;
        }
    }
}
