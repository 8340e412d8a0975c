/*
 * Renders a matrix of row entries against column entries as a multi-page document through the VPE
 * control, writing an X in every cell named by the matrix data. Run drives the whole job: it picks
 * the per-format page capacities, loads rows, columns and matrix pairs through ZALVIMEXData, then
 * calls CalcPrintingPages to decide which page tiles exist and PrintPages to draw each tile's
 * labels, grid, logo, headers and info box. After all pages exist, PrintMatrix goes back to
 * earlier pages to place the marks. Tiles are keyed by zero-padded "X|Y" strings in psPrintPages,
 * and a key's sorted slot index plus one is the page it lands on. Three events report log text,
 * status and page progress, and any handler can set the shared cancel flag that Run and the page
 * loop check between steps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using ox.SpeedyMatrix.Print.Licenser;
using IDEALSoftware.VpeProfessional;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace ox.SpeedyMatrix.Print
{
    /// <summary>
    /// All job state lives in fields: Run fills them, and the private methods read and update them
    /// in the order Run calls them. poVPE and poVPEStrm are kept once created, so later Run calls
    /// on the same instance draw into the same document.
    /// </summary>
    public class ZALVIMEXMatrixPrintConcept
    {
        #region EventHandler
        /// <summary>
        /// Handlers receive the whole accumulated log, not only the newest line. bCancel is bound
        /// by reference to pbUserCancel, so setting it to true makes Run stop at its next cancel
        /// check.
        /// </summary>
        public delegate void LoggingChangeEventHandler(object sender, string sValue, ref bool bCancel);
        private LoggingChangeEventHandler LoggingChangeEvent;
        public event LoggingChangeEventHandler LoggingChange
        {
            // Synchronized accessors lock the instance while combining delegates, so subscribes
            // from different threads at the same time cannot lose a handler.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                LoggingChangeEvent = (LoggingChangeEventHandler) Delegate.Combine(LoggingChangeEvent, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                LoggingChangeEvent = (LoggingChangeEventHandler) Delegate.Remove(LoggingChangeEvent, value);
            }
        }


        /// <summary>
        /// Raised once per printed tile from UpdatePageCount with the total slot count and the
        /// 0-based slot index. Setting bCancel stops PrintPages before that slot's page is opened,
        /// and PrintMatrix is then skipped.
        /// </summary>
        public delegate void PagePrintCountEventHandler(object sender, string sValue, int iTotalPages, int iActPage, ref bool bCancel);
        private PagePrintCountEventHandler PagePrintCountEvent;
        public event PagePrintCountEventHandler PagePrintCount
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                PagePrintCountEvent = (PagePrintCountEventHandler) Delegate.Combine(PagePrintCountEvent, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                PagePrintCountEvent = (PagePrintCountEventHandler) Delegate.Remove(PagePrintCountEvent, value);
            }
        }

        /// <summary>
        /// Receives short status texts, most of them German, from the UpdateStatus setter; handlers
        /// can cancel the job the same way as for LoggingChange.
        /// </summary>
        public delegate void StatusChangeEventHandler(object sender, string sValue, ref bool bCancel);
        private StatusChangeEventHandler StatusChangeEvent;
        public event StatusChangeEventHandler StatusChange
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                StatusChangeEvent = (StatusChangeEventHandler) Delegate.Combine(StatusChangeEvent, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                StatusChangeEvent = (StatusChangeEventHandler) Delegate.Remove(StatusChangeEvent, value);
            }
        }
        #endregion

        #region Constants
        //Constants for Layout
        private const double MAX_TOP = 0.6d;
        /// <summary>
        /// Left edge of the framed area. Row labels start here, and pdCrossX is derived from it
        /// (1.5 + 3.2 + 2.8 = 7.5).
        /// </summary>
        private const double MAX_LEFT = 1.5d;
        /// <summary>
        /// Both pitches are 0.368. ROW_HEIGHT is used as the horizontal step between columns
        /// (PrintColumns, the vertical grid lines, the X of each mark) and COL_HEIGHT as the
        /// vertical step between rows in PrintRows and PrintMatrix. WritePageLines steps rows by
        /// ROW_HEIGHT, so the two must stay equal for labels, lines and marks to line up.
        /// </summary>
        private const double ROW_HEIGHT = 0.368d;
        private const double COL_HEIGHT = 0.368d;
        /// <summary>
        /// Inset added to a line's coordinate to place text inside a cell; the 0.18 subtracted from
        /// many widths and heights below equals twice this value.
        /// </summary>
        private const double CELL_MARGIN = 0.09d;
        /// <summary>
        /// Smaller inset used for the vertical start of column-header text in WriteColumns.
        /// </summary>
        private const double CELL_MARGIN_CONTENT = 0.065d;
        /// <summary>
        /// Right and bottom frame edges, set by Run from the format tables. WriteLine also uses
        /// them in place of a 0 end coordinate.
        /// </summary>
        private double MAX_RIGHT;
        private double MAX_BOTTOM;

        //Constants for Cells per Page
        private int NBR_ROWS;
        /// <summary>
        /// Cells per page in each direction, taken from the tables below by Run before any data is
        /// read, because getDataConcept receives them too.
        /// </summary>
        private int NBR_COLS;
        /// <summary>
        /// Each of these six tables has five entries indexed by (int)poSettings.Format, so a format
        /// value outside 0 to 4 throws in Run and ends it through its catch. Entries of one index
        /// belong together: MAX_RIGHT is about pdCrossX + NBR_COLS × 0.368 (format 4: 7.5 + 35 ×
        /// 0.368 = 20.38, listed as 20.4), and MAX_BOTTOM is about pdCrossY + NBR_ROWS × 0.368
        /// (8.375 + 55 × 0.368 = 28.615, listed as 28.61).
        /// </summary>
        private readonly int[] NBR_ROWS_VALUES = new int[] { 295, 200, 135, 85, 55 };
        private readonly int[] NBR_COLS_VALUES = new int[] { 205, 135, 90, 55, 35 };
        private readonly double[] MAX_RIGHT_VALUES = new double[] { 82.96d, 57.21d, 40.65d, 27.77d, 20.4d };
        private readonly double[] MAX_BOTTOM_VALUES = new double[] { 116.95d, 81.99d, 58.07d, 39.67d, 28.61d };
        /// <summary>
        /// Page size handed to the document when NewPage opens it. For every index, the frame edges
        /// of the same index lie inside these values (format 4: 20.4 &lt; 21 and 28.61 &lt; 29.7).
        /// </summary>
        private readonly double[] PAGE_HEIGHT_VALUES = new double[] { 118.9d, 84.1d, 59.4d, 42d, 29.7d };
        private readonly double[] PAGE_WIDTH_VALUES = new double[] { 84.1d, 59.4d, 42d, 29.7d, 21d };
        #endregion

        #region Variables
        private ZALVIMEXSettings poSettings;
        private ZALVIMEXFilters poFilters;
        /// <summary>
        /// Row records are '|'-separated strings whose fields 2 and 3 are the two label texts
        /// written by WriteRows.
        /// </summary>
        private string[] paRowData;
        /// <summary>
        /// Column records are '|'-separated strings: field 1 is a style marker (CHANGEBUILDING,
        /// CHANGEFLOOR or anything else) and field 2 is the label text.
        /// </summary>
        private string[] paColData;
        /// <summary>
        /// CalcMatrix and PrintMatrix take the 1-based position of an ID in these lists as the
        /// cell's grid index, the same index PrintColumns and PrintRows use in paColData and
        /// paRowData.
        /// </summary>
        private string[] paRowIDData;
        private string[] paColIDData;
        /// <summary>
        /// Each entry starts with 'rowId|colId'. One entry marks its row against every column
        /// position whose ID equals colId.
        /// </summary>
        private string[] paMatrixData;
        /// <summary>
        /// Counts mark placements in CalcMatrix; Run logs it plus one as the closing total.
        /// </summary>
        private int piTotalMatrixForPrintIndex;
        private string psDebitor;
        private string psObject;
        /// <summary>
        /// A '|'-separated record from which WriteInfoBox reads fields 0, 2, 4, 5, 6 and 7.
        /// </summary>
        private string psSystemInformation;
        /// <summary>
        /// 'FRS' selects the second text of each translation in ms_GetTranslation. Any other value,
        /// including null, selects the first.
        /// </summary>
        private string psLanguageCode;
        private List<TranslationStructure> psTranslations;
        /// <summary>
        /// Chooses the pen width in WriteLine: 0.02, 0.04 or 0.06.
        /// </summary>
        private enum LineType
        {
            Standard = 1,
            Thick = 2,
            Verythick = 3
        }
        #endregion

        #region ObjectDeclares
        /// <summary>
        /// Created by the first NewPage call. Every drawing method and the save, preview and print
        /// steps in Run use this one document.
        /// </summary>
        private VpeControl poVPE;
        #endregion

        #region TabProperties
        private double[] paColTab; //Array of Column Tab Properties
        private double[] paRowTab; //Array of Row Tab Properties
        /// <summary>
        /// Nine heights stacked down from MAX_TOP. Their sum with the SetDefaultTabs values is
        /// 7.325 (index 5 stays 0), and adding pdRowHeaderHeight gives the Y of the first matrix
        /// row line.
        /// </summary>
        private double[] paInfoTab; //Array of Info Box Tab Properties
        private double pdRowHeaderHeight; //Height of Row Header in Page 1
        private double pdColHeaderHeight; //Width of Column Header in Page 1
        private double pdInfoWidth; //Width of Info-Box in Page 1
        /// <summary>
        /// 7.5 after SetDefaultTabs; cell n of a tile starts at pdCrossX + (n - 1) × 0.368.
        /// </summary>
        private double pdCrossX; //X-Position of Top-Left Edge of Cross Area in Page 1
        private double pdCrossY; //Y-Position of Top-Left Edge of Cross Area in Page 1
        #endregion

        #region PageProperties
        /// <summary>
        /// Current tile coordinates, 1-based. PrintPages sets them from each key before the info
        /// box prints them on that page.
        /// </summary>
        private int piActPageY;
        private int piActPageX;
        /// <summary>
        /// Tile counts per direction from CalcPrintingPages. They size psPrintPages and appear as
        /// the total in each page label.
        /// </summary>
        private int piTotalPagesY;
        private int piTotalPagesX;
        /// <summary>
        /// Keys 'XXXXX|YYYYY' with five-digit zero padding, so the string sort in CalcPrintingPages
        /// orders tiles by X and then Y numerically. Slot i becomes page i + 1.
        /// </summary>
        private string[] psPrintPages;
        /// <summary>
        /// Index of the last filled slot in psPrintPages, or -1 when none; CalcMatrix resets it.
        /// </summary>
        private int piPrintPages;
        private int piPagesSortActiveIndex;
        #endregion

        #region ErrorProperties
        /// <summary>
        /// Set by getDataConcept together with psErrorDesc; Run checks it after each stage.
        /// </summary>
        private bool pbErrorRaised;
        private string psErrorDesc;
        /// <summary>
        /// Shared by reference with every event handler. Once it is true, Run returns false at its
        /// next check and the page loop stops.
        /// </summary>
        private bool pbUserCancel;
        #endregion

        #region StatusProperties
        private string psLogging;
        private string psUpdateStatus;
        #endregion

        #region VPEStrm
        /// <summary>
        /// Logo image bytes held in a VPE memory stream, filled once by WriteLogo and reused for
        /// every page.
        /// </summary>
        private TVPEStream poVPEStrm;
        #endregion

        #region Constructor
        /// <summary>
        /// Only stores the settings and filters; nothing is read or drawn until Run.
        /// </summary>
        public ZALVIMEXMatrixPrintConcept(ZALVIMEXSettings cSettings, ZALVIMEXFilters cFilters)
        {
            poSettings = cSettings;
            poFilters = cFilters;
            pbUserCancel = false;
        }
        #endregion

        #region BeautifyFunctions
        private object Logging
        {
            get
            {
                return psLogging;
            }
            set
            {
                // ObjTst compares as text and returns 0 on equality, so assigning '' resets the
                // log. Any other value is appended with CRLF, so two writes 'A' and 'B' leave
                // 'A\r\nB\r\n'.
                if (ObjectType.ObjTst(value, "", false) == 0)
                {
                    psLogging = "";
                }
                else
                {
                    psLogging = Conversions.ToString(psLogging + value + "\r\n");
                }


                // The delegate is copied to a local before the null test, so an unsubscribe on
                // another thread between the test and the call cannot leave a null to invoke.
                LoggingChangeEventHandler loggingChangeEvent = LoggingChangeEvent;
                if (loggingChangeEvent != null)
                {
                    loggingChangeEvent(this, psLogging, ref pbUserCancel);
                }
            }
        }

        /// <summary>
        /// The setter forwards each value to StatusChange and does not keep it.
        /// </summary>
        private object UpdateStatus
        {
            get
            {
                return psUpdateStatus;
            }
            set
            {
                StatusChangeEventHandler statusChangeEvent = StatusChangeEvent;
                if (statusChangeEvent != null)
                {
                    statusChangeEvent(this, Conversions.ToString(value), ref pbUserCancel);
                }
            }
        }
        #endregion

        #region PublicFunction

        /// <summary>
        /// Returns true only when data loading, page calculation, drawing and any requested save
        /// all finish without error or cancel. sErrorMsg is set on load errors, save failures and
        /// exceptions. The early returns for missing rows or columns, for cancels and for drawing
        /// errors leave it unchanged.
        /// </summary>
        public bool Run(ref object sErrorMsg)
        {
            var oZALVIMEXData = new ZALVIMEXData(poSettings, poFilters);

            bool bRun = false;
            string sFilename = "";
            // dtStart and iMilliseclastTime are taken now for the elapsed-time line at the end.
            DateTime dtStart = DateTime.Now;
            int iMilliseclastTime = DateTime.Now.Millisecond;
            int _hours = 0;
            int _min = 0;
            int _sec = 0;
            int _ms = 0;

            try
            {
                // Clears any log text left from earlier use before the first line is added.
                Logging = "";
                Logging = "Printing Concept Plan for Nbr.: " + poSettings.PlanNumber;
                Logging = Conversions.ToString(DateTime.Now) + "." + DateTime.Now.Millisecond.ToString().PadLeft(3, '0') +
                          ": **************** Start overall Printing ****************";

                // These four must be set before getDataConcept, which receives NBR_COLS and
                // NBR_ROWS, and before any page math. An out-of-range Format throws here and is
                // caught below.
                NBR_ROWS = NBR_ROWS_VALUES[(int)poSettings.Format];
                NBR_COLS = NBR_COLS_VALUES[(int)poSettings.Format];
                MAX_RIGHT = MAX_RIGHT_VALUES[(int)poSettings.Format];
                MAX_BOTTOM = MAX_BOTTOM_VALUES[(int)poSettings.Format];

                UpdateStatus = "Datenbank verbinden und Daten lesen";
                Logging = Conversions.ToString(DateTime.Now) + "." + DateTime.Now.Millisecond.ToString().PadLeft(3, '0') +
                          ": **************** Start GetData ****************";
                // Fills all data arrays and the three header strings by reference, and reports
                // failure through pbErrorRaised and psErrorDesc, which are checked next.
                oZALVIMEXData.getDataConcept(ref paRowData, ref paColData, ref paRowIDData, ref paColIDData,
                    ref paMatrixData, ref psDebitor, ref psObject, ref psSystemInformation, ref psLanguageCode,
                    ref pbErrorRaised, ref psErrorDesc, NBR_COLS, NBR_ROWS);

                if (pbErrorRaised)
                {
                    Logging = "Error raised: " + psErrorDesc;
                    UpdateStatus = "Es ist ein Fehler aufgetreten.";
                    sErrorMsg = psErrorDesc;
                    return false;
                }

                // A null ID list leaves nothing to lay out, so Run returns false without setting
                // sErrorMsg.
                if (paRowIDData == null)
                {
                    Logging = "No Rows found";
                    UpdateStatus = "No Rows found";
                    return false;
                }

                if (paColIDData == null)
                {
                    Logging = "No Rows found";
                    UpdateStatus = "No Rows found";
                    return false;
                }

                UpdateStatus = "Data successfully loaded.";
                // Handlers may have set the cancel flag during any of the events raised above.
                if (pbUserCancel)
                {
                    Logging = "User cancel. Abort.";
                    UpdateStatus = "Abbruch durch Benutzer.";
                    return false;
                }

                Logging = Conversions.ToString(DateTime.Now) + "." + DateTime.Now.Millisecond.ToString().PadLeft(3, '0') +
                          ": **************** End GetData ****************";

                Logging = Conversions.ToString(DateTime.Now) + "." + DateTime.Now.Millisecond.ToString().PadLeft(3, '0') +
                          ": **************** Start Printing Routine ****************";



                // Must run before PrintPages: it sizes and fills psPrintPages, which PrintPages
                // walks and PrintMatrix uses to find page numbers.
                CalcPrintingPages();
                if (pbErrorRaised)
                {
                    Logging = "Error raised: " + psErrorDesc;
                    UpdateStatus = "Es ist ein Fehler aufgetreten.";
                    sErrorMsg = psErrorDesc;
                    return false;
                }

                if (pbUserCancel)
                {
                    Logging = "User cancel. Abort.";
                    UpdateStatus = "Abbruch durch Benutzer.";
                    return false;
                }

                // Creates the document on its first page, so poVPE can be used from here on.
                PrintPages();
                if (pbErrorRaised)
                {
                    Logging = "Error raised: " + psErrorDesc;
                    UpdateStatus = "Es ist ein Fehler aufgetreten.";
                    return false;
                }

                UpdateStatus = "Druck abgeschlossen.";
                if (pbUserCancel)
                {
                    Logging = "User cancel. Abort.";
                    UpdateStatus = "Abbruch durch Benutzer.";
                    return false;
                }

                Logging = Conversions.ToString(DateTime.Now) + "." + DateTime.Now.Millisecond.ToString().PadLeft(3, '0') +
                          ": **************** End Printing Routine ****************";



                //Save
                poVPE.SaveFileName = poSettings.PlanNumber + "_" + DateTime.Now.ToString("yyyyMMdd");
                // Export happens only for FileExport with a non-empty path. A path ending exactly
                // in lowercase '.pdf' is used as the file itself. Any other path is taken as a
                // folder and gets a generated file name.
                if ((poSettings.OutPutType == ZALVIMEXSettings.eOutPutType.FileExport) &
                    (Operators.CompareString(poSettings.OutPutPath, "", false) != 0))
                {
                    Logging = Conversions.ToString(DateTime.Now) + "." + DateTime.Now.Millisecond.ToString().PadLeft(3, '0') +
                              ": **************** Start Saving Document ****************";
                    if (poSettings.OutPutPath.EndsWith(".pdf"))
                    {
                        if (!poVPE.WriteDoc(poSettings.OutPutPath))
                        {
                            sErrorMsg = "Schliessplan konnte nicht gespeichert werden";
                            Logging = "Error raised: " + sErrorMsg;
                            UpdateStatus = "Es ist ein Fehler aufgetreten.";
                            return false;
                        }
                    }
                    else
                    {
                        // Builds PlanNumber_yyyyMMdd_HHmmss.pdf from separate DateTime parts, each
                        // padded to two digits. Only this branch stores the generated name in
                        // poSettings.FileName.
                        sFilename = poSettings.PlanNumber + "_" + DateTime.Now.Year + DateTime.Now.Month.ToString().PadLeft(2, '0') + DateTime.Now.Day.ToString().PadLeft(2, '0') + "_" +
                        DateTime.Now.Hour.ToString().PadLeft(2, '0') + DateTime.Now.Minute.ToString().PadLeft(2, '0') + DateTime.Now.Second.ToString().PadLeft(2, '0') + ".pdf";
                        if (!poVPE.WriteDoc(poSettings.OutPutPath + "\\" + sFilename))
                        {
                            sErrorMsg = "Schliessplan konnte nicht gespeichert werden";
                            Logging = "Error raised: " + sErrorMsg;
                            UpdateStatus = "Es ist ein Fehler aufgetreten.";
                            return false;
                        }

                        poSettings.FileName = sFilename;
                    }
                }

                //Preview
                if (poSettings.ShowPreview & (poSettings.Origin != ZALVIMEXSettings.DocOrigin.XML))
                {
                    // Reached only when ShowPreview is set and the origin is not XML; the preview
                    // opens at 125 percent.
                    poVPE.PreviewScale = 1.25;
                    poVPE.Preview();
                }

                //Print
                if (poSettings.PrintDirectToPrinter)
                {
                    // Independent of the save and preview steps above, so one Run can export,
                    // preview and print. The setup dialog is enabled first.
                    poVPE.EnablePrintSetupDialog = true;
                    poVPE.PrintDoc(true);
                }





                //Ausgabe anzahl Seiten

                Logging = Conversions.ToString(DateTime.Now) + "." + DateTime.Now.Millisecond.ToString().PadLeft(3, '0') +
                          ": **************** End overall Printing ****************";
                // The three data counts come from the arrays and the placement counter. PageCount
                // is what the document holds at this point.
                Logging = "Total Markings in Data: " + paRowData.Length;
                Logging = "Total Positions in Data: " + paColData.Length;
                Logging = "Total Closings in Data: " + (piTotalMatrixForPrintIndex + 1);
                Logging = "Total Printed Pages: " + Conversions.ToString(poVPE.PageCount);
                // DateDiff gives the whole elapsed count in each unit, so _hours, _min and _sec
                // are each totals rather than remainders. A run of 125 seconds gives 0, 2 and 125.
                _hours = checked((int) Math.Round((double) DateAndTime.DateDiff(DateInterval.Hour, dtStart, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1)));
                _min = checked((int) Math.Round((double) DateAndTime.DateDiff(DateInterval.Minute, dtStart, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1)));
                _sec = checked((int) Math.Round((double) DateAndTime.DateDiff(DateInterval.Second, dtStart, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1)));
                // Only the millisecond parts are compared. When the current part is smaller, the
                // second rolled over and 1000 is added: start 900 and end 150 give 1000 - 900 +
                // 150 = 250.
                if (iMilliseclastTime > DateTime.Now.Millisecond)
                {
                    _ms = checked(1000 - iMilliseclastTime + DateTime.Now.Millisecond);
                }
                else
                {
                    _ms = checked(DateTime.Now.Millisecond - iMilliseclastTime);
                }

                Logging = "Total elapsed time: " + _hours.ToString().PadLeft(2, '0') + ":" + _min.ToString().PadLeft(2, '0') +
                          ":" + _sec.ToString().PadLeft(2, '0') + "." + _ms.ToString().PadLeft(3, '0') + " (" +
                          DateAndTime.DateDiff(DateInterval.Second, dtStart, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1) + " seconds)";
                
                bRun = true;
            }
            catch (Exception ex)
            {
                // Any exception in the steps above, including a bad format index, ends here. Its
                // message goes to sErrorMsg and Run returns false.
                ProjectData.SetProjectError(ex);
                bRun = false;
                sErrorMsg = ex.Message.ToString();
                ProjectData.ClearProjectError();
            }

            return bRun;
        }
        #endregion

        #region Subs
        /// <summary>
        /// Sizes psPrintPages to one slot per tile and lets CalcMatrix record the tiles that
        /// receive marks. It then either adds every remaining tile or trims the array to the marked
        /// ones, and finally sorts the keys.
        /// </summary>
        private void CalcPrintingPages()
        {
            if (paColData != null && paRowData != null)
            {
                piActPageY = checked( 1);
                // Ceiling of the count over the per-page capacity: 300 columns with NBR_COLS 205
                // give 2 tiles across, and 450 rows with NBR_ROWS 295 give 2 tiles down. If either
                // array is null, the totals keep their previous values, which are 0 on a fresh
                // instance.
                piTotalPagesY = checked((int)Math.Round(Math.Ceiling((double)paRowData.Count() / NBR_ROWS)));
                piActPageX = checked( 1);
                piTotalPagesX = checked((int)Math.Round(Math.Ceiling((double)paColData.Count() / NBR_COLS)));
            }

            // More than 20000 tiles forces DeleteEmptyPages on the shared settings object, so only
            // tiles with marks are printed. The change stays in poSettings after Run.
            if (checked(piTotalPagesX * piTotalPagesY) > 20000)
            {
                poSettings.DeleteEmptyPages = true;
            }

            // One slot per tile; CalcMatrix fills slots from index 0 upward through piPrintPages.
            psPrintPages = new string[(checked(piTotalPagesX * piTotalPagesY) - 1) + 1];
            UpdateStatus = "Matrix kalkulieren";
            CalcMatrix();
            UpdateStatus = "Matrix kalkulation beendet.";
            // A cancel raised during the status updates returns before the array is completed or
            // sorted; Run then stops at its own cancel check.
            if (pbUserCancel)
            {
                return;
            }

            // Keeping empty pages: every tile key not yet recorded is appended after the marked
            // ones, so all piTotalPagesX × piTotalPagesY slots end up filled. For example, 2 × 2
            // tiles with marks only on 00001|00001 add 00001|00002, 00002|00001 and 00002|00002 in
            // that order.
            if (!poSettings.DeleteEmptyPages)
            {
                int iXIndex;
                int loopTo = piTotalPagesX;
                for (iXIndex = 1; iXIndex <= loopTo; iXIndex++)
                {
                    int iYIndex;
                    int loopTo1 = piTotalPagesY;
                    for (iYIndex = 1; iYIndex <= loopTo1; iYIndex++)
                    {
                        int iIndex =
                            Array.IndexOf(psPrintPages, iXIndex.ToString().PadLeft(5, '0') + "|" + iYIndex.ToString().PadLeft(5, '0'));
                        if (iIndex == -1)
                        {
                            piPrintPages = checked(piPrintPages + 1);
                            psPrintPages[piPrintPages] = iXIndex.ToString().PadLeft(5, '0') + "|" +
                                                         iYIndex.ToString().PadLeft(5, '0');
                        }
                    }
                }
            }
            else
            {
                // Dropping empty pages: copies the first piPrintPages + 1 slots, which hold the
                // marked tiles, into an array of exactly that length. With no marks the length is
                // 0 and no page is drawn.
                string[] sTempPrintPages;
                sTempPrintPages = new string[(checked(piPrintPages) + 1)];
                Array.Copy(psPrintPages, sTempPrintPages, (checked(piPrintPages) + 1));
                psPrintPages = new string[(checked(piPrintPages) + 1)];
                Array.Copy(sTempPrintPages, psPrintPages, sTempPrintPages.Length);
            }

            // Sorts keys with the default string comparer. With equal-width zero-padded numbers
            // this gives ascending X, then Y, so 00001|00002 comes before 00002|00001. The print
            // order, and with it the page numbers, follows this order.
            Array.Sort(psPrintPages);
        }

        /// <summary>
        /// Draws one page per key in sorted order, each holding its tile's column and row labels
        /// and the frame, then places all marks in PrintMatrix. PrintMatrix relies on the page
        /// created for slot i being page i + 1.
        /// </summary>
        private void PrintPages()
        {
            int iCurrentPage;
            piActPageX = checked( 1);
            piActPageY = checked( 1);
            int iTotalSlots = psPrintPages.Count();
            UpdateStatus = "Seiten drucken";
            int loopTo = checked(psPrintPages.Length - 1);
            for (iCurrentPage = 0; iCurrentPage <= loopTo; iCurrentPage++)
            {
                // Such a slot is passed over without creating a page.
                if (psPrintPages[iCurrentPage] == null)
                {
                    continue;
                }

                // iTotalSlots counts all slots and iCurrentPage is the 0-based slot, so the first report
                // reads page 0.
                UpdatePageCount(iTotalSlots, iCurrentPage);
                if (pbUserCancel)
                {
                    return;
                }

                // The first call opens the document as page 1. Each later call adds a page break,
                // so each key gets exactly one new page.
                NewPage(0, 0);
                // The key is split and each five-digit part converted, e.g. '00002|00001' gives X
                // 2 and Y 1.
                string[] sPages = psPrintPages[iCurrentPage].Split('|');
                piActPageX = Conversions.ToInteger(sPages[0]);
                piActPageY = Conversions.ToInteger(sPages[1]);
                // Labels come first, then FinishPage draws grid, logo, headers and info box. The
                // info box reads the piActPageX and piActPageY values set just above.
                PrintColumns(pdCrossX, piActPageX);
                PrintRows(pdCrossY, piActPageY);
                FinishPage();
            }

            UpdateStatus = "Matrix drucken";
            // Runs only after every page exists, because it switches CurrentPage back to earlier
            // pages to write marks.
            PrintMatrix();
        }

        /// <summary>
        /// Parses a key such as '00012|00003' into piActPageX 12 and piActPageY 3. TrimStart turns
        /// '00000' into '', which Val reads as 0.
        /// </summary>
        private void SetActivePageByPagesSortArray(string sPagesSortArray)
        {
            string[] sPages;
            sPages = sPagesSortArray.Split('|');
            sPages[0] = sPages[0].TrimStart('0');
            sPages[1] = sPages[1].TrimStart('0');
            piActPageX = checked((int)Math.Round(Conversion.Val(sPages[0])));
            piActPageY = checked((int)Math.Round(Conversion.Val(sPages[1])));
        }

        /// <summary>
        /// The call order sets the drawing order on the page: lines first, then the logo, header
        /// captions and info-box text.
        /// </summary>
        private void FinishPage()
        {
            WritePageLines();
            WriteLogo();
            WriteHeaders();
            WriteInfoBox();
        }

        /// <summary>
        /// Opens and configures the document on the first call and builds the tab layout and
        /// translation table at that point. Both must exist before FinishPage, WriteHeaders or
        /// ms_GetTranslation run.
        /// </summary>
        private void NewPage(int iActX, int iActY)
        {
            if (poVPE == null)
            {
                //Start VPE-Doc
                poVPE = new VpeControl();
                // The new control is licensed before OpenDoc and before any other setting.
                IdealLicenseManager.License(poVPE);
                poVPE.OpenDoc();
                poVPE.DocExportType = DocExportType.PDF;
                poVPE.PageOrientation = PageOrientation.Portrait;
                // Page size comes from the same Format index as the cell counts, so a different
                // format changes paper size and capacity together.
                poVPE.PageHeight = PAGE_HEIGHT_VALUES[(int)poSettings.Format];
                poVPE.PageWidth = PAGE_WIDTH_VALUES[(int)poSettings.Format];
                poVPE.AutoBreakMode = AutoBreakMode.NoLimits;
                poVPE.FontName = "Arial";
                poVPE.FontSize = 5;
                SetDefaultTabs();
                SetLanguages();
            }
            else
            {
                // Every later call appends one page and makes it current.
                poVPE.PageBreak();
            }
        }

        /// <summary>
        /// Walks every matrix entry, finds the tile of each mark through CalcPagePosition, and
        /// appends the tile's key to psPrintPages the first time it is seen. Every placement is
        /// also counted.
        /// </summary>
        private void CalcMatrix()
        {
            int iXTargetPos, iRow, colIndex, colend, rowend, iYTargetPos;

            string sTemp = "";
            piTotalMatrixForPrintIndex = 0;
            // Reset so the first recorded tile goes into slot 0. It stays -1 when there is no
            // matrix data, so CalcPrintingPages then has no marked tiles.
            piPrintPages = -1;
            if (paMatrixData == null)
            {
                return;
            }

            // colend and rowend remember the tile of the previous placement, so consecutive marks
            // on the same tile skip the IndexOf search. Starting at 0, 0 forces the lookup for the
            // first tile numbered from 1.
            colend = 0;
            iXTargetPos = 0;
            iYTargetPos = 0;
            rowend = 0;
            iRow = 0;
            int loopTo = checked(paMatrixData.Length - 1);
            for (int i = 0; i <= loopTo; i++)
            {
                string[] values;
                values = paMatrixData[i].Split('|');
                // The row index is looked up only when the row ID differs from the previous
                // entry's, so entries grouped by row save repeated searches. An ID missing from
                // paRowIDData gives IndexOf -1, which becomes row 0.
                if (Operators.CompareString(sTemp, values[0], false) != 0)
                {
                    iRow = checked(Array.IndexOf(paRowIDData, values[0]) + 1);
                    sTemp = values[0];
                }

                checked
                {
                    // 1-based index of the first column with this ID, or 0 if there is none.
                    colIndex = Array.IndexOf(paColIDData, values[1]) + 1;
                }

                // A do-while, so one placement is computed even when colIndex is 0;
                // CalcPagePosition then yields tile X 0.
                do
                {
                    CalcPagePosition(ref iXTargetPos, ref iYTargetPos, iRow, colIndex);
                    piTotalMatrixForPrintIndex = checked(piTotalMatrixForPrintIndex + 1);
                    if (colend != iXTargetPos | rowend != iYTargetPos)
                    {
                        colend = iXTargetPos;
                        rowend = iYTargetPos;
                        int iPrintPage = Array.IndexOf(psPrintPages, iXTargetPos.ToString().PadLeft(5, '0') + "|" + iYTargetPos.ToString().PadLeft(5, '0'));
                        if (iPrintPage == -1)
                        {
                            piPrintPages = checked(piPrintPages + 1);
                            psPrintPages[piPrintPages] = iXTargetPos.ToString().PadLeft(5, '0') + "|" + iYTargetPos.ToString().PadLeft(5, '0');
                        }
                    }

                    checked
                    {
                        // Searching from the 0-based index equal to the current 1-based colIndex
                        // starts just after the current match. IDs at positions 4 and 210 give
                        // colIndex 4, then 210, then IndexOf -1 and so 0, which ends the loop. A
                        // start equal to the array length is allowed and returns -1.
                        colIndex = Array.IndexOf(paColIDData, values[1], colIndex) + 1;
                    }
                } while (colIndex >= 1);
            }
        }


        /// <summary>
        /// Turns 1-based grid positions into 1-based page numbers, i.e. ceiling(position / cells
        /// per page). With NBR_COLS = 205, column 205 gives page 1. Column 206 gives (206 - 1) /
        /// 205 = 1, plus 1 for the remainder, so page 2. rowRest holds the row remainder and
        /// colRest the column remainder. A position of 0 gives page 0.
        /// </summary>
        private void CalcPagePosition(ref int iXPagePosition, ref int iYPagePosition, int iRowPosition, int iColPosition)
        {
            checked
            {
                // Subtracting the remainder makes each division exact, so Math.Round only converts
                // the type. Row 110 with NBR_ROWS 55 has remainder 0 and stays on page 2 without
                // the extra step.
                int rowRest = iRowPosition % NBR_ROWS;
                int colRest = iColPosition % NBR_COLS;
                iXPagePosition = (int)Math.Round((double)(iColPosition - colRest) / NBR_COLS);
                if (colRest > 0)
                {
                    iXPagePosition += 1;
                }

                iYPagePosition = (int)Math.Round((double)(iRowPosition - rowRest) / NBR_ROWS);
                if (rowRest > 0)
                {
                    iYPagePosition += 1;
                }
            }
        }

        /// <summary>
        /// Second pass over the same entries as CalcMatrix. For each placement it recomputes the
        /// tile, switches the document's current page to that tile's page and writes an X in the
        /// cell. Font settings are saved and restored around the loop.
        /// </summary>
        private void PrintMatrix()
        {
            bool bActBold;
            int actFontSize;
            double x;
            double y;
            int rowRest, colRest, iRow = 0, colIndex, pagestart, rowstart;

            string sTemp = "";
            string[] values;
            if (paMatrixData == null)
            {
                return;
            }

            //DETERMINE ACTUAL PRINT STATUS
            actFontSize = poVPE.FontSize;
            // Saved so the caller's font size and bold state are back in place after the marks.
            bActBold = poVPE.TextBold;

            //SET PRINT STATUS TO SMALLEST FONT
            poVPE.FontSize = 6;
            poVPE.TextBold = true;
            
            int loopTo = checked(paMatrixData.Count() - 1);
            for (int i = 0; i <= loopTo; i++)
            {
                values = paMatrixData[i].Split('|');
                if (Operators.CompareString(sTemp, values[0], false) != 0)
                {
                    checked
                    {
                        iRow = Array.IndexOf(paRowIDData, values[0]) + 1;
                    }

                    sTemp = values[0];
                }

                checked
                {
                    colIndex = Array.IndexOf(paColIDData, values[1]) + 1;
                }

                do
                {
                    int iLastPageX = 0;
                    int iLastPageY = 0;
                    // Same tile math as CalcPagePosition, done inline; the remainders then give
                    // the position inside the tile.
                    rowRest = iRow % NBR_ROWS;
                    colRest = colIndex % NBR_COLS;
                    pagestart = (int)Math.Round((double)(colIndex - colRest) / NBR_COLS);
                    if (colRest > 0)
                    {
                        pagestart += 1;
                    }

                    rowstart = (int)Math.Round((double)(iRow - rowRest) / NBR_ROWS);
                    if (rowRest > 0)
                    {
                        rowstart += 1;
                    }

                    // A remainder of 0 means the last cell of the tile: column 205 with NBR_COLS
                    // 205 is cell 205 on tile 1, not cell 0.
                    if (colRest == 0)
                        colRest = NBR_COLS;
                    if (rowRest == 0)
                        rowRest = NBR_ROWS;

                    // Cell origin plus inset. With pdCrossX 7.5, column cell 1 gives x = 7.5 + 0 +
                    // 0.09 + 0.018 = 7.608, and row cell 3 gives y = 8.375 + 2 × 0.368 + 0.09 -
                    // 0.04 = 9.161.
                    x = pdCrossX + ((colRest - 1) * ROW_HEIGHT) + CELL_MARGIN + 0.018d;
                    y = pdCrossY + ((rowRest - 1) * COL_HEIGHT) + CELL_MARGIN - 0.04d;

                    // iLastPageX and iLastPageY are reset to 0 on each pass, so for tiles numbered
                    // from 1 this holds every time and the current page is set before each mark.
                    if ((iLastPageX != pagestart) | (iLastPageY != rowstart))
                    {
                        // mi_GetTargetPage returns the sorted slot index plus one, which is the
                        // page PrintPages created for that key.
                        poVPE.CurrentPage = mi_GetTargetPage(pagestart, rowstart, true);
                    }
                    
                    // The negative width and height are read by VPE as a size relative to x and y,
                    // so the X is placed in a 0.368 cell.
                    poVPE.Write(x, y, -ROW_HEIGHT, -COL_HEIGHT, "X");

                    checked
                    {
                        colIndex = Array.IndexOf(paColIDData, values[1], colIndex) + 1;
                    }
                }
                while (colIndex >= 1);
            }

            //WIEDER FORMAT ZURÜCKSETZEN
            poVPE.FontSize = actFontSize;
            poVPE.TextBold = bActBold;
        }

        /// <summary>
        /// Writes the labels of tile column iActPageX, from index NBR_COLS × (iActPageX - 1) up to
        /// the tile end or the last column. With 300 columns and NBR_COLS 205, tile 2 covers
        /// indexes 205 to 299, which is 95 labels.
        /// </summary>
        private void PrintColumns(double dX, int iActPageX)
        {
            int iCount;
            int iColInd;
            iColInd = checked( NBR_COLS * iActPageX - 1);
            if (iColInd > checked(paColData.Count() - 1))
            {
                iColInd = checked(paColData.Count() - 1);
            }

            // 2700 is 270 degrees in VPE's tenth-degree units, so the labels run vertically. It is
            // reset to 0 after the loop so later text is not rotated.
            poVPE.Rotation = 2700;
            int loopTo = iColInd;
            for (iCount = checked(NBR_COLS * iActPageX - NBR_COLS); iCount <= loopTo; iCount++)
            {
                WriteColumns(dX, paColData[iCount]);
                // Labels advance by the same 0.368 pitch as the vertical grid lines, which start
                // at pdCrossX.
                dX = dX + ROW_HEIGHT;
            }

            poVPE.Rotation = 0;
        }

        /// <summary>
        /// Same slicing for rows: tile iActPageY covers indexes NBR_ROWS × (iActPageY - 1) up to
        /// the smaller of NBR_ROWS × iActPageY - 1 and the last row. Each label is written 0.368
        /// below the previous one.
        /// </summary>
        private void PrintRows(double dY, int iActPageY)
        {
            int iCount;
            int iRowInd;
            iRowInd = checked( NBR_ROWS * iActPageY - 1);
            if (iRowInd > checked(paRowData.Count() - 1))
            {
                iRowInd = checked(paRowData.Count() - 1);
            }

            int loopTo = iRowInd;
            for (iCount = checked(NBR_ROWS * iActPageY - NBR_ROWS);
                iCount <= loopTo;
                iCount++)
            {
                WriteRows(dY, paRowData[iCount]);
                dY = dY + COL_HEIGHT;
            }
        }

        /// <summary>
        /// Fixed layout: with these values pdCrossX = 1.5 + 3.2 + 2.8 = 7.5 and pdCrossY = 0.6 +
        /// 7.775 = 8.375. pdCrossY must equal MAX_TOP plus the paInfoTab sum (7.325, index 5
        /// staying 0) plus pdRowHeaderHeight 0.45, which is where WritePageLines draws the first
        /// row line. Changing an info tab therefore requires changing paColTab[0] as well.
        /// </summary>
        private void SetDefaultTabs()
        {
            paColTab = new double[2];
            paRowTab = new double[4];
            paInfoTab = new double[9];
            pdRowHeaderHeight = 0.45d; //Height of Row Header in Page 1
            pdColHeaderHeight = 0.45d; //Width of Column Header in Page 1
            paColTab[0] = 7.775d;
            paRowTab[0] = 3.2d;
            paRowTab[1] = 2.8d;
            paInfoTab[0] = 1.7d;
            paInfoTab[1] = 0.5d;
            paInfoTab[2] = 0.7d;
            paInfoTab[3] = 1.9d;
            paInfoTab[4] = MAX_LEFT;
            paInfoTab[6] = 0.525d;
            paInfoTab[7] = 0.5d;
            pdInfoWidth = 5.55d;
            pdCrossX = MAX_LEFT + paRowTab[0] + paRowTab[1];
            pdCrossY = MAX_TOP + paColTab[0];
        }

        /// <summary>
        /// Builds the lookup used by ms_GetTranslation. StringCode is the key, Language1 the text
        /// for every language code except 'FRS', and Language2 the 'FRS' text. Keys are matched
        /// exactly and case-sensitively.
        /// </summary>
        private void SetLanguages()
        {
            psTranslations = new List<TranslationStructure>();
            TranslationStructure sTranslationStructure;
            // Both spellings of the medium label are keys; WriteHeaders looks up the one without
            // the hyphen.
            sTranslationStructure = new TranslationStructure {StringCode = "Medium- bezeichnung", Language1 = "Medium- bezeichnung", Language2 = "Marque de media"};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure { StringCode = "Mediumbezeichnung", Language1 = "Mediumbezeichnung", Language2 = "Marque de media" };
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "Stück mech.", Language1 = "Stück mech.", Language2 = "Pcs mech."};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "Stück elek.", Language1 = "Stück elek.", Language2 = "Pcs el."};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "Benutzer", Language1 = "Benutzer", Language2 = "Utilisateur"};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "Türnummer", Language1 = "Türnummer", Language2 = "No porte"};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "Raumbezeichnung", Language1 = "Raumbezeichnung", Language2 = "Local"};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "Position", Language1 = "Position", Language2 = "Position"};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "Stück", Language1 = "Stück", Language2 = "Pcs"};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "Artikel", Language1 = "Artikel", Language2 = "Article"};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "SC", Language1 = "SC", Language2 = "CS"};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "Bemerkung", Language1 = "Bemerkung", Language2 = "Remarque"};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "Schliessplan Nr", Language1 = "Schliessplan Nr", Language2 = "Plan de fermeture"};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "Datum", Language1 = "Datum", Language2 = "Date"};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "Seite", Language1 = "Seite", Language2 = "Page"};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "von", Language1 = "von", Language2 = "de"};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "Objekt", Language1 = "Objekt", Language2 = "Objet"};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "System", Language1 = "System", Language2 = "Système"};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "Philosophie", Language1 = "Philosophie", Language2 = "Philosophie"};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "Planungscode", Language1 = "Planungscode", Language2 = "Code planification"};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "Mech. fortlaufende Nummer", Language1 = "Mech. fortlaufende Nummer", Language2 = "Clé numérotée"};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "Ja", Language1 = "Ja", Language2 = "Oui"};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "Nein", Language1 = "Nein", Language2 = "No"};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "Vision Standard", Language1 = "Vision Standard", Language2 = "Vision Standard"};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "Vision Focus", Language1 = "Vision Focus", Language2 = "Vision Focus"};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "Easy Standard", Language1 = "Easy Standard", Language2 = "Easy Standard"};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "Easy Focus", Language1 = "Easy Focus", Language2 = "Easy Focus"};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure { StringCode = "Easy FocusPro SMALL", Language1 = "Easy FocusPro SMALL", Language2 = "Easy FocusPro SMALL" };
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure { StringCode = "Easy FocusPro BIG", Language1 = "Easy FocusPro BIG", Language2 = "Easy FocusPro BIG" };
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "Mechanisch", Language1 = "Mechanisch", Language2 = "Mécanique"};
            psTranslations.Add(sTranslationStructure);
            // Its translated text is the resource name WriteLogo loads, so each language text here
            // must match an embedded resource.
            sTranslationStructure = new TranslationStructure {StringCode = "Logo_de.PNG", Language1 = "Logo_de.PNG", Language2 = "Logo_fr.PNG"};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "Logo_de", Language1 = "Logo_de", Language2 = "Logo_fr"};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "Blatt", Language1 = "Blatt", Language2 = "Feuille"};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "...", Language1 = "...", Language2 = "..."};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "Quelle", Language1 = "Quelle", Language2 = "Source"};
            psTranslations.Add(sTranslationStructure);
            sTranslationStructure = new TranslationStructure {StringCode = "Konzeptplan", Language1 = "Konzeptplan", Language2 = "Concept du plan de fermetures"};
            psTranslations.Add(sTranslationStructure);
        }

        /// <summary>
        /// Draws one column label in the header band above the grid, with field 1 choosing the
        /// style. CHANGEBUILDING fills the band cell light gray and writes field 2 bold italic;
        /// CHANGEFLOOR does the same in plain type; anything else writes field 2 at font size 5
        /// without background. Font, bold, italic and alignment are restored at the end.
        /// </summary>
        private void WriteColumns(double dXPosition, string sCol)
        {
            string[] sCells;
            sCells = sCol.Split('|');
            // Text is shifted 0.055 right inside the cell. The gray boxes subtract that shift
            // again so they start on the cell's left line.
            dXPosition = dXPosition + 0.055d;

            string text = sCells[2];

            int actFontSize = poVPE.FontSize;
            bool actBold = poVPE.TextBold;
            bool actItalics = poVPE.TextItalic;
            int actAlignment = (int)poVPE.TextAlignment;
            poVPE.FontSize = 6;
            if (Operators.CompareString(sCells[1], "CHANGEBUILDING", false) == 0)
            {
                //textaende gebawechsel
                poVPE.TextBold = true;
                poVPE.TextItalic = true;
                var simpleColor = poVPE.BkgColor;
                var bkgmode = (int)poVPE.BkgMode;
                double x = 0;
                // Background mode and color are switched only for the box and set back before the
                // text, so the label itself is written without fill.
                poVPE.BkgMode = BkgMode.Solid;
                poVPE.BkgColor = VpeControl.COLOR_LTGRAY;
                // pdCrossY - paColTab[0] is MAX_TOP (8.375 - 7.775 = 0.6), so the box spans the
                // whole header band from the frame top down to the matrix.
                poVPE.WriteBox(dXPosition - 0.055d + x, pdCrossY - paColTab[0] + x, -ROW_HEIGHT + (2d * x),
                    -paColTab[0] + (2d * x), "");
                poVPE.WriteBox(dXPosition - 0.055d + x, pdCrossY - paColTab[0] + x, -ROW_HEIGHT + (2d * x),
                    -paColTab[0] + (2d * x), "");
                poVPE.BkgColor = simpleColor;
                poVPE.BkgMode = (BkgMode)bkgmode;
                poVPE.Write(dXPosition - 0.03d, (pdCrossY - paColTab[0]) - paColTab[1] + CELL_MARGIN_CONTENT, -ROW_HEIGHT,
                    -paColTab[1] + 0.18d, sCells[2]);
            }
            else if (Operators.CompareString(sCells[1], "CHANGEFLOOR", false) == 0)
            {
                //textaende stockwerkwechsel
                poVPE.TextBold = false;
                poVPE.TextItalic = false;
                var simpleColor = poVPE.BkgColor;
                var bkgmode = (int)poVPE.BkgMode;
                poVPE.BkgMode = BkgMode.Solid;
                poVPE.BkgColor = VpeControl.COLOR_LTGRAY;
                poVPE.WriteBox(dXPosition - 0.055d, pdCrossY - paColTab[0], -ROW_HEIGHT, -paColTab[0], "");
                poVPE.WriteBox(dXPosition - 0.055d, pdCrossY - paColTab[0], -ROW_HEIGHT, -paColTab[0], "");
                poVPE.BkgColor = simpleColor;
                poVPE.BkgMode = (BkgMode)bkgmode;
                poVPE.Write(dXPosition - 0.03d, (pdCrossY - paColTab[0]) - paColTab[1] + CELL_MARGIN_CONTENT, -ROW_HEIGHT,
                    -paColTab[1] + 0.18d, sCells[2]);
            }
            else
            {
                poVPE.TextBold = false;
                poVPE.FontSize = 5;
                // Plain labels start CELL_MARGIN_CONTENT below the band top and may use the band
                // height minus 0.18.
                poVPE.Write(dXPosition, pdCrossY - paColTab[0] + CELL_MARGIN_CONTENT, -ROW_HEIGHT, -paColTab[0] + 0.18d, text);
            }

            poVPE.FontSize = actFontSize;
            poVPE.TextBold = actBold;
            poVPE.TextItalic = actItalics;
            poVPE.TextAlignment = (TextAlignment)actAlignment;
        }

        /// <summary>
        /// Writes a row's two label fields in the two label columns left of the matrix, both 0.075
        /// below the row line. Field 2 goes at x 1.59 within a 3.2 width, and field 3 at 1.5 + 3.2
        /// + 0.09 = 4.79 within 2.8.
        /// </summary>
        private void WriteRows(double dYPosition, string sRow)
        {
            string[] sCells;
            int actFontSize = poVPE.FontSize;
            int actAlignment = (int)poVPE.TextAlignment;
            bool ActBold = poVPE.TextBold;
            poVPE.FontSize = 6;
            sCells = sRow.Split('|');
            dYPosition = dYPosition + 0.075d;
            poVPE.TextBold = false;
            poVPE.FontSize = 5;
            poVPE.Write(1.59d, dYPosition, -paRowTab[0] + 0.18d, -ROW_HEIGHT, sCells[2]);
            poVPE.Write(MAX_LEFT + paRowTab[0] + CELL_MARGIN, dYPosition, -paRowTab[1] + 0.18d, -ROW_HEIGHT, sCells[3]);
            poVPE.FontSize = actFontSize;
            poVPE.TextBold = ActBold;
            poVPE.TextAlignment = (TextAlignment)actAlignment;
        }

        /// <summary>
        /// Fills the info box at the top left of each page. From psSystemInformation it writes
        /// date, plan number, system, philosophy, planning code, numbering flag, source and the
        /// page label, then the optional object and debitor blocks. Each text sits at MAX_TOP plus
        /// the stacked paInfoTab heights, and the lines below the system line are 0.3 apart.
        /// </summary>
        private void WriteInfoBox()
        {
            bool actBold = default;
            int actFontSize = default;
            double infoHeightStep;

            infoHeightStep = 0.3d;
            if (poVPE != null)
            {
                actFontSize = poVPE.FontSize;
                actBold = poVPE.TextBold;
            }

            string[] sResultLines, sMachineSystemInformation;
            // Requires psSystemInformation to have at least eight '|' fields, since indexes up to
            // 7 are read. Font size and bold are restored at the end of the block.
            if ((poVPE != null) & (psSystemInformation != null))
            {
                sMachineSystemInformation = psSystemInformation.Split('|');
                poVPE.FontSize = 7;
                poVPE.TextBold = false;
                // Field 7 is shown next to today's date, formatted in the current culture.
                poVPE.Write(1.59d, MAX_TOP + paInfoTab[0] + CELL_MARGIN, -pdInfoWidth + 0.18d, -paInfoTab[0] + 0.18d,
                    ms_GetTranslation("Datum") + ": " + sMachineSystemInformation[7] + " (" + Conversions.ToString(DateTime.Today) + ")");

                poVPE.FontSize = 10;
                poVPE.TextBold = true;
                poVPE.Write(1.59d, MAX_TOP + paInfoTab[0] + paInfoTab[1] + CELL_MARGIN, VpeControl.VFREE,
                    VpeControl.VFREE,
                    ms_GetTranslation("Schliessplan Nr") + ": ");

                poVPE.FontSize = 12;
                // VRIGHT places the value to the right of the label written just before, so label
                // and number share one line.
                poVPE.Write(VpeControl.VRIGHT, MAX_TOP + paInfoTab[0] + paInfoTab[1] + CELL_MARGIN - 0.05d,
                    VpeControl.VFREE, VpeControl.VFREE, sMachineSystemInformation[0]);

                poVPE.FontSize = 7;
                poVPE.TextBold = false;
                poVPE.Write(1.59d, MAX_TOP + paInfoTab[0] + paInfoTab[1] + paInfoTab[2] + CELL_MARGIN, VpeControl.VFREE,
                    -paInfoTab[2] + 0.18d,
                    ms_GetTranslation("System") + ": ");

                poVPE.TextBold = true;
                poVPE.Write(VpeControl.VRIGHT, MAX_TOP + paInfoTab[0] + paInfoTab[1] + paInfoTab[2] + CELL_MARGIN,
                        -pdInfoWidth + 0.18,
                        -paInfoTab[2] + 0.18d, sMachineSystemInformation[2]);

                poVPE.TextBold = false;
                poVPE.Write(1.59d, MAX_TOP + paInfoTab[0] + paInfoTab[1] + paInfoTab[2] + infoHeightStep + CELL_MARGIN, VpeControl.VFREE,
                    -paInfoTab[2] + 0.18d,
                    ms_GetTranslation("Philosophie") + ": ");
                poVPE.TextBold = true;
                poVPE.Write(VpeControl.VRIGHT, MAX_TOP + paInfoTab[0] + paInfoTab[1] + paInfoTab[2] + infoHeightStep + CELL_MARGIN,
                        -pdInfoWidth + 0.18, -paInfoTab[2] + 0.18d,
                        ms_GetTranslation(sMachineSystemInformation[6]));

                string sCodeSwitchTranslated;

                // Field 5 is parsed with VB rules, so it may be 'True', 'False' or a number. The
                // result picks the 'Ja' or 'Nein' key, which is translated when written below.
                if (Conversions.ToBoolean(sMachineSystemInformation[5]))
                {
                    sCodeSwitchTranslated = "Ja";
                }
                else
                {
                    sCodeSwitchTranslated = "Nein";
                }

                poVPE.TextBold = false;
                // Non-XML documents get only the label here, while XML documents also show the
                // translated 'Konzeptplan' after it. In both branches, field 4 follows one line
                // lower.
                if (poSettings.Origin != ZALVIMEXSettings.DocOrigin.XML)
                {
                    poVPE.Write(1.59d, MAX_TOP + paInfoTab[0] + paInfoTab[1] + paInfoTab[2] + 2d * infoHeightStep + CELL_MARGIN, VpeControl.VFREE,
                        -paInfoTab[2] + 0.18, ms_GetTranslation("Planungscode") + ": ");
                    poVPE.TextBold = true;
                }
                else
                {//Zeigt "Konzeptplan" im Planungscode an
                    poVPE.Write(1.59d, MAX_TOP + paInfoTab[0] + paInfoTab[1] + paInfoTab[2] + 2d * infoHeightStep + CELL_MARGIN, VpeControl.VFREE,
                            -paInfoTab[2] + 0.18, ms_GetTranslation("Planungscode") + ": ");
                    poVPE.TextBold = true;
                    poVPE.Write(VpeControl.VRIGHT, MAX_TOP + paInfoTab[0] + paInfoTab[1] + paInfoTab[2] + 2d * infoHeightStep + CELL_MARGIN, VpeControl.VFREE, -paInfoTab[2] + 0.18d, ms_GetTranslation("Konzeptplan"));
                }

                poVPE.Write(1.59d, MAX_TOP + paInfoTab[0] + paInfoTab[1] + paInfoTab[2] + 3d * infoHeightStep + CELL_MARGIN,
                        -pdInfoWidth + 0.18, -paInfoTab[2] + 0.18d,
                        sMachineSystemInformation[4]);

                poVPE.TextBold = false;
                poVPE.Write(1.59d, MAX_TOP + paInfoTab[0] + paInfoTab[1] + paInfoTab[2] + 4d * infoHeightStep + CELL_MARGIN, VpeControl.VFREE,
                        -paInfoTab[2] + 0.18,
                        ms_GetTranslation("Mech. fortlaufende Nummer") + ": ");

                poVPE.TextBold = true;
                poVPE.Write(VpeControl.VRIGHT,
                        MAX_TOP + paInfoTab[0] + paInfoTab[1] + paInfoTab[2] + 4d * infoHeightStep + CELL_MARGIN,
                        -pdInfoWidth + 0.18, -paInfoTab[2] + 0.18d,
                        ms_GetTranslation(sCodeSwitchTranslated));

                poVPE.TextBold = false;
                poVPE.Write(1.59d, MAX_TOP + paInfoTab[0] + paInfoTab[1] + paInfoTab[2] + 5d * infoHeightStep + CELL_MARGIN, VpeControl.VFREE,
                        -paInfoTab[2] + 0.18,
                        ms_GetTranslation("Quelle") + ": ");
                poVPE.TextBold = true;
                // The source name depends only on the document origin.
                if (poSettings.Origin != ZALVIMEXSettings.DocOrigin.XML)
                {
                    poVPE.Write(VpeControl.VRIGHT, MAX_TOP + paInfoTab[0] + paInfoTab[1] + paInfoTab[2] + 5d * infoHeightStep + CELL_MARGIN, -pdInfoWidth + 0.18, -paInfoTab[2] + 0.18d, "Navision");
                }
                else
                {
                    poVPE.Write(VpeControl.VRIGHT, MAX_TOP + paInfoTab[0] + paInfoTab[1] + paInfoTab[2] + 5d * infoHeightStep + CELL_MARGIN, -pdInfoWidth + 0.18, -paInfoTab[2] + 0.18d, "GarveDex Access");
                }
                poVPE.TextBold = false;
                // The page label reads Y.X of totalY.totalX. Tile Y 2, X 1 of 2 × 3 tiles gives
                // 'Seite: 2.1 von 2.3' with the first language.
                poVPE.Write(1.59d, MAX_TOP + paInfoTab[0] + paInfoTab[1] + paInfoTab[2] + paInfoTab[3] + paInfoTab[4] + paInfoTab[5] + paInfoTab[6] + CELL_MARGIN,
                        -pdInfoWidth + 0.18, -paInfoTab[7] + 0.00d,
                        ms_GetTranslation("Seite") + ": " + Conversions.ToString(piActPageY) + "." + Conversions.ToString(piActPageX) + " " + ms_GetTranslation("von") + " " + Conversions.ToString(piTotalPagesY) + "." + Conversions.ToString(piTotalPagesX));
                poVPE.FontSize = actFontSize;
                poVPE.TextBold = actBold;
            }

            //header
            if ((poVPE != null) & (psObject != null) & poSettings.PrintObjectInformation)
            {
                // Reached only when object text exists and PrintObjectInformation is set.
                poVPE.FontSize = 7;
                poVPE.TextBold = false;
                sResultLines = psObject.Split('|');
                poVPE.Write(1.59d, MAX_TOP + paInfoTab[0] + paInfoTab[1] + paInfoTab[2] + paInfoTab[3] + CELL_MARGIN,
                         -pdInfoWidth + 0.18, -paInfoTab[4] + 0.18d,
                         ms_GetTranslation("Objekt") + ": ");

                string psTxtInfo;
                psTxtInfo = "";
                poVPE.TextBold = true;
                int loopTo2 = checked(sResultLines.Count() - 1);
                // Non-empty '|' parts are joined with CRLF, with a newline before every kept part
                // except index 0. So 'A||B' gives 'A' CRLF 'B', and '|B' gives CRLF 'B'.
                for (int iResultLines = 0; iResultLines <= loopTo2; iResultLines++)
                {
                    if (Operators.CompareString(sResultLines[iResultLines], "", false) != 0)
                    {
                        if (iResultLines != 0)
                        {
                            psTxtInfo = psTxtInfo + "\r\n";
                        }

                        psTxtInfo = psTxtInfo + sResultLines[iResultLines];
                    }
                }

                poVPE.Write(1.59d, MAX_TOP + paInfoTab[0] + paInfoTab[1] + paInfoTab[2] + paInfoTab[3] + infoHeightStep + CELL_MARGIN,
                        -pdInfoWidth + 0.18, -paInfoTab[4] + 0.18d,
                    psTxtInfo);

                poVPE.FontSize = actFontSize;
                poVPE.TextBold = actBold;
            }

            if ((poVPE != null) & (psDebitor != null) & poSettings.PrintDebitorInformation)
            {
                poVPE.FontSize = 7;
                poVPE.TextBold = false;
                // Same joining as the object block. The debitor text sits below it, at the
                // paInfoTab[4] offset.
                sResultLines = psDebitor.Split('|');
                string psTxtInfo;
                psTxtInfo = "";
                int loopTo3 = checked(sResultLines.Count() - 1);
                for (int iResultLines = 0; iResultLines <= loopTo3; iResultLines++)
                {
                    if (Operators.CompareString(sResultLines[iResultLines], "", false) != 0)
                    {
                        if (iResultLines != 0)
                        {
                            psTxtInfo = psTxtInfo + "\r\n";
                        }

                        psTxtInfo = psTxtInfo + sResultLines[iResultLines];
                    }
                }

                poVPE.Write(1.59d, MAX_TOP + paInfoTab[0] + paInfoTab[1] + paInfoTab[2] + paInfoTab[3] + paInfoTab[4] + CELL_MARGIN,
                        -pdInfoWidth + 0.18, -paInfoTab[5] + 0.18d,
                psTxtInfo);

                poVPE.FontSize = actFontSize;
                poVPE.TextBold = actBold;
            }
        }

        /// <summary>
        /// An XEnd or YEnd of 0 stands for MAX_RIGHT or MAX_BOTTOM, so a line cannot end at
        /// coordinate 0; the defaults start at MAX_LEFT, MAX_TOP. The pen width is set from
        /// eLineType for this one line, then reassigned from the value read before.
        /// </summary>
        private void WriteLine(LineType eLineType, double XStart = MAX_LEFT, double YStart = MAX_TOP, double XEnd = 0.0d,
            double YEnd = 0.0d)
        {
            if (XEnd == 0.0d)
                XEnd = MAX_RIGHT;
            if (YEnd == 0.0d)
                YEnd = MAX_BOTTOM;
            if (poVPE != null)
            {
                long actPenSize = checked((long)Math.Round(poVPE.PenSize));
                switch (eLineType)
                {
                    case LineType.Standard:
                    {
                        poVPE.PenSize = 0.02d;
                        break;
                    }

                    case LineType.Thick:
                    {
                        poVPE.PenSize = 0.04d;
                        break;
                    }

                    case LineType.Verythick:
                    {
                        poVPE.PenSize = 0.06d;
                        break;
                    }
                }

                poVPE.Line(XStart, YStart, XEnd, YEnd);
                poVPE.PenSize = actPenSize;
            }
        }

        /// <summary>
        /// Loads the logo once per instance from the embedded resource named by the translated
        /// 'Logo_de.PNG' key and copies its bytes into a VPE memory stream. That stream is placed
        /// on every page at 1.6, 0.7 in a 4.87 × 1.27 area.
        /// </summary>
        private void WriteLogo()
        {
            if (poVPE != null)
            {
                //Logo bitmap einlesen
                if (poVPEStrm == null)
                {
                    var logo = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("ox.SpeedyMatrix.Print." + ms_GetTranslation("Logo_de.PNG")));
                    byte[] c = mb_ConvertToByteArray(logo);
                    poVPEStrm = poVPE.CreateMemoryStream(c.Length);
                    poVPEStrm.Write(c, 0, c.Length);
                    // Rewinds so the picture is read from the first byte.
                    poVPEStrm.Seek(0L, SeekOrigin.Begin);
                }

                long actPenSize = checked((long)Math.Round(poVPE.PenSize));
                // Pen size is 0 while the picture is placed and is set again afterwards.
                poVPE.PenSize = 0d;
                poVPE.PictureStream(poVPEStrm, 1.6d, 0.7d,
                    -4.87d,
                    -1.27d, Conversions.ToString(1));

                poVPE.PenSize = actPenSize;
            }
        }

        /// <summary>
        /// Writes bold size-5 captions above the two row-label columns at y = 8.375 - 0.45 + 0.09 =
        /// 8.015. A rotated caption goes over the column header band right of the info box, at x =
        /// 1.5 + 5.55 + 0.09 = 7.14.
        /// </summary>
        private void WriteHeaders()
        {
            if (poVPE != null)
            {
                int actFontSize = poVPE.FontSize;
                bool actBold = poVPE.TextBold;
                poVPE.FontSize = 5;
                poVPE.TextBold = true;
                poVPE.Write(1.59d, (pdCrossY - pdRowHeaderHeight) + CELL_MARGIN, -paRowTab[0] + 0.18, -pdRowHeaderHeight + CELL_MARGIN,
                    ms_GetTranslation("Mediumbezeichnung"));
                poVPE.Write(1.59d + paRowTab[0], (pdCrossY - pdRowHeaderHeight) + CELL_MARGIN, -paRowTab[1] + 0.18, -pdRowHeaderHeight + CELL_MARGIN,
                        ms_GetTranslation("Benutzer"));
                poVPE.Rotation = 2700;
                poVPE.Write(MAX_LEFT + pdInfoWidth + CELL_MARGIN, 0.69d, -pdRowHeaderHeight + CELL_MARGIN,
                    -paColTab[0] + 0.18, ms_GetTranslation("Position"));
                poVPE.Rotation = 0;
                poVPE.FontSize = actFontSize;
                poVPE.TextBold = actBold;
            }
        }

        /// <summary>
        /// Draws the frame, the line under the info box, NBR_ROWS horizontal and NBR_COLS vertical
        /// grid lines with every fifth one thick, and the label-column separators. Every page gets
        /// the full grid, even when a tile holds fewer rows or columns.
        /// </summary>
        private void WritePageLines()
        {
            int iCellCounter;
            double Xstart;
            double Ystart = MAX_TOP;
            double Xend;
            double Yend;
            Xstart = MAX_LEFT;
            Xend = MAX_RIGHT;
            Yend = MAX_BOTTOM;

            //Border around Content (four sides)
            WriteLine(LineType.Verythick, MAX_LEFT, MAX_TOP, 0.0d, Ystart);

            //(oben links)senkrecht
            WriteLine(LineType.Verythick, MAX_LEFT, MAX_TOP, Xstart, 0.0d); //(oben links) waagerecht
            // A 0 end means MAX_RIGHT or MAX_BOTTOM, so this call and the one below draw the right
            // and bottom edges; the two calls above draw the top and left edges.
            WriteLine(LineType.Verythick, Xend, MAX_TOP, 0.0d, 0.0d); //(oben rechts)senkrecht
            WriteLine(LineType.Verythick, MAX_LEFT, Yend, 0.0d, 0.0d); //(unten links)senkrecht
            checked
            {
                // Summed to the bottom of the info box, 0.6 + 7.325 = 7.925 with the default tabs.
                // A thick line then closes the box from MAX_LEFT to MAX_LEFT + pdInfoWidth = 7.05.
                Ystart += paInfoTab[0];
                Ystart += paInfoTab[1];
                Ystart += paInfoTab[2];
                Ystart += paInfoTab[3];
                Ystart += paInfoTab[4];
                Ystart += paInfoTab[5];
                Ystart += paInfoTab[6];
                Ystart += paInfoTab[7];
            }
            WriteLine(LineType.Thick, MAX_LEFT, Ystart, Xstart + pdInfoWidth, Ystart);
            //Info-Box-Rows
            iCellCounter = 5;
            Xstart = MAX_LEFT;
            Xend = MAX_RIGHT;
            // One header height lower, 8.375, is the first row line, equal to pdCrossY.
            Ystart += pdRowHeaderHeight;
            checked
            {
                int loopTo = NBR_ROWS;
                for (int i = 1; i <= loopTo; i++)
                {
                    if ((iCellCounter) == 5) //Every Nth Row add a Spacer to Border
                    {
                        WriteLine(LineType.Thick, Xstart, Ystart, Xend, Ystart);
                        iCellCounter = 0;
                    }
                    else
                    {
                        WriteLine(LineType.Standard, Xstart, Ystart, Xend, Ystart);
                    }

                    iCellCounter = checked(iCellCounter + 1);
                    Ystart += ROW_HEIGHT;
                }
            }

            //Info-Box-Row Height
            Xstart = MAX_LEFT + paRowTab[0];
            // From the info box bottom to the frame bottom at x 4.7, this line separates the two
            // row-label columns.
            Ystart = MAX_TOP + paInfoTab[0] + paInfoTab[1] + paInfoTab[2] + paInfoTab[3] + paInfoTab[4] + paInfoTab[5] +
                     paInfoTab[6] + paInfoTab[7];
            Yend = MAX_BOTTOM;
            WriteLine(LineType.Standard, Xstart, Ystart, Xstart, Yend);
            checked
            {
                // Xstart becomes 7.05, the info box's right edge, and a thick line there runs from
                // MAX_TOP to 8.375. Adding the header height back gives 7.5 = pdCrossX for the
                // first column line.
                Xstart += paRowTab[1];
                Xstart -= pdColHeaderHeight;
                Yend = Ystart + pdRowHeaderHeight;
                Ystart = MAX_TOP;
                WriteLine(LineType.Thick, Xstart, Ystart, Xstart, Yend);
                iCellCounter = 5;
                Ystart = MAX_TOP;
                Yend = MAX_BOTTOM;
                Xstart += pdColHeaderHeight;
                int loopTo1 = NBR_COLS;
                for (int i = 1; i <= loopTo1; i++)
                {
                    if ((iCellCounter) == 5) //Every Nth Row add a Spacer to Border
                    {
                        WriteLine(LineType.Thick, Xstart, Ystart, Xstart, Yend);
                        iCellCounter = 0;
                    }
                    else
                    {
                        WriteLine(LineType.Standard, Xstart, Ystart, Xstart, Yend);
                    }

                    iCellCounter = iCellCounter + 1;
                    Xstart += ROW_HEIGHT;
                }
            }
        }

        /// <summary>
        /// Reports 'Drucke Seite' progress with the slot index and the total slot count. The cancel
        /// flag is passed by reference, so a handler can stop the page loop.
        /// </summary>
        private void UpdatePageCount(int iTotal, int iCurrent)
        {
            PagePrintCountEventHandler pagePrintCountEvent = PagePrintCountEvent;
            if (pagePrintCountEvent != null)
            {
                pagePrintCountEvent(this, "Drucke Seite " + Conversions.ToString(iCurrent) + " von " + Conversions.ToString(iTotal), iTotal, iCurrent, ref pbUserCancel);
            }
        }
        #endregion

        #region Functions
        /// <summary>
        /// Finds the slot of tile iActX, iActY in psPrintPages and returns slot + 1, the page
        /// number PrintPages gave it. A tile not in the list shows a modal 'Error' message box and
        /// yields 0.
        /// </summary>
        private int mi_GetTargetPage(int iActX, int iActY, bool bNeedtoCreateNew)
        {
            int iPrintPage;
            iPrintPage = Array.IndexOf(psPrintPages, iActX.ToString().PadLeft(5, '0') + "|" + iActY.ToString().PadLeft(5, '0'));
            checked
            {
                if (iPrintPage == -1)
                {
                    Interaction.MsgBox("Error");
                }

                return iPrintPage + 1;
            }
        }

        /// <summary>
        /// Looks up sValue as StringCode. A missing key yields a default struct with null fields,
        /// which CompareString treats as '', so the text comes back prefixed 'NT: '. With 'FRS',
        /// 'Seite' gives 'Page'; otherwise it gives 'Seite'.
        /// </summary>
        private string ms_GetTranslation(string sValue)
        {
            var t = psTranslations.Find(i => i.StringCode == sValue);
            string translation = "";
            if (Operators.CompareString(t.StringCode, "", false) != 0)
            {
                switch (psLanguageCode)
                {
                    case "FRS":
                        translation = t.Language2;
                        break;
                    default:
                        translation = t.Language1;
                        break;
                }
            }
            else
            {
                return "NT: "+sValue;
            }

            return translation;
        }

        /// <summary>
        /// Saves the image in its own RawFormat, so a PNG resource stays PNG bytes; the stream is
        /// disposed after ToArray.
        /// </summary>
        private byte[] mb_ConvertToByteArray(Image value)
        {
            byte[] functionReturnValue;
            using (var stream = new MemoryStream())
            {
                value.Save(stream, value.RawFormat);
                functionReturnValue = stream.ToArray();
            }

            return functionReturnValue;
        }
        #endregion

        #region Structures
        /// <summary>
        /// One key and its two texts. Because it is a value type, List.Find returns a default
        /// instance with null strings when nothing matches.
        /// </summary>
        private struct TranslationStructure
        {
            public string StringCode;
            public string Language1;
            public string Language2;
        }
        #endregion


    }
}
