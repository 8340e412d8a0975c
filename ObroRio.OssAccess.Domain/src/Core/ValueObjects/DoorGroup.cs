/*
 * Plain mutable door group record with Id, Name and Description.
 */
namespace ObroRio.OssAccess.Domain.Core.ValueObjects
{
    public class DoorGroup
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
