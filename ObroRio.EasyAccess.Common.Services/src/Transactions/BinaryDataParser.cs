using System;
using GalleTec.Protocols.Utility;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Transactions;
using GalleTec.Utility.Core.Data;

namespace ObroRio.EasyAccess.Common.Services.Transactions
{
    /// <summary>
    /// Provides parsing binary EasyFlex events.
    /// <para>Base on the specification of the EasyFlex system.</para>
    /// </summary>
    public class BinaryDataParser
    {
        /// <summary>
        /// Parses binary data into a <see cref="Transaction"/>.
        /// </summary>
        /// <param name="base64Block">The EasyFlex event block a base 64 string.</param>
        /// <returns>The parsed event.</returns>
        public static Transaction GetDataFromEventBlock(string base64Block)
        {
            // Invalid base 64 throws FormatException from Convert.
            return GetDataFromEventBlock(Convert.FromBase64String(base64Block));
        }

        /// <summary>
        /// Parses binary data into a <see cref="Transaction"/>.
        /// </summary>
        /// <param name="data">The EasyFlex event block.</param>
        /// <returns>The parsed event.</returns>
        public static Transaction GetDataFromEventBlock(byte[] data)
        {
            var reader = new CommandReader(data);
            // The event starts with a transaction block whose checksum is not checked, since the
            // checksum comes after the cylinder code.
            var result = GetDataFromTransactionBlock(reader, false);
            // The 16-bit cylinder code follows the 64-bit transaction part.
            result.CylinderCode = reader.ReadInt(16);

            // A block of 9 bytes or fewer is accepted without checking the checksum.
            if (data.Length > 9 && reader.ValidateCheckSum() == false)
                throw new FormatException();

            return result;
        }

        /// <summary>
        /// Parses binary data into a <see cref="Transaction"/>.
        /// </summary>
        /// <param name="data">The Vision event block.</param>
        /// <returns>The parsed event.</returns>
        public static Transaction GetDataFromVisionEventBlock(byte[] data)
        {
            var reader = new CommandReader(data);
            var result = GetDataFromVisionTransactionBlock(reader, false);

            // When this flag is set the event is forced to type id 2 with result code 1.
            if (reader.ReadBool(1))
            {
                result.TransactionTypeId = 2;
                result.ResultCode = 1;
            }

            // Skips 3 bits so the cylinder code is read from where the writer puts it.
            reader.Position += 3;

            result.CylinderCode = reader.ReadInt(16);

            // Vision events are always checked, whatever their length.
            if (reader.ValidateCheckSum() == false)
                throw new FormatException();

            return result;
        }

        /// <summary>
        /// Parses binary data into a <see cref="Transaction"/>.
        /// </summary>
        /// <param name="base64Block">The EasyFlex transaction block as base 64 string.</param>
        /// <returns>The parsed transaction.</returns>
        public static Transaction GetDataFromTransactionBlock(string base64Block)
        {
            return GetDataFromTransactionBlock(new CommandReader(base64Block), true);
        }

        /// <summary>
        /// Parses binary data into a <see cref="Transaction"/>.
        /// </summary>
        /// <param name="data">The EasyFlex transaction block.</param>
        /// <returns>The parsed transaction.</returns>
        public static Transaction GetDataFromTransactionBlock(byte[] data)
        {
            return GetDataFromTransactionBlock(new CommandReader(data), true);
        }

