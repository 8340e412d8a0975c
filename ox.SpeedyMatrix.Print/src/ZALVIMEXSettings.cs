namespace ox.SpeedyMatrix.Print
{
    /// <summary>
    /// What a print run reads: the EasyAccess database that holds the plan, which plan and plan type, the paper
    /// format and where the document goes. FileName is written back by the print when it names the file itself.
    /// </summary>
    public class ZALVIMEXSettings
    {
        /// <summary>
        /// How the database connection logs on: Windows sends no credentials, SqlServer sends EAUser and
        /// EAPassword (the /am values 0 and 1 that EasyAccess passes).
        /// </summary>
        public enum eAuthentication
        {
            Windows,
            SqlServer
        }

        /// <summary>
        /// FileExport writes the document to OutPutPath.
        /// </summary>
        public enum eOutPutType
        {
            FileExport
        }

        /// <summary>
        /// Where the plan comes from. XML (2) is the EasyAccess database: the print then skips the VPE preview
        /// and names "GarveDex Access" as the source; any other origin is shown as Navision.
        /// </summary>
        public enum DocOrigin
        {
            Navision,
            XML = 2
        }

        /// <summary>
        /// Paper format; the value indexes the per-format cell counts and page sizes of the print.
        /// </summary>
        public enum eFormat
        {
            A0,
            A1,
            A2,
            A3,
            A4
        }

        public enum ePlanType
        {
            Concept,
            Room
        }

        public string EAServer { get; set; }
        public string EADatabase { get; set; }
        public eAuthentication EAAuth { get; set; }
        public string EAUser { get; set; }
        public string EAPassword { get; set; }
        public eOutPutType OutPutType { get; set; }
        public string OutPutPath { get; set; } = "";
        public string FileName { get; set; } = "";
        public string PlanNumber { get; set; } = "";
        public bool ShowPreview { get; set; }
        public bool DeleteEmptyPages { get; set; }
        public bool PrintDebitorInformation { get; set; }
        public bool PrintObjectInformation { get; set; }
        public bool PrintDirectToPrinter { get; set; }
        public DocOrigin Origin { get; set; }
        public eFormat Format { get; set; } = eFormat.A4;
        public ePlanType PlanType { get; set; }
    }
}
