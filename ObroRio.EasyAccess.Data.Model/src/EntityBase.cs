/*
 * Abstract base that gives an entity an int Id and a [Timestamp] byte array, which Entity
 * Framework treats as a row-version concurrency token.
 */
using System.ComponentModel.DataAnnotations;

namespace ObroRio.EasyAccess.Data.Model
{
    public abstract class EntityBase : IEntity<int>, ITimestampEntity
    {
        public int Id { get; set; }

        [Timestamp]
        public byte[] Timestamp { get; set; }
    }
}
