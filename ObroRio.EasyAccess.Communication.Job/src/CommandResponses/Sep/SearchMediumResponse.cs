namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Sep
{
    /// <summary>
    /// Search Medium Response (B2)
    /// </summary>
    public class SearchMediumResponse : CommandResult
    {
       
        /// <summary>
        /// Medium Type
        /// </summary>
        public int MediumType { get; private set; }

        /// <summary>
        /// Company Code
        /// </summary>
        public int CompanyCode { get; private set; }

        /// <summary>
        /// System Code
        /// </summary>
        public int SystemCode { get; private set; }


        /// <summary>
        /// Medium Code
        /// </summary>
        public int MediumCode { get; private set; }

        /// <summary>
        /// Type Code
        /// </summary>
        public int TypeCode { get; private set; }


        /// <summary>
        /// Constructor
        /// </summary>
        public SearchMediumResponse(byte commandCode, string data64) : base(commandCode, data64)
        {
        }


        /// <summary>
        /// Parses command result
        /// </summary>
        protected override void ParseData()
        {
            // The leading byte is read only to advance the reader to the medium type.
            Data.ReadInt(8); //skip Response Code first..
            MediumType = Data.ReadInt(8);
            CompanyCode = Data.ReadInt(16);
            SystemCode = Data.ReadInt(8);
            // The medium code takes 24 bits and precedes the 8-bit type code.
            MediumCode = Data.ReadInt(24);
            TypeCode = Data.ReadInt(8);
        }
    }
}
