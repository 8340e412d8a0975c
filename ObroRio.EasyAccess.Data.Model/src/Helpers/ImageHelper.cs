/*
 * Stores a photo as two JPEG byte arrays on an IPhotoEntity. Full is scaled toward MaxImageSizeKb
 * and Thumbnail toward MaxThumbnailSizeKb, both from one decoded image at quality 80. The
 * byte-array overload wraps the bytes in a MemoryStream and calls the stream overload. Null or
 * empty input in either overload clears both fields.
 */
using System.Drawing.Imaging;
using System.IO;

namespace ObroRio.EasyAccess.Data.Model.Helpers
{
    public static class ImageHelper
    {
        public const int MaxImageSizeKb = 150;
        public const int MaxThumbnailSizeKb = 50;

        public static void SetFullImage(byte[] imageBytes, IPhotoEntity photo)
        {
            // if image is null, then set thumbnail to null
            if (imageBytes == null || imageBytes.Length == 0)
            {
                photo.Full = null;
                photo.Thumbnail = null;
                return;
            }

            using (var stream = new MemoryStream(imageBytes))
            {
                SetFullImage(stream, photo);
            }
        }

        /// <summary>
        /// The stream must support Length, which is read both for the empty check and by
        /// ScaleDownToKb. The caller keeps ownership, and the stream is not disposed here.
        /// </summary>
        public static void SetFullImage(Stream imageStream, IPhotoEntity photo)
        {
            if (imageStream == null || imageStream.Length == 0)
            {
                photo.Full = null;
                photo.Thumbnail = null;
                return;
            }
            var format = ImageFormat.Jpeg;
            using (var img = ImageProcess.GetImageFromStream(imageStream))
            {
                using (var fullImage = ImageProcess.ScaleDownToKb(imageStream.Length, img, format, MaxImageSizeKb, 80))
                {
                    photo.Full = ImageProcess.GetImageByteArray(fullImage, format);
                }

                using (var thumbnail = ImageProcess.ScaleDownToKb(imageStream.Length, img, format, MaxThumbnailSizeKb, 80))
                {
                    photo.Thumbnail = ImageProcess.GetImageByteArray(thumbnail, format);
                }
            }
        }
    }
}
