/*
 * Parses text replies of the form NAME followed by parameters that end at ',' or '#'. The static
 * Parse takes the operation name, picks a subclass and calls ParseParameters. That method reads an
 * optional error code and then the subclass's ParseData. All the read helpers share one cursor,
 * position. Each helper skips leading whitespace, consumes its field and usually steps past the
 * following delimiter, so the read calls have to follow the field order of the wire text.
 */
using GalleTec.Utility.Core.Data;
using System;
using System.Net;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Vnt
{
    public abstract class VntCommandResponse
    {
        private readonly bool parseErrorCode;

        protected VntCommandResponse(string operationName, string data, bool parseErrorCode = true)
        {
            DataString = data;
            OperationName = operationName;
            // The cursor starts right after the name. The separator that follows, a space or '#',
            // is either skipped by TrimStart as whitespace or passed over by TrimEnd.
            position = OperationName.Length; //Overread, if command and datastring is seperated by SPACE
            this.parseErrorCode = parseErrorCode;
        }

        public string DataString { get; private set; }

        public string OperationName { get; private set; }

        public VntErrorCode ErrorCode { get; private set; }

        /// <summary>
        /// This counts characters of the whole string, operation name included.
        /// </summary>
        public int BinarySize { get { return DataString.Length; } }

        /// <summary>
        /// The error code has to be read first, because ParseData continues from wherever the
        /// cursor was left.
        /// </summary>
        private void ParseParameters()
        {
            if (parseErrorCode)
                ErrorCode = (VntErrorCode)ReadUInt();

            ParseData();
        }

        protected virtual void ParseData() { }

        /// <summary>
        /// Reads H:M or H:M:S within one comma-separated field. For example, "12:30," gives
        /// 12:30:00 and "12:30:15," gives 12:30:15. The single character between the numbers is
        /// skipped without being checked.
        /// </summary>
        protected TimeSpan ReadTime()
        {
            // This only locates the end of the field without moving the cursor. When the cursor
            // stops there after the minutes, there are no seconds.
            int offset = TrimEnd(true);

            int hour = ReadUInt(true);
            position++;
            int minute = ReadUInt(true);
            int second = 0;
            if (position != offset)
            {
                position++;
                second = ReadUInt();
            }
            else
                TrimEnd();

            return new TimeSpan(hour, minute, second);
        }

        /// <summary>
        /// Reads three numbers with any one-character separators, in the order day, month, year.
        /// The year is taken as written, with no offset added.
        /// </summary>
        protected DateTime ReadDate()
        {
            int day = ReadUInt(true);
            position++;
            int month = ReadUInt(true);
            position++;
            int year = ReadUInt();

            return DateTimeFactory.Create(year, month, day);
        }

        /// <summary>
        /// Reads four numbers separated by single characters and packs the first into the lowest
        /// byte. For example, 1 then 2 gives 1 | 2&lt;&lt;8 = 513. IPAddress(long) reads the lowest
        /// byte as the first octet, so the text order is kept. Values above 255 spill into the next
        /// octet.
        /// </summary>
        protected IPAddress ReadAddress()
        {
            ulong ip = 0;

            ip |= (uint)ReadUInt(true);
            position++;

            ip |= (ulong)ReadUInt(true) << 8;
            position++;
            ip |= (ulong)ReadUInt(true) << 16;
            position++;
            ip |= (ulong)ReadUInt() << 24;

            return new IPAddress((long)ip);
        }

        protected string ReadString()
        {
            return ReadChars().Replace("\"", String.Empty);
        }

        /// <summary>
        /// Returns the text from the first non-whitespace character up to the next ',' or '#' or
        /// the end of the string, then steps past the delimiter. Trailing whitespace inside the
        /// field is kept.
        /// </summary>
        protected string ReadChars()
        {
            TrimStart();
            int end = TrimEnd(true);
            string value = DataString.Substring(position, end - position);
            position = end;
            TrimEnd();

            return value;
        }

        /// <summary>
        /// Parses a run of decimal digits with no sign. For example, "305" is summed from the right
        /// as 5 + 0*10 + 3*100. With supressTrim the cursor stays right after the digits, so the
        /// caller can skip a separator such as ':' or '.'; otherwise it moves past the next ',' or
        /// '#'.
        /// </summary>
        protected int ReadUInt(bool supressTrim = false)
        {
            TrimStart();

            int length = 0;
            // Char.IsDigit also accepts non-ASCII decimal digits, and GetNumericValue gives their
            // values.
            while (position + length < DataString.Length && Char.IsDigit(DataString, position + length))
                length++;

            // Throws InvalidCastException when the field does not start with a digit.
            if (length == 0)
                throw new InvalidCastException();

            int currentPosition = 1;
            int value = 0;
            for (int i = length - 1; i >= 0; i--)
            {
                int digit = (int)Char.GetNumericValue(DataString, position + i);
                digit *= currentPosition;
                currentPosition *= 10;
                value += digit;
            }

            position += length;

            if (!supressTrim)
                TrimEnd();

            return value;
        }

        private int position;

        /// <summary>
        /// Throws IndexOutOfRangeException when the cursor is already at or past the end, which is
        /// how reads past the last field fail.
        /// </summary>
        private void TrimStart()
        {
            if(position >= DataString.Length)
            {
                throw new IndexOutOfRangeException();
            }

            while (position < DataString.Length && Char.IsWhiteSpace(DataString[position]))
                position++;
        }

        /// <summary>
        /// Finds the next ',' or '#' from the cursor, or the string length if there is none. Unless
        /// searchOnly is set, it moves the cursor one past that point, so at the end of the string
        /// the cursor becomes Length + 1.
        /// </summary>
        private int TrimEnd(bool searchOnly = false)
        {
            int end = position;
            while (end < DataString.Length && DataString[end] != ',' && DataString[end] != '#')
                end++;

            if (!searchOnly)
                position = end + 1;

            return end;
        }

        /// <summary>
        /// The name runs up to the first space anywhere in the string. If there is no space it runs
        /// up to the first '#', and if there is neither it is the whole string. For example, "CLC#"
        /// gives "CLC".
        /// </summary>
        public static VntCommandResponse Parse(string dataString)
        {
            int index = dataString.IndexOf(' ');
            if (index < 0)
                index = dataString.IndexOf('#');
            if (index < 0)
                index = dataString.Length;

            string operationName = dataString.Substring(0, index);

            VntCommandResponse response;

            switch (operationName)
            {
                case "ESI":
                    response = new EventMessageResponse(operationName, dataString);
                    break;
                case "ARN":
                    response = new NetworkParametersResponse(operationName, dataString);
                    break;
                case "CLC":
                    response = new KeepAliveResponse(operationName, dataString);
                    break;
                case "UIC":
                    response = new UiuContainerCommandResponse(operationName, dataString);
                    break;
                case "ENK":
                    response = new EncryptionKeyVntResponse(operationName, dataString);
                    break;
                case "ARV":
                    response = new SoftwareVersionResponse(operationName, dataString);
                    break;
                case "MRM?":
                    response = new GetMediaWithPendingMutationsResponse(operationName, dataString);
                    break;
                case "MRP?":
                    response = new GetPendingMutationsResponse(operationName, dataString);
                    break;
                case "ATD?":
                    response = new GetVntTimeResponse(operationName, dataString);
                    break;
                // Unknown names still parse an error code through DefaultResponse, so a name
                // without a numeric parameter throws during parsing.
                default:
                    response = new DefaultResponse(operationName, dataString);
                    break;
            }

            // Parsing runs here, not in the constructors, so every response returned by this
            // method has already read its error code and data.
            response.ParseParameters();

            return response;
        }
    }
}
