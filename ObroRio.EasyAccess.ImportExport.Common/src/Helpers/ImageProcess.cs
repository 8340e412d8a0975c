using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace ObroRio.EasyAccess.ImportExport.Common.Helpers
{
    /// <summary>
    /// Operations on the image.
    /// </summary>
    public static class ImageProcess
    {
        /// <summary>
        /// Returns .net image object from array of bytes.
        /// </summary>
        /// <param name="imageBytes">Image array of bytes.</param>
        /// <param name="suppressException">If true return null in case of exception.</param>
        /// <returns>Image.</returns>
        public static Image GetImageFromByteArray(byte[] imageBytes, bool suppressException = true)
        {
            if (imageBytes == null)
            {
                return null;
            }

            // The stream must stay open for the lifetime of the image, so it is not disposed here.
            var ms = new MemoryStream(imageBytes);
            return GetImageFromStream(ms, suppressException);
        }

        /// <summary>
        /// Returns .net image object from stream.
        /// </summary>
        /// <param name="stream">Prepared stream.</param>
        /// <param name="suppressException">If true return null in case of exception.</param>
        /// <returns>Image.</returns>
        public static Image GetImageFromStream(Stream stream, bool suppressException = true)
        {
            try
            {
                return Image.FromStream(stream);
            }
            catch
            {
                if (!suppressException)
                {
                    throw;
                }
            }

            return null;
        }

        /// <summary>
        /// Scale the image to target size.
        /// </summary>
        /// <param name="size">Size of the image.</param>
        /// <param name="img">Image to process.</param>
        /// <param name="format">Image format send to the result.</param>
        /// <param name="targetKilobytes">Expected size image.</param>
        /// <param name="quality">Image compression level.</param>
        /// <returns>Modified image or input image if resizing doesn't overcome value of <paramref name="targetKilobytes"/></returns>
        public static Image ScaleDownToKb(long size, Image img, ImageFormat format, long targetKilobytes, long quality)
        {
            // sh is the step, halved every pass: 50, 25, 12.5 and so on. sw is the scale percent
            // and moves by the step toward the target, a binary search.
            float sh = 100;
            float sw = 100;
            int sizeDelta = -1;
            long lastSize = 0;
            int i = 0;
            int height = img.Height;
            int width = img.Width;

            //if the image size doesn't exceed target size, no scaling
            if (size < (targetKilobytes * 1024))
            {
                // Even when no scaling is needed, a new copy at the original size is returned, so
                // the caller always owns a fresh image.
                return ScaleImage(img, img.Width, img.Height);
            }

            while (true)
            {
                i++;
                sh -= sh / 2;
                sw += sh * sizeDelta;

                // Both axes use the same percentage, so the aspect ratio is kept. The names w and
                // h are swapped but passed crosswise, which gives the correct result.
                double w = height * sw / 100d;
                double h = width * sw / 100d;

                Image image = ScaleImage(img, (int)h, (int)w);

                // The size is measured by actually encoding the image, so each pass costs a full
                // encode.
                size = GetImageFileSizeBytes(image, format, 50000, quality);

                long delta = targetKilobytes * 1024;

                //if ended on image which difference doesn't exceed 10% or last change is same as the current one
                //then return the current image.
                if (((double)Math.Abs(delta - size) / (double)delta < 0.1) || (size == lastSize) || i > 15)
                {
                    return image;
                }

                if (image != null)
                {
                    image.Dispose();
                }

                //scale algorithm (algorithm finds the best images using several passes)
                if (size > (targetKilobytes * 1024))
                {
                    sizeDelta = -1;
                }
                else
                {
                    sizeDelta = 1;
                }

                lastSize = size;
            }
        }

        /// <summary>
        /// Returns the size of the current image.
        /// </summary>
        /// <param name="image">Image to measure of size.</param>
        /// <param name="format">Image format.</param>
        /// <param name="estimatedSize">Stream size initial estimation.</param>
        /// <param name="quality">Image compression level.</param>
        /// <returns>Image size</returns>
        public static long GetImageFileSizeBytes(Image image, ImageFormat format, int estimatedSize, long quality)
        {
            long imageByteLength;

            using (var ms = new MemoryStream())
            {
                SaveToMemoryStream(image, format, ms, quality);
                imageByteLength = ms.Length;
            }

            return imageByteLength;
        }

        /// <summary>
        /// Save image to memory stream.
        /// </summary>
        /// <param name="image">Image to save.</param>
        /// <param name="format">Image format.</param>
        /// <param name="ms">Stream to save to.</param>
        /// <param name="quality">Image compression level.</param>
        public static void SaveToMemoryStream(Image image, ImageFormat format, MemoryStream ms, long quality)
        {
            // If FindEncoder returns null for a format with no installed encoder, Save fails.
            using (EncoderParameters encoderParams = GetEncoderParams(quality))
            {
                image.Save(ms, FindEncoder(format), encoderParams);
            }
        }

        /// <summary>
        /// Creates encoder params.
        /// </summary>
        /// <param name="quality">Image compression level.</param>
        /// <returns>Image encoder.</returns>
        public static EncoderParameters GetEncoderParams(long quality)
        {
            var encoder = Encoder.Quality;
            var encoderParams = new EncoderParameters(1);
            var encoderParam = new EncoderParameter(encoder, quality);
            encoderParams.Param[0] = encoderParam;
            return encoderParams;
        }

        /// <summary>
        /// Finds image encoder by format.
        /// </summary>
        /// <param name="format">Image format mime type will be returned.</param>
        /// <returns>Image encoder.</returns>
        public static ImageCodecInfo FindEncoder(ImageFormat format)
        {
            if (format == null)
            {
                throw new ArgumentNullException("format");
            }

            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            foreach (var encoder in encoders)
            {
                if (encoder.FormatID.Equals(format.Guid))
                {
                    return encoder;
                }
            }

            return null;
        }

        /// <summary>
        /// Scales the image.
        /// </summary>
        /// <param name="img">Image to scale.</param>
        /// <param name="outW">Expected width.</param>
        /// <param name="outH">Expected height.</param>
        /// <returns>Modified image.</returns>
        public static Image ScaleImage(Image img, int outW, int outH)
        {
            // 32bpp ARGB keeps transparency. The source DPI is copied so the physical size
            // metadata stays consistent.
            var bmp = new Bitmap(outW, outH, PixelFormat.Format32bppArgb);
            bmp.SetResolution(img.HorizontalResolution, img.VerticalResolution);

            using (var gfx = Graphics.FromImage(bmp))
            {
                gfx.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                gfx.DrawImage(img, new Rectangle(0, 0, outW, outH), new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
            }

            return bmp;
        }

        /// <summary>
        /// Converts the image to array of bytes.
        /// </summary>
        /// <param name="im">Image to convert.</param>
        /// <param name="format">Image format.</param>
        /// <returns>Image data.</returns>
        public static byte[] GetImageByteArray(Image im, ImageFormat format)
        {
            using (var ms = new MemoryStream())
            {
                im.Save(ms, format);
                return ms.ToArray();
            }
        }
    }
}
