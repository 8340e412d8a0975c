/*
 * Lets the user choose page settings, then exports the grid's table view as a PDF into the temp
 * folder and opens that file with the shell. The chosen paper kind, orientation and margins are
 * copied onto the printable link before export. Export errors are logged rather than shown.
 */
using System;
using System.IO;
using System.Windows;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Common.Controllers
{
    public class GridPrintPreview : IGridPrintPreview
    {
        private readonly ILogger logger;
        private readonly IUiServicesFacade uiServices;

        public GridPrintPreview(ILogger logger, IUiServicesFacade uiServices)
        {
            if (logger == null) throw new ArgumentNullException("logger");
            if (uiServices == null) throw new ArgumentNullException("uiServices");

            this.logger = logger;
            this.uiServices = uiServices;
        }

        public void ShowPrintPreview(GridControl grid, Window owner)
        {
            var config = new PageSettingsConfiguratorService();
            // The name combines local time, formatted as yyyy-MM-dd_HH-mm-ss, with the grid name,
            // so previews of the same grid get separate files unless they fall within the same
            // second.
            var defaultFileName = string.Format("{0}_{1}.pdf", DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"), grid.Name);

            PrintingSystem ps = new PrintingSystem();
            // Configure returns a nullable bool; only an explicit true continues, and cancel or
            // null do nothing.
            var accepted = config.Configure(ps.PageSettings, owner);

            if (accepted ?? false)
            {
                var view = (TableView)grid.View;
                // PrintAutoWidth is set on the grid's live view and stays set after the preview.
                view.PrintAutoWidth = true;

                var link = new PrintableControlLink(view)
                {
                    PaperKind = ps.PageSettings.PaperKind,
                    Landscape = ps.PageSettings.Landscape,
                    Margins = ps.PageSettings.Margins
                };

                var filepath = Path.Combine(Path.GetTempPath(), defaultFileName);
                using (var ms = new MemoryStream())
                {
                    try
                    {
                        link.ExportToPdf(ms);
                        using (var file = File.Create(filepath))
                        {
                            ms.WriteTo(file);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only logged: the shell open below still runs even when no file was
                        // written.
                        logger.Error(ex, "Show print preview error.");
                    }
                }

                uiServices.ShellFileOpen.SafeOpenFile(filepath);
            } 
        }
    }
}
