/*
 * Exports a DevExpress grid's table view to a spreadsheet file chosen by the user. ExportToXls
 * asks through a WinForms save dialog directly. ExportGeneric goes through the facade's file
 * service and offers a third, CSV choice, which it hands to an ICommand attached to the grid via
 * the ExportDataCommand attached property. Both methods render into a MemoryStream first and write
 * the target file only after the export call has returned. Any exception ends up in a message box
 * instead of propagating. The class derives from DependencyObject so it can own that attached
 * property.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Common.Controllers
{
    public class GridExporter : DependencyObject, IGridExporter
    {
        private readonly IUiServicesFacade uiServices;

        public GridExporter(ILogger logger, IUiServicesFacade uiServices)
        {
            if (uiServices == null) throw new ArgumentNullException("uiServices");

            this.uiServices = uiServices;
        }

        public void ExportToXls(GridControl grid)
        {
            // The grid's Name doubles as a resource key: a non-empty localized entry under that
            // key becomes the suggested file name, otherwise the raw Name is suggested.
            var initialFileName = string.IsNullOrEmpty(CommonStrings.ResourceManager.GetString(grid.Name)) ? grid.Name : CommonStrings.ResourceManager.GetString(grid.Name);
            var dialog = new SaveFileDialog { FileName = initialFileName, DefaultExt = ".xlsx", Filter = "Excel Workbook (*.xlsx)|*.xlsx|Excel 97-2003 Workbook (*.xls)|*.xls" };

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // The cast requires the grid's view to be a TableView; any other view type
                    // throws InvalidCastException, which the catch below reports.
                    var link = new PrintableControlLink((TableView)grid.View);

                    using (MemoryStream ms = new MemoryStream())
                    {
                        // FilterIndex is 1-based and follows the order of the Filter string above:
                        // 1 selects .xlsx and 2 selects .xls.
                        switch (dialog.FilterIndex)
                        {
                            case 1:
                                link.ExportToXlsx(ms);
                                break;
                            case 2:
                                link.ExportToXls(ms);
                                break;
                        }

                        // The file is opened only after the export into memory has succeeded, so a
                        // failed export does not create or truncate the chosen file.
                        using (Stream stream = dialog.OpenFile())
                        {
                            ms.WriteTo(stream);
                        }
                    }
                }
                catch (Exception ex)
                {
                    uiServices.MessageBoxService.ShowMessage(string.Format(CommonStrings.ErrorDuringGridExport, ex.Message));
                }
            }
        }

        /// <summary>
        /// An attached property lets XAML put an export command on any element. ExportGeneric reads
        /// it from the grid for the CSV choice.
        /// </summary>
        public static readonly DependencyProperty ExportDataCommandProperty =
            DependencyProperty.RegisterAttached("ExportDataCommand", typeof(ICommand), typeof(GridExporter));

        public static ICommand GetExportDataCommand(UIElement element)
        {
            return (ICommand)element.GetValue(ExportDataCommandProperty);
        }

        public static void SetExportDataCommand(UIElement element, ICommand value)
        {
            element.SetValue(ExportDataCommandProperty, value);
        }

        /// <summary>
        /// The file service is configured and then shows its save dialog, which returns a tuple of
        /// the dialog result and the chosen path. The selected filter index then decides the
        /// format.
        /// </summary>
        public void ExportGeneric(GridControl grid, string defaultFileName)
        {
            IFileService service = uiServices.FileService;
            service.InitialFileName = defaultFileName;
            service.Filter = CommonStrings.XLSXXLSCSVFileFilter;

            var fileInfo = service.ShowSaveDialog();

            DialogResult dialogResult = fileInfo.Item1;
            string filename = fileInfo.Item2;

            if (dialogResult == DialogResult.OK)
            {
                try
                {
                    var link = new PrintableControlLink((TableView)grid.View);

                    using (MemoryStream ms = new MemoryStream())
                    {
                        // The cases assume the filter string lists xlsx, xls and csv in that
                        // order; an index outside 1..3 writes nothing.
                        switch (service.SaveFileDialogFilterIndex)
                        {
                            case 1: //xlsx supported!
                                link.ExportToXlsx(ms);
                                using (Stream stream = service.CreateFileStream(filename))
                                {
                                    ms.WriteTo(stream);
                                }
                                break;
                            case 2: //xls supported!
                                link.ExportToXls(ms);
                                using (Stream stream = service.CreateFileStream(filename))
                                {
                                    ms.WriteTo(stream);
                                }
                                break;
                            // CSV is not produced here: the grid's attached command receives
                            // service.FileName and does the export itself. If no command is
                            // attached or CanExecute returns false, nothing is written and no
                            // message appears.
                            case 3: //csv
                                ICommand exportDataCommand = GetExportDataCommand(grid);
                                var fileName = service.FileName;

                                if (exportDataCommand != null && exportDataCommand.CanExecute(fileName))
                                {
                                    exportDataCommand.Execute(fileName);
                                }
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors from either spreadsheet format or from the command end here and are
                    // shown with the generic export message.
                    uiServices.MessageBoxService.ShowMessage(string.Format(CommonStrings.ErrorDuringExport, ex.Message));
                }
                
            }
        }

    }
}
