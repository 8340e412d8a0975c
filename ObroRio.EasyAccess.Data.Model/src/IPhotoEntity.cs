/*
 * Contract for entities that keep an image as full-size and thumbnail byte arrays.
 */
namespace ObroRio.EasyAccess.Data.Model
{
    public interface IPhotoEntity
    {
        byte[] Full { get; set; }
        byte[] Thumbnail { get; set; }
    }
}