        private static Transaction GetDataFromTransactionBlock(CommandReader transactionBlock, bool validateCheckSum)
        {
            // A block shorter than 64 bits cannot hold all the fields read below.
            if (transactionBlock.Size < 8 * 8)
                throw new ArgumentException("block");

            var day = transactionBlock.ReadInt(5);
            var month = transactionBlock.ReadInt(4);
            var year = transactionBlock.ReadInt(7);
            var minutes = transactionBlock.ReadInt(6);
            var hours = transactionBlock.ReadInt(5);
            // Fields are read in bit order, so the initializer order must follow the block layout.
            var result = new Transaction
            {
                ResultCode = transactionBlock.ReadInt(5),
                MediumCode = transactionBlock.ReadInt(17),
                MediumTypeId = ConvertMediumTypeToId(transactionBlock.ReadInt(3)),
                TransactionTypeId = ConvertTransactionTypeToId(transactionBlock.ReadInt(4)),
                RawData = transactionBlock.ToString(),
                TransactionDate = DateTimeFactory.Create(year + 2000, month, day, hours, minutes, second: 0)
            };

            // The checksum is read after the last field and must stay the final step.
            if (validateCheckSum && transactionBlock.ValidateCheckSum() == false)
                throw new FormatException();

            return result;
        }

        /// <summary>
        /// Parses binary data into a <see cref="Transaction"/>.
        /// </summary>
        /// <param name="data">The Vision transaction block.</param>
        /// <returns>The parsed transaction.</returns>
        public static Transaction GetDataFromVisionTransactionBlock(byte[] data)
        {
            return GetDataFromVisionTransactionBlock(new CommandReader(data), true);
        }

        private static Transaction GetDataFromVisionTransactionBlock(CommandReader transactionBlock, bool validateCheckSum)
        {
            // Vision blocks must be exactly 8 or 10 bytes, the longer form for events.
            if (transactionBlock.Size != 8 * 8 &&transactionBlock.Size!= 10 * 8)
                throw new ArgumentException("block");

            var day = transactionBlock.ReadInt(5);
            var month = transactionBlock.ReadInt(4);
            var year = transactionBlock.ReadInt(7);
            var minutes = transactionBlock.ReadInt(6);
            var hours = transactionBlock.ReadInt(5);

            // Skips the 1-bit flag that the writer leaves unset.
            transactionBlock.ReadBool(1);
            byte resultCode = (byte)transactionBlock.ReadInt(4);
            int mediumCode = transactionBlock.ReadInt(17);

            // Medium codes below 1000 are stored as 0; the small values 1 to 4 are instead turned
            // into result codes 21 to 24.
            var result = new Transaction
            {
                ResultCode = ConvertVisionResultCode(resultCode, mediumCode),
                MediumCode = mediumCode < 1000 ? 0 : mediumCode,
                MediumTypeId = ConvertMediumTypeToId(transactionBlock.ReadInt(3)),
                TransactionTypeId = 9,
                RawData = transactionBlock.ToString(),
                TransactionDate = DateTimeFactory.Create(year + 2000, month, day, hours, minutes, second: 0)
            };

            if (validateCheckSum && transactionBlock.ValidateCheckSum() == false)
                throw new FormatException();

            return result;
        }

        /// <summary>
        /// Parses the eventMessage response of the SeaNet validation service into a <see cref="Transaction"/>.
        /// </summary>
        /// <param name="eventMessage">The event from the SeaNet validation service.</param>
        /// <returns>The parsed event.</returns>
        public static Transaction GetDataFromSeaNetEvent(IEventMessageResponse eventMessage)
        {
            // A SeaNet event is not read from a block, so RawData is empty and no checksum is
            // involved.
            return new Transaction
            {
                TransactionDate = eventMessage.TimeStamp,
                CylinderCode = eventMessage.Source - 100, // Corresponds to 'old' SeaNet implementation.
                ResultCode = eventMessage.EventType == 2117 ? 1 : ConvertSeaNetResultCode(eventMessage.EventType),
                MediumCode = eventMessage.MediumCode,
                MediumTypeId = 1, // SeaNet only supports uhf tags
                TransactionTypeId = eventMessage.EventType == 2117 ? 2 : 9,
                RawData = string.Empty
            };
        }

