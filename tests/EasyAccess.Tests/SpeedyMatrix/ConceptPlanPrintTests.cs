/*
 * Fills the print's private fields by reflection and calls its private steps directly. Plan takes
 * the page size for a format from the class's per-format value tables, builds row and column data
 * with IDs 1 to n, sets the marks and runs CalcPrintingPages. The tests then read the resulting
 * page list, or run PrintPages, write the document to a temporary PDF and check the text drawn on
 * its pages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using IDEALSoftware.VpeProfessional;
using ox.SpeedyMatrix.Print;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;
using Xunit;

namespace EasyAccess.Tests.SpeedyMatrix
{
    /// <summary>
    /// The concept plan print without a database: Run reads the plan through ZALVIMEXData only, so the plan is
    /// set as ZALVIMEXData hands it on and the per-page counts as Run sets them for the format; then the print's
    /// own steps run.
    /// </summary>
    public class ConceptPlanPrintTests
    {
        [Theory]
        [InlineData(ZALVIMEXSettings.eFormat.A0, 295, 205)]
        [InlineData(ZALVIMEXSettings.eFormat.A1, 200, 135)]
        [InlineData(ZALVIMEXSettings.eFormat.A2, 135, 90)]
        [InlineData(ZALVIMEXSettings.eFormat.A3, 85, 55)]
        [InlineData(ZALVIMEXSettings.eFormat.A4, 55, 35)]
        public void CalcPrintingPages_SplitsByTheFormatsCellsAndLeavesOutEmptyPages(ZALVIMEXSettings.eFormat format, int rowsPerPage, int colsPerPage)
        {
            // Marks on the last row of page row 1 in the first column of page column 2, and on the one row of
            // page row 2 in the one column of page column 3.
            var print = Plan(format, rowsPerPage + 1, 2 * colsPerPage + 1, true,
                rowsPerPage + "|" + (colsPerPage + 1), (rowsPerPage + 1) + "|" + (2 * colsPerPage + 1));

            // One row past one page height and one column past two page widths give 2 page rows
            // and 3 page columns, six pages, of which only the two with marks remain.
            Assert.Equal(2, Field<int>(print, "piTotalPagesY"));
            Assert.Equal(3, Field<int>(print, "piTotalPagesX"));
            // Each entry is the page column, then the page row, both as five digits: the first
            // mark lies in page column 2 of page row 1, the second in page column 3 of page row 2.
            Assert.Equal(new[] { "00002|00001", "00003|00002" }, Field<string[]>(print, "psPrintPages"));
        }

        [Fact]
        public void CalcPrintingPages_KeepsEveryPageOnceWhenEmptyPagesStay()
        {
            // 56 rows and 36 columns on A4, at 55 by 35 per page, make a 2 by 2 grid; the one mark
            // is given twice and each page is kept.
            var print = Plan(ZALVIMEXSettings.eFormat.A4, 56, 36, false, "56|36", "56|36");

            // The list runs down each page column before moving to the next.
            Assert.Equal(new[] { "00001|00001", "00001|00002", "00002|00001", "00002|00002" }, Field<string[]>(print, "psPrintPages"));
        }

        [Fact]
        public void PrintPages_WritesEachPageWithItsLabelsInfoAndMarksToThePdf()
        {
            // Marks 1|1 and 1|2 fall on the first page and 56|36 on the last, so with empty pages
            // dropped two pages are printed.
            var print = Plan(ZALVIMEXSettings.eFormat.A4, 56, 36, true, "1|1", "1|2", "56|36");
            Invoke(print, "PrintPages");
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
            try
            {
                Assert.True(Field<VpeControl>(print, "poVPE").WriteDoc(file));
                using (var pdf = PdfReader.Open(file, PdfDocumentOpenMode.Import))
                {
                    Assert.Equal(2, pdf.PageCount);
                    var first = Texts(pdf.Pages[0]);
                    var last = Texts(pdf.Pages[1]);
                    // Each mark is drawn as an X: two on the first page, one on the last.
                    Assert.Equal(2, first.Count(t => t == "X"));
                    Assert.Single(last, t => t == "X");
                    Assert.Contains("D1 User 1", string.Join(" ", first));
                    Assert.Contains("Pos 35", string.Join(" ", first));
                    // Column 36 starts the second page column, so it appears on the last page
                    // only.
                    Assert.DoesNotContain("Pos 36", string.Join(" ", first));
                    Assert.Contains("D56 User 56", string.Join(" ", last));
                    Assert.Contains("Pos 36", string.Join(" ", last));
                    // The page label gives this page's position in the grid and the last page's.
                    Assert.Contains("Seite: 1.1 von 2.2", string.Join(" ", first));
                    Assert.Contains("Seite: 2.2 von 2.2", string.Join(" ", last));
                    Assert.Contains("Schliessplan Nr: 4711", string.Join(" ", first));
                    Assert.Contains("Planungscode: Konzeptplan", string.Join(" ", first));
                    Assert.Contains("Philosophie: Easy Focus", string.Join(" ", first));
                    Assert.Contains("Quelle: GarveDex Access", string.Join(" ", first));
                    Assert.Contains("Objekt: Muster AG Hauptstrasse 1", string.Join(" ", last));
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void PrintPages_WritesARoomPlansBuildingAndFloorColumnsAndTheCustomerToThePdf()
        {
            // As ZALVIMEXData hands on a room plan: a building and a floor column without an ID before the doors.
            var print = Plan(ZALVIMEXSettings.eFormat.A4, 3, 4, true, "1|3");
            // This is set after Plan ran CalcPrintingPages, so the pages were counted with the
            // plain column IDs 1 to 4.
            Set(print, "paColIDData", new[] { "", "", "3", "4" });
            Set(print, "paColData", new[] { "|CHANGEBUILDING|Haus A", "|CHANGEFLOOR|1. OG", "3|3|Pos 3", "4|4|Pos 4" });
            Set(print, "psDebitor", "Kunde GmbH|Seestrasse 5");
            // PrintDebitorInformation is switched on so the customer lines from psDebitor are
            // expected in the PDF.
            Field<ZALVIMEXSettings>(print, "poSettings").PrintDebitorInformation = true;
            Invoke(print, "PrintPages");
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
            try
            {
                Assert.True(Field<VpeControl>(print, "poVPE").WriteDoc(file));
                using (var pdf = PdfReader.Open(file, PdfDocumentOpenMode.Import))
                {
                    string texts = string.Join(" ", Texts(pdf.Pages[0]));
                    Assert.Contains("Haus A", texts);
                    Assert.Contains("1. OG", texts);
                    Assert.Contains("Kunde GmbH", texts);
                    Assert.Contains("Pos 3", texts);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        private static ZALVIMEXMatrixPrintConcept Plan(ZALVIMEXSettings.eFormat format, int rows, int cols, bool deleteEmptyPages, params string[] matrix)
        {
            var settings = new ZALVIMEXSettings
            {
                Format = format,
                DeleteEmptyPages = deleteEmptyPages,
                Origin = ZALVIMEXSettings.DocOrigin.XML,
                PrintObjectInformation = true
            };
            var print = new ZALVIMEXMatrixPrintConcept(settings, new ZALVIMEXFilters());
            // The format's enum value is the index into the per-format tables, so those tables
            // must list the formats in enum order.
            int index = (int)format;
            Set(print, "NBR_ROWS", Field<int[]>(print, "NBR_ROWS_VALUES")[index]);
            Set(print, "NBR_COLS", Field<int[]>(print, "NBR_COLS_VALUES")[index]);
            Set(print, "MAX_RIGHT", Field<double[]>(print, "MAX_RIGHT_VALUES")[index]);
            Set(print, "MAX_BOTTOM", Field<double[]>(print, "MAX_BOTTOM_VALUES")[index]);

            var rowIDs = Enumerable.Range(1, rows).Select(i => i.ToString()).ToArray();
            var colIDs = Enumerable.Range(1, cols).Select(i => i.ToString()).ToArray();
            Set(print, "paRowIDData", rowIDs);
            // Each row entry is its ID twice, then a D-numbered label and a user name, split by
            // pipes; column entries carry the ID twice and a Pos label.
            Set(print, "paRowData", rowIDs.Select(id => id + "|" + id + "|D" + id + "|User " + id).ToArray());
            Set(print, "paColIDData", colIDs);
            Set(print, "paColData", colIDs.Select(id => id + "|" + id + "|Pos " + id).ToArray());
            // Each mark is a row ID and a column ID joined by a pipe.
            Set(print, "paMatrixData", matrix);
            Set(print, "psSystemInformation", "4711|Plan|Sea2|ConceptPlan|Code A|True|Easy Focus|01.02.2024");
            Set(print, "psObject", "Muster AG|Hauptstrasse 1");
            Invoke(print, "CalcPrintingPages");
            return print;
        }

        private static List<string> Texts(PdfPage page)
        {
            var texts = new List<string>();
            // Only strings drawn with the Tj operator are gathered; text shown through other
            // operators is not.
            Collect(ContentReader.ReadContent(page), texts);
            return texts;
        }

        private static void Collect(CObject content, List<string> texts)
        {
            // Sequences are walked recursively, so text operators nested inside them are also
            // found.
            if (content is CSequence sequence)
            {
                foreach (var item in sequence)
                {
                    Collect(item, texts);
                }
            }
            else if (content is COperator op && op.OpCode.Name == "Tj")
            {
                texts.AddRange(op.Operands.OfType<CString>().Select(s => s.Value));
            }
        }

        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        /// <summary>
        /// All three helpers look members up on ZALVIMEXMatrixPrintConcept whatever the target, and
        /// fail if the name is missing, since GetField or GetMethod then returns null.
        /// </summary>
        private static T Field<T>(object target, string name) => (T)typeof(ZALVIMEXMatrixPrintConcept).GetField(name, Private).GetValue(target);

        private static void Set(object target, string name, object value) => typeof(ZALVIMEXMatrixPrintConcept).GetField(name, Private).SetValue(target, value);

        private static void Invoke(object target, string name) => typeof(ZALVIMEXMatrixPrintConcept).GetMethod(name, Private).Invoke(target, null);
    }
}
