/*
 * Builds bit-packed blocks with CommandWriter and checks that BinaryDataParser reads each field
 * back and enforces the trailing checksum.
 */
using System;
using GalleTec.Protocols.Utility;
using ObroRio.EasyAccess.Common.Services.Transactions;
using Xunit;

namespace EasyAccess.Tests.Services
{
    public class BinaryDataParserTests
    {
        /// <summary>
        /// 15.06.2024 08:30, result 3, medium 70000 of medium type 1 (transponder), transaction type 1 (normal).
        /// </summary>
        private static CommandWriter TransactionFields()
        {
            // Widths in bits, in order: day 5, month 4, two-digit year 7, minute 6, hour 5, result
            // 5, medium code 17, medium type 3, transaction type 4; 56 bits, seven bytes before
            // the checksum.
            var writer = new CommandWriter();
            writer.Write(15, 5);
            writer.Write(6, 4);
            writer.Write(24, 7);
            writer.Write(30, 6);
            writer.Write(8, 5);
            writer.Write(3, 5);
            writer.Write(70000, 17);
            writer.Write(1, 3);
            writer.Write(1, 4);
            return writer;
        }

        [Fact]
        public void TransactionBlock_IsReadFieldByFieldAndRefusedWhenItsChecksumIsWrong()
        {
            var writer = TransactionFields();
            writer.WriteCheckSum();
            var block = writer.GetBinaryData();

            var transaction = BinaryDataParser.GetDataFromTransactionBlock(Convert.ToBase64String(block));

            Assert.Equal(new DateTime(2024, 6, 15, 8, 30, 0), transaction.TransactionDate);
            Assert.Equal(3, transaction.ResultCode);
            Assert.Equal(70000, transaction.MediumCode);
            // The raw 1 written for both type fields is expected to come back as 2.
            Assert.Equal(2, transaction.MediumTypeId);
            Assert.Equal(2, transaction.TransactionTypeId);
            Assert.Equal(Convert.ToBase64String(block), transaction.RawData);

            // Flipping one bit of the third byte changes a data field, so the stored checksum no
            // longer matches and the byte-array overload throws FormatException.
            block[2] ^= 0x10;
            Assert.Throws<FormatException>(() => BinaryDataParser.GetDataFromTransactionBlock(block));
        }

        [Fact]
        public void EventBlock_CarriesTheCylinderCodeBeforeItsChecksum()
        {
            var writer = TransactionFields();
            // The extra 16-bit field makes the event block 72 bits, nine bytes, before its
            // checksum.
            writer.Write(1234, 16);
            writer.WriteCheckSum();

            var transaction = BinaryDataParser.GetDataFromEventBlock(writer.GetBinaryData());

            Assert.Equal(1234, transaction.CylinderCode);
            Assert.Equal(70000, transaction.MediumCode);
        }
    }
}
