using System.Text;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Sep
{
    /// <summary>
    /// Search Component Response (B6)
    /// </summary>
    public class SearchComponentResponse : CommandResult
    {
        /// <summary>
        /// Model
        /// </summary>
        public int Model { get; private set; }

        /// <summary>
        /// Company Code
        /// </summary>
        public int CompanyCode { get; private set; }

        /// <summary>
        /// System Code
        /// </summary>
        public int SystemCode { get; private set; }

        /// <summary>
        /// Cylinder Code
        /// </summary>
        public int CylinderCode { get; private set; }

        /// <summary>
        /// KC size
        /// </summary>
        public int KcSize { get; private set; }

        /// <summary>
        /// Firmware version
        /// </summary>
        public string Firmware { get; private set; }


        /// <summary>
        /// Constructor
        /// </summary>
        public SearchComponentResponse(byte commandCode, string data64) : base(commandCode, data64)
        {
        }


        /// <summary>
        /// Parses command result
        /// </summary>
        protected override void ParseData()
        {
            // The first byte is read only to move past it; Model is taken later in the sequence.
            Data.ReadInt(8); //skip Model Type from here...
            CompanyCode = Data.ReadInt(16);
            SystemCode = Data.ReadInt(8);
            CylinderCode = Data.ReadInt(16);
            // The 24-bit value sits between the cylinder code and the model, so the read order
            // must match the reply layout.
            KcSize = Data.ReadInt(24);
            Model = Data.ReadInt(8);
            var ver = Data.ReadBytes(6);
            // The six firmware bytes are decoded as ASCII, so a non-ASCII byte becomes a
            // replacement character.
            Firmware = Encoding.ASCII.GetString(ver);
        }
    }
}
