/*
 * Reads slash-prefixed command-line switches into static fields, then passes them to the
 * SpeedyMatrix print classes to export a plan as a file. The static constructor sets defaults,
 * Main overwrites them from the arguments, and mbPrint copies the fields into a settings object
 * and a filters object before running either the concept printer or the room-plan printer. Main
 * then writes success to the console and, when preview is 1, opens the exported file. Failure text
 * goes to the console through m_WriteEventLog.
 */
using System;
using Microsoft.VisualBasic.CompilerServices;

namespace ox.SpeedyMatrix.EasyAccess
{
	[StandardModule]
	internal sealed class mMain
	{
		/// <summary>
		/// Sets the defaults that apply when a switch is absent. The values match the starred
		/// entries in msGetHelp: no preview, remove empty pages, no extra information, room plan,
		/// no outline and DIN A4.
		/// </summary>
		static mMain()
		{
			msSEAServer = "";
			msSEADatabase = "";
			miSEAAuth = 0;
			msSEAUser = "";
			msSEAPW = "";
			msOutputpath = "";
			msSP = "";
			miPreview = 0;
			miDeleteEmptyPages = 1;
			miPrintInformations = 0;
			// Upper case is harmless here because every comparison of msPlanType lowercases it
			// first.
			msPlanType = "RP";
			miOutlinePaginationType = 0;
			msSelectecOutlinePagination = "";
			miRemoveEmptyPaginationBezeichnung = 0;
			miFormat = 4;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        [STAThread]
        public static void Main()
		{
            string srvPrefix;
            string dbPrefix;
            string amPrefix;
            string usrPrefix;
            string pwPrefix;
            string outPrefix;
            string spPrefix;
            string prvPrefix;
            string dltPrefix;
            string prtiPrefix;
            string ptPrefix;
            string optPrefix;
            string sopPrefix;
            string repbPrefix;
            string frtPrefix;

            string sErrMsg = "";
            string sFileName = "";
			srvPrefix = "/srv=";
			dbPrefix = "/db=";
			amPrefix = "/am=";
			usrPrefix = "/usr=";
			pwPrefix = "/pw=";
			outPrefix = "/out=";
			spPrefix = "/lp=";
			prvPrefix = "/prv=";
			dltPrefix = "/delep=";
			prtiPrefix = "/prti=";
			ptPrefix = "/pt=";
			optPrefix = "/opt=";
			sopPrefix = "/sop=";
			repbPrefix = "/repb=";
			frtPrefix = "/frt=";
			// The prefix is matched against the lowercased argument, but the value is cut from the
			// original text, so its case is kept. For example, "/SRV=Host1" matches "/srv=" and
			// Remove(0, 5) leaves "Host1". If a switch appears more than once, the last one wins.
			// Arguments that match no prefix are ignored.
			foreach (string text in My.MyProject.Application.CommandLineArgs)
			{
				if (text.ToLower().StartsWith(srvPrefix))
				{
					mMain.msSEAServer = text.Remove(0, srvPrefix.Length);
				}
				else if (text.ToLower().StartsWith(dbPrefix))
				{
					mMain.msSEADatabase = text.Remove(0, dbPrefix.Length);
				}
				else if (text.ToLower().StartsWith(amPrefix))
				{
					// A value that is not numeric makes Conversions.ToInteger throw here. That
					// happens outside any try block, so nothing is printed. The same holds for
					// every integer switch below.
					mMain.miSEAAuth = Conversions.ToInteger(text.Remove(0, amPrefix.Length));
				}
				else if (text.ToLower().StartsWith(usrPrefix))
				{
					mMain.msSEAUser = text.Remove(0, usrPrefix.Length);
				}
				else if (text.ToLower().StartsWith(pwPrefix))
				{
					mMain.msSEAPW = text.Remove(0, pwPrefix.Length);
				}
				else if (text.ToLower().StartsWith(outPrefix))
				{
					mMain.msOutputpath = text.Remove(0, outPrefix.Length);
				}
				else if (text.ToLower().StartsWith(prvPrefix))
				{
					mMain.miPreview = Conversions.ToInteger(text.Remove(0, prvPrefix.Length));
				}
				else if (text.ToLower().StartsWith(spPrefix))
				{
					mMain.msSP = text.Remove(0, spPrefix.Length);
				}
				else if (text.ToLower().StartsWith(dltPrefix))
				{
					mMain.miDeleteEmptyPages = Conversions.ToInteger(text.Remove(0, dltPrefix.Length));
				}
				else if (text.ToLower().StartsWith(prtiPrefix))
				{
					mMain.miPrintInformations = Conversions.ToInteger(text.Remove(0, prtiPrefix.Length));
				}
				else if (text.ToLower().StartsWith(ptPrefix))
				{
					mMain.msPlanType = text.Remove(0, ptPrefix.Length);
				}
				else if (text.ToLower().StartsWith(optPrefix))
				{
					mMain.miOutlinePaginationType = Conversions.ToInteger(text.Remove(0, optPrefix.Length));
				}
				else if (text.ToLower().StartsWith(sopPrefix))
				{
					mMain.msSelectecOutlinePagination = text.Remove(0, sopPrefix.Length);
				}
				else if (text.ToLower().StartsWith(repbPrefix))
				{
					mMain.miRemoveEmptyPaginationBezeichnung = Conversions.ToInteger(text.Remove(0, repbPrefix.Length));
				}
				else if (text.ToLower().StartsWith(frtPrefix))
				{
					mMain.miFormat = Conversions.ToInteger(text.Remove(0, frtPrefix.Length));
				}
				// This check is exact and case-sensitive, so only "/?" itself shows the help.
				// EndApp ends the process, so nothing is printed when this switch is given.
				if (Operators.CompareString(text, "/?", false) == 0)
				{
					Console.WriteLine(mMain.msGetHelp());
					ProjectData.EndApp();
				}
			}
			// sFileName is filled only when preview is requested. sErrMsg starts empty and stays
			// empty unless the printer or an exception sets it.
			bool printed = mMain.mbPrint(ref sErrMsg, ref sFileName);
			// The non-short-circuit & evaluates both sides. Success needs a true result and an
			// empty message. A true result that still carries a message falls through to the error
			// branch.
			if (printed & Operators.CompareString(sErrMsg, "", false) == 0)
			{
				Console.WriteLine("Drucken erfolgreich");
				// This requires exactly 1. A value such as 2 still sets ShowPreview in mbPrint,
				// because that test is != 0, and so fills sFileName, but the file is not opened
				// here.
				if (mMain.miPreview == 1)
				{
					// Process.Start with a file path opens the file in the program associated with
					// its extension.
					System.Diagnostics.Process.Start(sFileName);
				}
			}
			else
			{
				mMain.m_WriteEventLog(sErrMsg);
			}
		}

		/// <summary>
		/// Writes only to the console, with a fixed German prefix. No event log is involved.
		/// </summary>
		private static void m_WriteEventLog(string sErrMsg)
		{
			Console.WriteLine("Fehler beim Drucken: " + sErrMsg);
		}

		private static void m_VerifyParameter(ref string sErrMsg)
		{
		}

		/// <summary>
		/// Builds the German help text shown for "/?". Starred options mark the defaults set in the
		/// static constructor.
		/// </summary>
		private static string msGetHelp()
		{
			string text = "Hilfe\r\n";
			text += "---------------------------------------------------------------------------\r\n";
			text += "\r\n";
			text += "/srv=    - Definiert den Server/Client auf welchem die Datenbank läuft\r\n";
			text += "/db=     - Definiert den Datenbanknamen\r\n";
			text += "/am=     - Definiert den Authentifizierungsmodus (Datenbankverbindung)\r\n";
			text += "/usr=    - Definiert den Username für die Datenbankverbindung\r\n";
			text += "/pw=     - Definiert das Passwort für die Datenbankverbindung\r\n";
			text += "/out=    - Definiert den Outputpfad für den generierten Schliessplan\r\n";
			text += "/lp=     - Definiert die Schliessplannummer\r\n";
			text += "\r\n";
			text += "\r\n";
			text += "Optionale Parameter (* = Standardwert):\r\n";
			text += "/prv=    - Definiert ob vom Schliessplan eine Vorschau angezeigt werden soll\r\n";
			text += "            *0: Keine Vorschau\r\n";
			text += "             1: Vorschau anzeigen\r\n";
			text += "/delep=  - Definiert ob leere Seiten aus dem Schliessplan entfernt werden sollen\r\n";
			text += "             0: Leere Seiten drucken\r\n";
			text += "            *1: Leere Seiten entfernen\r\n";
			text += "/prti=   - Definiert ob Objekt- und Debitor-Angaben angedruckt werden sollen\r\n";
			text += "            *0: Nicht drucken\r\n";
			text += "             1: Drucken\r\n";
			text += "/pt=     - Definiert das Schliessplanformat\r\n";
			text += "             cp: Konzeptplan\r\n";
			text += "            *rp: Raumplan\r\n";
			text += "/opt=    - Definiert die Paginierungsstufe\r\n";
			text += "            *0: Keine Gliederung\r\n";
			text += "             1: Liegenschaft\r\n";
			text += "             2: Gebäude\r\n";
			text += "             3: Stockwerk\r\n";
			text += "             4: Mieter/Firma\r\n";
			text += "/sop=    - Definiert die selektieren Paginierungswerte\r\n";
			text += "            Bsp für Gliederungsdruck Stufe 2:\r\n";
			text += "            EMPTY$Haustechnik-Hausdienst#EMPTY$Innenschliessung\r\n";
			text += "/repb=   - Definiert ob leere Bezeichnungen einer Gliederung entfernt werden\r\n";
			text += "            *0: Leere Bezeichnungen der Gleiderung werden ebenfalls gedruckt\r\n";
			text += "             1: Leere Bezeichnungen der Gleiderung werden nicht gedruckt\r\n";
			text += "/frt=   - Definiert das Ausgabeformat\r\n";
			text += "             0: DIN A0\r\n";
			text += "             1: DIN A1\r\n";
			text += "             2: DIN A2\r\n";
			text += "             3: DIN A3\r\n";
			text += "            *4: DIN A4\r\n";
			return text + "---------------------------------------------------------------------------\r\n";
		}

		/// <summary>
		/// Copies the parsed fields into print settings and filters, then runs the printer that the
		/// plan type selects. Returns true when the run succeeds. On failure it returns false and
		/// sets sErrMsg. When preview is on, sFileName receives the path of the exported file.
		/// </summary>
		private static bool mbPrint(ref string sErrMsg, ref string sFileName)
		{
			bool result;
			ox.SpeedyMatrix.Print.ZALVIMEXSettings settings = new ox.SpeedyMatrix.Print.ZALVIMEXSettings();
			ox.SpeedyMatrix.Print.ZALVIMEXFilters filters = new ox.SpeedyMatrix.Print.ZALVIMEXFilters();
			try
			{
				settings.EAServer = mMain.msSEAServer;
				settings.EADatabase = mMain.msSEADatabase;
				// The integer casts to the enums here and below do not check the range, so any
				// number given on the command line is passed through as is.
				settings.EAAuth = (ox.SpeedyMatrix.Print.ZALVIMEXSettings.eAuthentication)mMain.miSEAAuth;
				settings.EAUser = mMain.msSEAUser;
				settings.EAPassword = mMain.msSEAPW;
				// Output always goes to a file, whatever the switches say.
				settings.OutPutType = ox.SpeedyMatrix.Print.ZALVIMEXSettings.eOutPutType.FileExport;
				settings.OutPutPath = mMain.msOutputpath;
				settings.PlanNumber = mMain.msSP;
				settings.ShowPreview = (mMain.miPreview != 0);
				settings.DeleteEmptyPages = (mMain.miDeleteEmptyPages != 0);
				// The one /prti= switch drives both the debitor flag and the object flag.
				settings.PrintDebitorInformation = (mMain.miPrintInformations != 0);
				settings.PrintObjectInformation = (mMain.miPrintInformations != 0);
				settings.Origin = ox.SpeedyMatrix.Print.ZALVIMEXSettings.DocOrigin.XML;
				settings.Format = (ox.SpeedyMatrix.Print.ZALVIMEXSettings.eFormat)mMain.miFormat;
				// Only "cp", in any case, selects the concept plan. Every other value, including
				// "rp" or an unknown one, produces a room plan.
				if (Operators.CompareString(mMain.msPlanType.ToLower(), "cp", false) == 0)
				{
					settings.PlanType = ox.SpeedyMatrix.Print.ZALVIMEXSettings.ePlanType.Concept;
				}
				else
				{
					settings.PlanType = ox.SpeedyMatrix.Print.ZALVIMEXSettings.ePlanType.Room;
				}
				if (Operators.CompareString(mMain.msPlanType.ToLower(), "cp", false) == 0)
				{
					filters.FilterType = ox.SpeedyMatrix.Print.ZALVIMEXFilters.ENFilterType.ftKein_Filter;
				}
				else
				{
					// The outline switches /opt=, /sop= and /repb= are applied only to room plans.
					// For the concept plan, which uses no filter, they are ignored.
					filters.FilterType = ox.SpeedyMatrix.Print.ZALVIMEXFilters.ENFilterType.ftAlle_Zylinder_einer_Gliederung;
					filters.OutlinePagination = (ox.SpeedyMatrix.Print.ZALVIMEXFilters.ENOutlinePaginationOptions)mMain.miOutlinePaginationType;
					filters.SelectedOutlinePagination = mMain.msSelectecOutlinePagination;
					filters.RemoveEmptyPaginationBezeichnung = mMain.miRemoveEmptyPaginationBezeichnung;
				}
				object errMsg;
				if (Operators.CompareString(mMain.msPlanType.ToLower(), "cp", false) == 0)
				{
					ox.SpeedyMatrix.Print.ZALVIMEXMatrixPrintConcept conceptPrint;
					conceptPrint = new ox.SpeedyMatrix.Print.ZALVIMEXMatrixPrintConcept(settings, filters);
					// Run takes its message by ref as object, so the string is boxed into errMsg
					// and converted back afterwards.
					errMsg = sErrMsg;
					bool printed = conceptPrint.Run(ref errMsg);
					sErrMsg = Conversions.ToString(errMsg);
					if (!printed)
					{
						sErrMsg = "Fehler beim Drucken des Schliessplans: " + sErrMsg;
						// The message is written here and, because false is returned, written
						// again by Main's error branch.
						mMain.m_WriteEventLog(sErrMsg);
						result = false;
						return result;
					}
				}
				else
				{
					ox.SpeedyMatrix.Print.ZALVIMEXMatrixPrint matrixPrint;
					matrixPrint = new ox.SpeedyMatrix.Print.ZALVIMEXMatrixPrint(settings, filters);
					errMsg = sErrMsg;
					bool printed = matrixPrint.Run(ref errMsg);
					sErrMsg = Conversions.ToString(errMsg);
					if (!printed)
					{
						sErrMsg = "Fehler beim Drucken des Schliessplans: " + sErrMsg;
						mMain.m_WriteEventLog(sErrMsg);
						result = false;
						return result;
					}
				}
				if (settings.ShowPreview)
				{
					// The ".pdf" test is case-sensitive. For example, "/out=C:\Plans" gives
					// "C:\Plans\" plus settings.FileName, while "/out=C:\Plans\x.pdf" is used
					// unchanged.
					if (settings.OutPutPath.EndsWith(".pdf"))
					{
						sFileName = settings.OutPutPath;
					}
					else
					{
						sFileName = settings.OutPutPath + "\\" + settings.FileName;
					}
				}
				result = true;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				// The exception text is written twice here and a third time by Main, since false
				// is returned with sErrMsg set.
				mMain.m_WriteEventLog(ex.Message);
				sErrMsg = ex.Message;
				mMain.m_WriteEventLog(sErrMsg);
				result = false;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		private static string msSEAServer;

		private static string msSEADatabase;

		private static int miSEAAuth;

		private static string msSEAUser;

		/// <summary>
		/// Holds the database password exactly as given on the command line.
		/// </summary>
		private static string msSEAPW;

		private static string msOutputpath;

		/// <summary>
		/// Set by the /lp= switch and passed to the printer as the plan number.
		/// </summary>
		private static string msSP;

		private static int miPreview;

		private static int miDeleteEmptyPages;

		private static int miPrintInformations;

		private static string msPlanType;

		private static int miOutlinePaginationType;

		/// <summary>
		/// Raw /sop= text passed through unparsed. The help shows '$' and '#' separating the
		/// selected outline values.
		/// </summary>
		private static string msSelectecOutlinePagination;

		/// <summary>
		/// Forwarded unchanged as an integer to the filters. It is not converted to a bool like the
		/// other flags.
		/// </summary>
		private static int miRemoveEmptyPaginationBezeichnung;

		/// <summary>
		/// Cast straight to eFormat. The help lists 0 to 4 for DIN A0 to A4.
		/// </summary>
		private static int miFormat;
	}
}