        /// <summary>
        /// Known event types map to result codes, with 2115 to 2117 skipped; unknown types give 0.
        /// </summary>
        private static int ConvertSeaNetResultCode(int eventType)
        {
            // see: CE2056_Cylinder_Status_Events_1.12.0_(Eng)
            switch (eventType)
            {
                case 2100: return 0;
                case 2101: return 1;
                case 2102: return 2;
                case 2103: return 3;
                case 2104: return 4;
                case 2105: return 5;
                case 2106: return 6;
                case 2107: return 7;
                case 2108: return 8;
                case 2109: return 9;
                case 2110: return 10;
                case 2111: return 11;
                case 2112: return 12;
                case 2113: return 13;
                case 2114: return 14;
                case 2118: return 21;
                case 2119: return 22;
                case 2120: return 23;
                case 2121: return 24;
                default: return 0;
            }
        }

        /// <summary>
        /// Result code 0 takes its meaning from the medium code; codes over 14 give 0.
        /// </summary>
        private static int ConvertVisionResultCode(int resultCode, int mediumCode)
        {
            //FunctionCode
            //0 Standard
            //1 CollisionDetected
            //MediumCode
            //mc1   = GM Master Key!
            //mc2   = GM Admin Card!
            //mc3   = Mobile Admin Card!
            //mc4   = Set Web Synchronization!
            switch (resultCode)
            {
                case 0:
                    switch (mediumCode)
                    {
                        case 1: return 21;
                        case 2: return 22;
                        case 3: return 23;
                        case 4: return 24;
                        default: return 0;
                    }
                case 1: return 1;
                case 2: return 2;
                case 3: return 3;
                case 4: return 4;
                case 5: return 5;
                case 6: return 6;
                case 7: return 7;
                case 8: return 8;
                case 9: return 9;
                case 10: return 10;
                case 11: return 11;
                case 12: return 12;
                case 13: return 13;
                case 14: return 14;
                default: return 0;
            }
        }

        /// <summary>
        /// Converts transaction type to id.
        /// </summary>
        /// <param name="transactionType">The transaction type as int representation.</param>
        /// <returns>The converted value.</returns>
        private static int ConvertTransactionTypeToId(int transactionType)
        {
            //TransactionType
            //0 - Control
            //1 - Normal
            //2 - Expanded
            //3 - AdminCard
            //4 - Test
            //5 - Locked
            //6 - Unlocked
            //7 - Reset
            //8 - CylinderSync

            switch (transactionType)
            {
                // Stored ids are the wire value plus one; unknown values fall back to id 1.
                case 0: return 1;
                case 1: return 2;
                case 2: return 3;
                case 3: return 4;
                case 4: return 5;
                case 5: return 6;
                case 6: return 7;
                case 7: return 8;
                case 8: return 9;
                default: return 1;
            }
        }

        /// <summary>
        /// Converts medium type to id.
        /// </summary>
        /// <param name="mediumType">The medium type as int representation.</param>
        /// <returns>The converted value.</returns>
        private static int ConvertMediumTypeToId(int mediumType)
        {
            //MediumType
            //0 - CylinderKey
            //1 - CylinderTransponder
            //2 - Mifare
            //3 - TransferMedium
            switch (mediumType)
            {
                // Only medium types 0 to 2 are mapped; type 3 and unknown values fall back to id
                // 1.
                case 2: return 3;
                case 1: return 2;
                case 0: return 1;
                default: return 1;
            }
        }

        //For Testing!
        internal static string CreateVisionEvent(byte tx, byte mx, byte jx, byte minx, byte stdx, byte rsltx, int mcx, byte tc, byte typex, short sc)
        {
            // Wire type 1 maps to id 2, which is forced to type 1 with result 0 here; the reader
            // raises it again from the flag bit.
            if (ConvertTransactionTypeToId(typex) == 2)
            {
                typex = 1;
                rsltx = 0;
            }
            
            // The checksum is left off here so it can be written once after the cylinder code.
            var writer = CreateVisionTransactionBlock(tx, mx, jx, minx, stdx, rsltx, mcx, tc, typex, calculateCheckSum: false);
            
            // Writes the 16-bit cylinder code right after the transaction fields, as
            // GetDataFromEventBlock reads it.
            writer.Write(sc, 16);
            writer.WriteCheckSum();

            return writer.ToString();
        }

