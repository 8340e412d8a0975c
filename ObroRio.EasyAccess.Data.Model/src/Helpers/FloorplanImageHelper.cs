/*
 * Turns image bytes into JPEG copies stored on floor plan entities. The full image is limited by
 * MaxImageSizeKb and the thumbnail by MaxThumbnailSizeKb. Each copy is decoded, reduced with
 * ImageProcess.ScaleDownToKb at quality 80, and encoded with GetImageByteArray. Null or empty
 * input clears the target fields instead. SetFloorPlanImage builds both copies from one decoded
 * image, after checking that the floor plan and its FloorPlanImage are present.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ObroRio.EasyAccess.Data.Model.Visualization;

namespace ObroRio.EasyAccess.Data.Model.Helpers
{
    public static class FloorplanImageHelper
    {
        /// <summary>
        /// Sizes are in kilobytes of 1024 bytes, since ScaleDownToKb multiplies by 1024: 150 means
        /// 153600 bytes and 50 means 51200.
        /// </summary>
        public const int MaxImageSizeKb = 150;
        public const int MaxThumbnailSizeKb = 50;

        /// <summary>
        /// Replaces only the floor plan's Thumbnail; null or empty bytes clear it.
        /// </summary>
        public static void SetFloorPlanThumbnail(byte[] imageBytes, FloorPlan floorplan)
        {
            // if image is null, then set thumbnail to null
            if (imageBytes == null || imageBytes.Length == 0)
            {
                floorplan.Thumbnail = null;
                return;
            }

            var format = ImageFormat.Jpeg;
            // The nested usings dispose the image before the MemoryStream, because the decoded
            // image keeps depending on its stream until it is disposed.
            using (var stream = new MemoryStream(imageBytes))
            {
                using (var img = ImageProcess.GetImageFromStream(stream))
                using (var thumbnail = ImageProcess.ScaleDownToKb(stream.Length, img, format, MaxThumbnailSizeKb, 80))
                {
                    // The stored bytes come from a plain JPEG save with default encoder settings,
                    // so their length can differ from the size measured during scaling.
                    floorplan.Thumbnail = ImageProcess.GetImageByteArray(thumbnail, format);
                }
            }
        }      
        
        /// <summary>
        /// Same steps as SetFloorPlanThumbnail, but writes FloorPlanImage.Bitmap under the 150 KB
        /// limit.
        /// </summary>
        public static void SetFloorplanFullImage(byte[] imageBytes, FloorPlanImage floorPlanImage)
        {
            // if image is null, then set bitmap to null
            if (imageBytes == null || imageBytes.Length == 0)
            {
                floorPlanImage.Bitmap = null;
                return;
            }

            var format = ImageFormat.Jpeg;
            using (var stream = new MemoryStream(imageBytes))
            {
                using (var img = ImageProcess.GetImageFromStream(stream))
                using (var fullImage = ImageProcess.ScaleDownToKb(stream.Length, img, format, MaxImageSizeKb, 80))
                {
                    floorPlanImage.Bitmap = ImageProcess.GetImageByteArray(fullImage, format);
                }
            }
        }

        public static void SetFloorPlanImage(byte[] imageBytes, FloorPlan floorPlan)
        {
            // Both checks come before the empty-input branch, so even clearing requires a floor
            // plan whose FloorPlanImage is loaded.
            if (floorPlan == null)
            {
                throw new ArgumentNullException("floorPlan");
            }

            if(floorPlan.FloorPlanImage == null)
            {
                throw new InvalidDataException("FloorPlanImage is not loaded.");
            }

            // if image is null, then set bitmap and thumbnail to null
            if (imageBytes == null || imageBytes.Length == 0)
            {
                floorPlan.FloorPlanImage.Bitmap = null;
                floorPlan.Thumbnail = null;
                return;
            }

            var format = ImageFormat.Jpeg;
            using (var stream = new MemoryStream(imageBytes))
            {
                using (var img = ImageProcess.GetImageFromStream(stream))
                {
                    using (var fullImage = ImageProcess.ScaleDownToKb(stream.Length, img, format, MaxImageSizeKb, 80))
                    {
                        floorPlan.FloorPlanImage.Bitmap = ImageProcess.GetImageByteArray(fullImage, format);
                    }

                    // The thumbnail is scaled from the same decoded original, not from the reduced
                    // full image, and its path is again chosen by the original stream length.
                    using (var thumbnail = ImageProcess.ScaleDownToKb(stream.Length, img, format, MaxThumbnailSizeKb, 80))
                    {
                        floorPlan.Thumbnail = ImageProcess.GetImageByteArray(thumbnail, format);
                    }
                }
            }
        }
    }
}
