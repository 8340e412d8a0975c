/*
 * Decodes, resizes and encodes System.Drawing images, chiefly to shrink an image until its
 * encoding nears a target byte count. ScaleDownToKb draws resized copies with ScaleImage and
 * measures each with GetImageFileSizeBytes. That measurement saves into a MemoryStream using the
 * codec FindEncoder picks for the format and a quality parameter built by GetEncoderParams.
 * GetImageByteArray produces final bytes, and decoding failures become null unless
 * suppressException is false.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace ObroRio.EasyAccess.Data.Model.Helpers
{
    public static class ImageProcess
    {
        /// <summary>
        /// Returns null for null bytes; otherwise decodes from a MemoryStream over the array, with
        /// failures handled as in GetImageFromStream.
        /// </summary>
        public static Image GetImageFromByteArray(byte[] imageBytes, bool suppressException = true)
        {
            if (imageBytes == null)
            {
                return null;
            }

            // The image reads from the stream for its whole lifetime, so the stream stays open.
            var stream = new MemoryStream(imageBytes);
            return GetImageFromStream(stream, suppressException);
        }

        /// <summary>
        /// Any exception from Image.FromStream is caught. By default the method returns null; with
        /// suppressException false the exception is rethrown.
        /// </summary>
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
        /// Searches for a scale at which the encoding of img comes close to targetKilobytes * 1024
        /// bytes. Each pass halves the step and moves up or down depending on the last size
        /// measured. The size argument is used only for the first check, and the returned image is
        /// a new bitmap the caller must dispose.
        /// </summary>
        public static Image ScaleDownToKb(long size, Image img, ImageFormat format, long targetKilobytes, long quality)
        {
            float percent = 100;
            float percentProgress = 100;
            int direction = -1;
            long previousSize = 0;
            int loops = 0;

            int heightScaled = img.Height;
            int widthScaled = img.Width;

            // Input already under the target is copied at full size without encoding; with a 50 KB
            // target, a 40000-byte original is returned at its full width and height.
            if (size < (targetKilobytes * 1024))
            {
                return ScaleImage(img, img.Width, img.Height);
            }

            while (true)
            {
                ++loops;

                // Trace from percent 100, progress 100, direction -1: pass one tries 50%. If that
                // is still too big, pass two tries 25%; if that is then too small, pass three
                // tries 37.5%. Width and height always scale from the original by the same
                // percentage, so the aspect ratio is kept.
                percent /= 2;
                percentProgress += percent * direction;

                double heightProg = (heightScaled * percentProgress / 100);
                double widthProg = (widthScaled * percentProgress / 100);

                var scaledImage = ScaleImage(img, (int)widthProg, (int)heightProg);

                // Each candidate is measured by encoding it at the requested quality; 50000 is
                // only the stream's initial capacity.
                size = GetImageFileSizeBytes(scaledImage, format, 50000, quality);

                long targetBytes = targetKilobytes * 1024;

                // Stops when the size is within 10% of the target, when two passes in a row give
                // the same size, or on the 16th pass. With a 51200-byte target, 47000 bytes gives
                // 4200 / 51200 ≈ 0.08 and is accepted.
                if ((Math.Abs(targetBytes - size) / (double)targetBytes) < 0.1 || size == previousSize || loops > 15)
                {
                    return scaledImage;
                }
                else
                {
                    if (scaledImage != null)
                    {
                        // Rejected candidates are disposed here, so only the returned bitmap
                        // outlives the method.
                        scaledImage.Dispose();
                    }

                    if (size > (targetKilobytes * 1024))
                    {
                        direction = -1;
                    }
                    else
                    {
                        direction = 1;
                    }

                    previousSize = size;
                }


            }
        }

        /// <summary>
        /// Returns the number of bytes the image takes when encoded with format at the given
        /// quality.
        /// </summary>
        public static long GetImageFileSizeBytes(Image image, ImageFormat format, int estimatedSize, long quality)
        {
            long ret;
            using (var ms = new MemoryStream(estimatedSize))
            {
                SaveToMemoryStream(image, format, ms, quality);
                ret = ms.Length;
            }
            return ret;
        }

        public static void SaveToMemoryStream(Image image, ImageFormat format, MemoryStream ms, long quality)
        {
            using (EncoderParameters eps = GetEncoderParams(quality))
            {
                // FindEncoder picks the codec for the format, and the encoder parameters are
                // disposed once Save returns.
                image.Save(ms, FindEncoder(format), eps);
            }
        }

        public static EncoderParameters GetEncoderParams(long quality)
        {
            // The single parameter is the Quality setting, passed as a long, which is the type the
            // Quality parameter expects.
            var jpgEncoder = System.Drawing.Imaging.Encoder.Quality;

            var ret = new EncoderParameters(1);

            var encoderParameter = new EncoderParameter(jpgEncoder, quality);

            ret.Param[0] = encoderParameter;

            return ret;
        }

        public static ImageCodecInfo FindEncoder(ImageFormat format)
        {
            if (format == null)
            {
                throw new ArgumentNullException("format");
            }

            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            // Returns the installed codec whose FormatID equals the format's Guid, or null when
            // none matches.
            return encoders.FirstOrDefault(encoder => encoder.FormatID.Equals(format.Guid));
        }

        /// <summary>
        /// Draws img stretched into a new outW by outH 32-bit ARGB bitmap using high-quality
        /// bicubic interpolation. The caller owns and disposes the result.
        /// </summary>
        public static Image ScaleImage(Image img, int outW, int outH)
        {
            var bitmap = new Bitmap(outW, outH, PixelFormat.Format32bppArgb);

            // Copies the source DPI so the new bitmap keeps the same resolution metadata.
            bitmap.SetResolution(img.HorizontalResolution, img.VerticalResolution);

            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;

                g.DrawImage(img, new Rectangle(0, 0, outW, outH), new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
            }

            return bitmap;
        }

        /// <summary>
        /// Encodes with the format's default encoder settings, without a quality parameter; ToArray
        /// returns only the bytes written.
        /// </summary>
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
