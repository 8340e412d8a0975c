// Stand-in for the VPE Professional report engine (IDEALSoftware.VpeProfessional), which no registry here
// serves. It is no renderer, only the members ox.SpeedyMatrix.Print calls: each page keeps a list of what was
// drawn on it, and WriteDoc writes the pages as PDF through PDFsharp. Preview and PrintDoc have no window and
// no printer here. Coordinates are in cm as in VPE; a negative x2 or y2 is a width or height, and an x2 or y2
// that lies before x or y counts as VFREE.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Snippets.Font;

namespace IDEALSoftware.VpeProfessional
{
    public enum DocExportType { PDF }

    public enum PageOrientation { Portrait }

    public enum AutoBreakMode { NoLimits }

    public enum BkgMode { Transparent, Solid }

    /// <summary>Kept and restored by the callers; text is always written left-aligned here.</summary>
    public enum TextAlignment { Left }

    /// <summary>A memory stream that a picture is read from.</summary>
    public class TVPEStream : MemoryStream
    {
        public TVPEStream(int capacity) : base(capacity)
        {
        }
    }

    public class VpeControl
    {
        /// <summary>As x2 or y2: as wide or as high as the text needs.</summary>
        public const double VFREE = -1000001d;

        /// <summary>As x: the right edge of the object written before.</summary>
        public const double VRIGHT = -1000002d;

        public static readonly Color COLOR_LTGRAY = Color.LightGray;

        private const double Pt = 72d / 2.54d;

        private class Page
        {
            public double Width;
            public double Height;
            public readonly List<Action<XGraphics>> Items = new List<Action<XGraphics>>();
        }

        private readonly List<Page> pages = new List<Page>();
        private readonly XGraphics measure = XGraphics.CreateMeasureContext(new XSize(5000, 5000), XGraphicsUnit.Point, XPageDirection.Downwards);
        private double lastRight;

        static VpeControl()
        {
            // Without Windows fonts PDFsharp finds no "Arial"; its fail-safe resolver then takes a font it carries.
            if (GlobalFontSettings.FallbackFontResolver == null)
            {
                GlobalFontSettings.FallbackFontResolver = new FailsafeFontResolver();
            }
        }

        public DocExportType DocExportType { get; set; }
        public PageOrientation PageOrientation { get; set; }
        public AutoBreakMode AutoBreakMode { get; set; }
        public string FontName { get; set; } = "Arial";
        public int FontSize { get; set; } = 10;
        public bool TextBold { get; set; }
        public bool TextItalic { get; set; }
        public TextAlignment TextAlignment { get; set; }

        /// <summary>Tenths of a degree counter-clockwise: 2700 writes from top to bottom, other values upright.</summary>
        public int Rotation { get; set; }

        public BkgMode BkgMode { get; set; }
        public Color BkgColor { get; set; } = Color.White;

        /// <summary>Line width in cm.</summary>
        public double PenSize { get; set; } = 0.03d;

        public string SaveFileName { get; set; }
        public double PreviewScale { get; set; }
        public bool EnablePrintSetupDialog { get; set; }

        /// <summary>1-based; later writes go to this page.</summary>
        public int CurrentPage { get; set; }

        public int PageCount => pages.Count;

        /// <summary>Size of the current page in cm; a page break takes it on.</summary>
        public double PageWidth
        {
            get => pages[CurrentPage - 1].Width;
            set => pages[CurrentPage - 1].Width = value;
        }

        public double PageHeight
        {
            get => pages[CurrentPage - 1].Height;
            set => pages[CurrentPage - 1].Height = value;
        }

        /// <summary>Starts a new document with one A4 page.</summary>
        public void OpenDoc()
        {
            pages.Clear();
            pages.Add(new Page { Width = 21d, Height = 29.7d });
            CurrentPage = 1;
        }

        /// <summary>Adds a page of the current page's size at the end and makes it current.</summary>
        public void PageBreak()
        {
            pages.Add(new Page { Width = PageWidth, Height = PageHeight });
            CurrentPage = pages.Count;
        }