        internal static string CreateEvent(byte tx, byte mx, byte jx, byte minx, byte stdx, byte rsltx, int mcx, byte tc, byte typex, short sc)
        {
            var writer = CreateTransactionBlock(tx, mx, jx, minx, stdx, rsltx, mcx, tc, typex, calculateCheckSum: false);
            writer.Write(sc, 16);
            writer.WriteCheckSum();
            return writer.ToString();
        }

        internal static string CreateVisionTransaction(byte tx, byte mx, byte jx, byte minx, byte stdx, byte rsltx, int mcx, byte tc, byte typex)
        {
            return CreateVisionTransactionBlock(tx, mx, jx, minx, stdx, rsltx, mcx, tc, typex, calculateCheckSum: true).ToString();
        }

        /// <summary>
        /// Creates an EasyFlex transaction block for testing.
        /// </summary>
        /// <param name="tx">The EasyFlex transaction day as base 10 byte.</param>
        /// <param name="mx">The EasyFlex transaction month as base 10 byte.</param>
        /// <param name="jx">The EasyFlex transaction year as base 10 byte.</param>
        /// <param name="minx">The EasyFlex transaction minute as base 10 byte.</param>
        /// <param name="stdx">The EasyFlex transaction hour as base 10 byte.</param>
        /// <param name="rsltx">The EasyFlex transaction resultcode as base 10 byte.</param>
        /// <param name="mcx">The EasyFlex transaction short mediumcode as base 10 int.</param>
        /// <param name="tc">The EasyFlex transaction mediumtype as base 10 byte.</param>
        /// <param name="typex">The EasyFlex transaction type as base 10 byte.</param>
        /// <returns>The transaction block as string.</returns>
        public static string CreateTransaction(byte tx, byte mx, byte jx, byte minx, byte stdx, byte rsltx, int mcx, byte tc, byte typex)
        {
            return CreateTransactionBlock(tx, mx, jx, minx, stdx, rsltx, mcx, tc, typex, true).ToString();
        }

        private static CommandWriter CreateVisionTransactionBlock(byte tx, byte mx, byte jx, byte minx, byte stdx, byte rsltx, int mcx, byte tc, byte typex, bool calculateCheckSum)
        {
            var writer = new CommandWriter();

            writer.Write(tx, 5);
            writer.Write(mx, 4);
            writer.Write(jx, 7);
            writer.Write(minx, 6);
            writer.Write(stdx, 5);

            // Leaves the 1-bit flag unset, so the reader does not see the admin event flag.
            writer.Position++;

            writer.Write(rsltx, 4);
            writer.Write(mcx, 17);
            writer.Write(tc, 3);
            writer.Write(typex, 4);

            if (calculateCheckSum)
                writer.WriteCheckSum();

            return writer;
        }

        private static CommandWriter CreateTransactionBlock(byte tx, byte mx, byte jx, byte minx, byte stdx, byte rsltx, int mcx, byte tc, byte typex, bool calculateCheckSum)
        {
            var writer = new CommandWriter();
            writer.Write(tx, 5);
            writer.Write(mx, 4);
            writer.Write(jx, 7);
            writer.Write(minx, 6);
            writer.Write(stdx, 5);
            // The result code takes 5 bits here, against 1 flag bit plus 4 bits in the Vision
            // layout.
            writer.Write(rsltx, 5);
            writer.Write(mcx, 17);
            writer.Write(tc, 3);
            writer.Write(typex, 4);

            if (calculateCheckSum)
                writer.WriteCheckSum();

            return writer;
        }
    }
}
