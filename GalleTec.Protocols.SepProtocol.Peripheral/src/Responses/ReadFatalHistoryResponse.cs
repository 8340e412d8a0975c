/*
 * Parses a fatal error history into five readable strings, one per record, through GetFatal.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    /// <summary>
    /// Five fixed 7-byte records, read in order. Together with the code byte that makes 36 bytes.
    /// </summary>
    public class ReadFatalHistoryResponse : PeripheralResponseBase
    {
        public ReadFatalHistoryResponse() : base(CommandCode.ReadFatalHistory, 36)
        {
        }

        public string Fatal1 { get; set; }
        public string Fatal2 { get; set; }
        public string Fatal3 { get; set; }
        public string Fatal4 { get; set; }
        public string Fatal5 { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            // Fatal1 to Fatal5 follow record order because each GetFatal call moves the shared
            // reader on by 7 bytes.
            this.Fatal1 = this.GetFatal(reader);
            this.Fatal2 = this.GetFatal(reader);
            this.Fatal3 = this.GetFatal(reader);
            this.Fatal4 = this.GetFatal(reader);
            this.Fatal5 = this.GetFatal(reader); 
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(this.Fatal1);
            writer.Write(this.Fatal2);
            writer.Write(this.Fatal3);
            writer.Write(this.Fatal4);
            writer.Write(this.Fatal5);
        }

        /// <summary>
        /// Reads one record: a 16-bit fatal code, a task id byte, a 16-bit pc and 16-bit seconds, 2
        /// + 1 + 2 + 2 = 7 bytes.
        /// </summary>
        private string GetFatal(CommandReader reader)
        {
            int fatalCode = reader.ReadInt(16);
            int taskId = reader.ReadByte();
            int pc = reader.ReadInt(16);
            int seconds = reader.ReadInt(16);

            // For example, code 42, task 3, pc 6699 and 120 seconds give "Fatal 00042 id 03 in
            // 0x1a2b @ 120"; x4 prints lowercase hex at least four digits wide.
            return $"Fatal {fatalCode:00000} id {taskId:00} in 0x{pc:x4} @ {seconds}";
        }
    }
}
