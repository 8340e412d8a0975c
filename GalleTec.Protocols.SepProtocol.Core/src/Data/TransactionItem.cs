using System;
using System.Collections.Generic;
using System.Linq;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Utility.Core.Converter;
using GalleTec.Utility.Core.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	/// <summary>
	/// Transaction item data
	/// </summary>
	public class TransactionItem
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public TransactionItem()
		{
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="transItem"></param>
		public TransactionItem(TransactionItem transItem)
		{
			TransactionDate = transItem.TransactionDate;
			TransactionResult = transItem.TransactionResult;
			MediumCode = transItem.MediumCode;
			TypeCode = transItem.TypeCode;
			Lockcode = transItem.Lockcode;
			TransactionType = transItem.TransactionType;
			SourceData = transItem.SourceData;
			CylinderSide = transItem.CylinderSide;
		}

		/// <summary>
		/// Transaction date and time
		/// </summary>
		public DateTime TransactionDate { get; set; }

		/// <summary>
		/// Transaction result
		/// </summary>
		public int TransactionResult { get; set; }

		/// <summary>
		/// Medium id, use for release or launch
		/// </summary>
		public uint MediumCode { get; set; }

		/// <summary>
		/// Type of the medium
		/// </summary>
		public MediumTypeCode TypeCode { get; set; }

		/// <summary>
		/// Lockcode
		/// </summary>
		public uint Lockcode { get; set; }

		#region VISION

		/// <summary>
		/// Type of the transaction
		/// </summary>
		public EventTransactionType TransactionType { get; set; }

		/// <summary>
		/// Data source.
		/// </summary>
		public byte[] SourceData { get; set; }

		/// <summary>
		/// Cylinder side
		/// </summary>
		public CylinderSide CylinderSide { get; set; }

		#endregion

		/// <summary>
		/// Return a list of transactions for the lock.
		/// </summary>
		/// <param name="lockCode">Lock identifier</param>
		/// <param name="data">Data receive</param>
		/// <param name="isDataValid">True if they are valid</param>
		/// <param name="transactionDataType">Data type</param>
		/// <returns>List of transaction, empty if input is null</returns>
		public static TransactionItemList GetListOfTransaction(uint lockCode, byte[] data, ref bool isDataValid, TransactionDataType transactionDataType)
		{
			var items = new TransactionItemList();

			if (data == null)
			{
				return items;
			}

			isDataValid = true;

			for (var i = 0; i < data.Length; i += 8)
			{
				var item = new byte[8];
				Array.Copy(data, i, item, 0, 8);

				TransactionItem transaction;
				switch (transactionDataType)
				{
					case TransactionDataType.FocusPro:
						transaction = GetTransactionForFocusPro(lockCode, item);
						break;
					case TransactionDataType.Vision:
						transaction = GetTransactionForVision(lockCode, item);
						break;
					default:
						return null;
				}

				if (transaction != null)
				{
					items.Add(transaction);
				}
			}

			isDataValid = items.Count > 0;

			return items;
		}

		/// <summary>
		/// Retrieve a date and time of an item
		/// </summary>
		/// <param name="data">Data</param>
		/// <param name="offset">Begin offset</param>
		/// <returns></returns>
		public static DateTime GetDateTime(IList<byte> data, int offset)
		{
			var day = data[offset].GetBits(0, 5);
			var month = data[offset + 1].AppendBits(0, 1, data[offset], 5, 3);
			var year = ((int)data[offset + 1].GetBits(1, 7)).Get4LetterYear();
			var min = data[offset + 2].GetBits(0, 6);
			var hour = data[offset + 3].AppendBits(0, 3, data[offset + 2], 6, 2);

			return DateTimeFactory.Create(year, month, day, hour, min);
		}

		#region Tools Methods

		private static TransactionItem GetTransactionForFocusPro(uint lockcode, byte[] data)
		{
			// The medium code has 17 bits: bytes 4 and 5 plus bit 0 of byte 6, read little-endian.
			var code = new byte[3];
			code[0] = data[4];
			code[1] = data[5];
			code[2] = data[6].GetBits(0, 1);

			// Check Checksum
			if (Checksum.CalculateChecksum(data.Take(7)) != data[7])
			{
				return null;
			}
			return new TransactionItem
				{
					TransactionDate = GetDateTime(data, 0),
					TransactionResult = data[3].GetBits(3, 5),
					MediumCode = EndianBitConverter.Little.ToUInt32(code, 0, 3),
					TypeCode = (MediumTypeCode)data[6].GetBits(1, 3),
					TransactionType = (EventTransactionType)data[6].GetBits(4, 4),
					SourceData = data,
					Lockcode = lockcode,
					CylinderSide = CylinderSide.Undefined
				};
		}

		/// <summary>
		/// Vision records use the same date and medium code layout as FocusPro. The result is bits
		/// 4 to 7 of byte 3, with bit 3 giving the cylinder side instead. No transaction type is
		/// set.
		/// </summary>
		private static TransactionItem GetTransactionForVision(uint lockCode, byte[] data)
		{
			var strMediumId = new byte[3];
			strMediumId[0] = data[4];
			strMediumId[1] = data[5];
			strMediumId[2] = data[6].GetBits(0, 1);

			// Check Checksum
			if (Checksum.CalculateChecksum(data.Take(7)) != data[7])
			{
				return null;
			}

			return new TransactionItem
			{
				TransactionDate = GetDateTime(data, 0),
				TransactionResult = data[3].GetBits(4, 4),
				MediumCode = EndianBitConverter.Little.ToUInt32(strMediumId, 0, 3),
				TypeCode = (MediumTypeCode)data[6].GetBits(1, 3),
				SourceData = data,
				Lockcode = lockCode,
				CylinderSide = (CylinderSide)data[3].GetBits(3, 1)
			};
		}

		#endregion
	}
}
