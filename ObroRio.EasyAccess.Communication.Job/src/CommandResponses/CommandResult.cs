using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses
{
    /// <summary>
    /// Command Result
    /// </summary>
    public abstract class CommandResult
    {
        /// <summary>
        /// Is command parsed?
        /// </summary>
        private bool parsed;

        /// <summary>
        /// Response Code
        /// </summary>
        public byte ResponseCode { get; private set; }
        
        
        /// <summary>
        /// Data Payload
        /// </summary>
        protected CommandReader Data { get; private set; }
      
        
        /// <summary>
        /// Constructor
        /// </summary>
        protected CommandResult(byte commandCode, string data64)
        {
            // The reader is built from the base64 payload here, but nothing is decoded until Parse
            // runs.
            ResponseCode = commandCode;
            Data = new CommandReader(data64);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        protected CommandResult(byte commandCode, CommandReader reader)
        {
            ResponseCode = commandCode;
            // The given reader is used as is, so its current read position decides where ParseData
            // starts.
            Data = reader;
        }


        /// <summary>
        /// Parses command result
        /// </summary>
        public void Parse()
        {
            // The flag guards against a second read, which would continue from the reader's
            // advanced position and produce wrong values.
            if (!parsed)
            {
                // The flag is set before ParseData, so a parse that throws is not retried on a
                // later call.
                parsed = true;
                ParseData();
            }
        }

        /// <summary>
        /// Parses command result
        /// </summary>
        protected abstract void ParseData();
    }
}
