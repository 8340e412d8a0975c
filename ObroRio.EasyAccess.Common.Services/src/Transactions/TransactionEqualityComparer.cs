/*
 * Two transactions count as equal when their cylinder code, medium code, medium type, result code,
 * transaction type and timestamp match down to the minute. Raw data and seconds are ignored, so
 * hash-based collections keep such transactions as one entry.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.Model.Transactions;

namespace ObroRio.EasyAccess.Common.Services.Transactions
{
    /// <summary>
    /// An equality comparer specialized in the equality testing of transactions.
    /// </summary>
    public class TransactionEqualityComparer : IEqualityComparer<Transaction>
    {
        public bool Equals(Transaction x, Transaction y)
        {
            // The date is compared field by field, so 10:15:00 and 10:15:42 on the same day are
            // equal, and DateTime.Kind is not compared.
            return x.CylinderCode == y.CylinderCode &&
                   x.MediumCode == y.MediumCode &&
                   x.MediumTypeId == y.MediumTypeId &&
                   x.ResultCode == y.ResultCode &&
                   x.TransactionTypeId == y.TransactionTypeId &&
                   x.TransactionDate.Day == y.TransactionDate.Day &&
                   x.TransactionDate.Month == y.TransactionDate.Month &&
                   x.TransactionDate.Year == y.TransactionDate.Year &&
                   x.TransactionDate.Hour == y.TransactionDate.Hour &&
                   x.TransactionDate.Minute == y.TransactionDate.Minute;
        }

        public int GetHashCode(Transaction obj)
        {
            // The hash joins exactly the fields that Equals compares, at the same minute
            // resolution, so equal transactions get equal hashes. Any change to one method must be
            // matched in the other.
            return
                $"{obj.CylinderCode}-{obj.MediumCode}-{obj.MediumTypeId}-{obj.ResultCode}-{obj.TransactionTypeId}-{obj.TransactionDate.Day}-{obj.TransactionDate.Month}-{obj.TransactionDate.Year}-{obj.TransactionDate.Hour}-{obj.TransactionDate.Minute}".GetHashCode();
        }
    }
}
