// Stand-in for DevExpress WPF 17.2 printing (DevExpress.Xpf.Printing, DevExpress.XtraPrinting): page
// settings and the link that exports a grid view. The stand-in has no report engine: every export
// throws NotSupportedException, which the project's exporters catch and show or log.
using System;
using System.Drawing.Printing;
using System.IO;
using System.Windows;
using DevExpress.XtraPrinting;

namespace DevExpress.Xpf.Printing
{
    /// <summary>A control a PrintableControlLink can print or export (the grid's TableView).</summary>
    public interface IPrintableControl
    {
    }

    public class PrintableControlLink
    {
        public PrintableControlLink(IPrintableControl printableControl)
        {
            if (printableControl == null) throw new ArgumentNullException("printableControl");
            PrintableControl = printableControl;
            PaperKind = PaperKind.A4;
            Margins = new Margins(100, 100, 100, 100);
        }

        public IPrintableControl PrintableControl { get; private set; }

        public bool Landscape { get; set; }

        public Margins Margins { get; set; }

        public PaperKind PaperKind { get; set; }

        public void ExportToXls(Stream stream)
        {
            throw NoExport("XLS");
        }

        public void ExportToXlsx(Stream stream)
        {
            throw NoExport("XLSX");
        }

        public void ExportToPdf(Stream stream)
        {
            throw NoExport("PDF");
        }

        private static NotSupportedException NoExport(string format)
        {
            return new NotSupportedException(
                "Grid export to " + format + " needs the DevExpress printing library, which this build replaces with a stand-in.");
        }
    }

    /// <summary>Asks the user for page settings; the stand-in has no dialog.</summary>
    public class PageSettingsConfiguratorService
    {
        /// <summary>Shows the page setup dialog: true when accepted; null here, as no dialog is shown.</summary>
        public bool? Configure(XtraPageSettingsBase pageSettings, Window ownerWindow)
        {
            return null;
        }
    }
}

namespace DevExpress.XtraPrinting
{
    public class XtraPageSettingsBase
    {
        public XtraPageSettingsBase()
        {
            PaperKind = PaperKind.A4;
            Margins = new Margins(100, 100, 100, 100);
        }

        public PaperKind PaperKind { get; set; }

        public bool Landscape { get; set; }

        public Margins Margins { get; set; }
    }

    public class PrintingSystem
    {
        public PrintingSystem()
        {
            PageSettings = new XtraPageSettingsBase();
        }

        public XtraPageSettingsBase PageSettings { get; private set; }
    }
}