        /// <summary>Text in a box, wrapped at its width, without a frame.</summary>
        public void Write(double x, double y, double x2, double y2, string text)
        {
            AddText(x, y, x2, y2, text, false);
        }

        /// <summary>Like Write, with a frame in the current pen.</summary>
        public void WriteBox(double x, double y, double x2, double y2, string text)
        {
            AddText(x, y, x2, y2, text, true);
        }

        public void Line(double x1, double y1, double x2, double y2)
        {
            var pen = new XPen(XColors.Black, PenSize * Pt);
            pages[CurrentPage - 1].Items.Add(g => g.DrawLine(pen, x1 * Pt, y1 * Pt, x2 * Pt, y2 * Pt));
        }

        public TVPEStream CreateMemoryStream(int size)
        {
            return new TVPEStream(size);
        }

        /// <summary>Draws the picture (PNG, JPEG or BMP) held in the stream into the box.</summary>
        public void PictureStream(TVPEStream stream, double x, double y, double x2, double y2, string identifier)
        {
            byte[] data = stream.ToArray();
            var rect = Box(x, y, x2 < 0 ? -x2 : x2 - x, y2 < 0 ? -y2 : y2 - y);
            pages[CurrentPage - 1].Items.Add(g => g.DrawImage(XImage.FromStream(new MemoryStream(data)), rect));
        }

        /// <summary>Writes all pages as one PDF file; false when the file cannot be written.</summary>
        public bool WriteDoc(string fileName)
        {
            var document = new PdfDocument();
            foreach (var page in pages)
            {
                var pdfPage = document.AddPage();
                pdfPage.Width = XUnit.FromCentimeter(page.Width);
                pdfPage.Height = XUnit.FromCentimeter(page.Height);
                using (var g = XGraphics.FromPdfPage(pdfPage))
                {
                    page.Items.ForEach(item => item(g));
                }
            }

            try
            {
                document.Save(fileName);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>There is no window here: nothing is shown.</summary>
        public void Preview()
        {
        }

        /// <summary>There is no printer here: nothing is printed.</summary>
        public void PrintDoc(bool withSetupDialog)
        {
        }

        private void AddText(double x, double y, double x2, double y2, string text, bool frame)
        {
            var font = new XFont(FontName, FontSize, (XFontStyleEx)((TextBold ? 1 : 0) | (TextItalic ? 2 : 0)));
            if (x == VRIGHT)
            {
                x = lastRight;
            }

            // Rotated text runs along the height.
            bool rotated = Rotation == 2700;
            double along = measure.MeasureString(text, font).Width / Pt, across = font.GetHeight() * text.Split('\n').Length / Pt;
            double width = x2 == VFREE || x2 >= 0 && x2 < x ? (rotated ? across : along) : x2 < 0 ? -x2 : x2 - x;
            double height = y2 == VFREE || y2 >= 0 && y2 < y ? (rotated ? along : across) : y2 < 0 ? -y2 : y2 - y;
            var rect = Box(x, y, width, height);
            var fill = BkgMode == BkgMode.Solid ? new XSolidBrush(XColor.FromArgb(BkgColor.ToArgb())) : null;
            var pen = frame && PenSize > 0 ? new XPen(XColors.Black, PenSize * Pt) : null;
            pages[CurrentPage - 1].Items.Add(g =>
            {
                if (fill != null || pen != null)
                {
                    g.DrawRectangle(pen, fill, rect);
                }

                var state = g.Save();
                var layout = rect;
                if (rotated)
                {
                    g.TranslateTransform(rect.Right, rect.Top);
                    g.RotateTransform(90);
                    layout = new XRect(0, 0, rect.Height, rect.Width);
                }

                // At least one line is written, even into a box lower than the font.
                layout.Height = Math.Max(layout.Height, font.GetHeight());
                new XTextFormatter(g).DrawString(text, font, XBrushes.Black, layout, XStringFormats.TopLeft);
                g.Restore(state);
            });
        }

        private XRect Box(double x, double y, double width, double height)
        {
            lastRight = x + width;
            return new XRect(x * Pt, y * Pt, width * Pt, height * Pt);
        }
    }
}
