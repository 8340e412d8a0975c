/*
 * Entity for one recorded transaction within a locking plan. Its Serializer attributes give nine
 * fields a name and a position from 0 to 8, and mark the transaction and medium type ids as enum
 * values. The type ids also act as foreign keys to the TransactionType and KeyType lookup rows.
 * The person name, room name and raw data strings are capped at 200, 64 and 16 characters.
 */
using ObroRio.EasyAccess.Data.Model.Extensions;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Media;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ObroRio.EasyAccess.Data.Model.Transactions
{
    public class Transaction : IEntityWithLockingPlan<int>
    {
        public int Id { get; set; }

        public int LockingplanId { get; set; }

        [ForeignKey("LockingplanId")]
        public Lockingplan Lockingplan { get; set; }

        [Serializer("DateTime", 0)]
        public DateTime TransactionDate { get; set; }

        [Serializer("ResultCode", 1)]
        public int ResultCode { get; set; }

        [ForeignKey("TransactionTypeId")]
        public TransactionType TransactionType { get; set; }

        [Serializer("TransactionType", 2, SerializerType.AsEnum)]
        public int TransactionTypeId { get; set; }

        /// <summary>
        /// The medium type is stored as a KeyType row through MediumTypeId, even though the
        /// property is named MediumType.
        /// </summary>
        [ForeignKey("MediumTypeId")]
        public KeyType MediumType { get; set; }

        [Serializer("MediumType", 3, SerializerType.AsEnum)]
        public int MediumTypeId { get; set; }

        [Serializer("MediumCode", 4)]
        public int MediumCode { get; set; }

        [Serializer("CylinderCode", 5)]
        public int CylinderCode { get; set; }

        [MaxLength(200)]
        [Serializer("PersonName", 6)]
        public string PersonName { get; set; }

        [MaxLength(64)]
        [Serializer("RoomName", 7)]
        public string RoomName { get; set; }

        [MaxLength(16)]
        [Serializer("RawData", 8)]
        public string RawData { get; set; }
    }
}
