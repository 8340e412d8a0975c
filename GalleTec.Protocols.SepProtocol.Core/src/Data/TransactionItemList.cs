using System;
using System.Collections.Generic;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	/// <summary>
	/// A list of transactions
	/// </summary>
	public sealed class TransactionItemList : List<TransactionItem>
	{
		#region Constructors

		/// <summary>
		/// Default constructor
		/// </summary>
		public TransactionItemList()
		{

		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="transList"></param>
		public TransactionItemList(TransactionItemList transList)
		{
			if (transList != null)
			{
				foreach (var transItem in transList)
				{
					Add(new TransactionItem(transItem));
				}
			}
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="transList"></param>
		public TransactionItemList(List<TransactionItem> transList)
		{
			if (transList != null)
			{
				foreach (var transItem in transList)
				{
					Add(new TransactionItem(transItem));
				}
			}
		}

		#endregion

		#region Methods Static Public

		/// <summary>
		/// Indicates whether the specified collection is null or an System.Collections.Generic.ICollection`1 with no elements.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static bool IsNullOrEmpty(TransactionItemList value)
		{
			if (value == null)
			{
				return true;
			}

			return value.Count <= 0;
		}

		#endregion
	}
}
