/*
 * Contract for entities that carry a Timestamp stored as a byte array.
 */
namespace ObroRio.EasyAccess.Data.Model
{
    public interface ITimestampEntity
    {
        byte[] Timestamp { get; set; }
    }
}
