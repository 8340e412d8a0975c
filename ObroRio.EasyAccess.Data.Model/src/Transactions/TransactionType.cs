/*
 * Lookup rows for transaction kinds. The constants 1 to 9 are their fixed Ids, used as
 * Transaction.TransactionTypeId values, with three Reserved entries at 6 to 8.
 */
namespace ObroRio.EasyAccess.Data.Model.Transactions
{
    public class TransactionType : LocalizationKeyCodeTable
    {
        public const int TransactionFromMedium = 1;
        public const int BatteryWarning = 2;
        public const int AlarmMessage = 3;
        public const int SpecialMedium = 4;
        public const int StatusOfComponent = 5;
        public const int Reserved1 = 6;
        public const int Reserved2 = 7;
        public const int Reserved3 = 8;
        public const int Vision = 9;
    }
}
