/*
 * Extends the DevExpress ImageEdit so that loading an image through its file dialog rejects files
 * larger than a configurable byte limit. LoadCore hands off to LoadImage. LoadImage shows an open
 * dialog, checks the chosen file's length against MaxFileSize, and decodes the file from memory. A
 * decoded image goes to the edit strategy, while a too-large file or an unsupported format shows
 * an error box and leaves the image unchanged.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Helpers;
using Microsoft.Win32;


namespace ObroRio.EasyAccess.Presentation.CustomControls
{
    public class CustomizedImageEdit : ImageEdit
    {
        /// <summary>
        /// The limit is in bytes and defaults to Int64.MaxValue, so no file is rejected until a
        /// smaller limit is set.
        /// </summary>
        public static readonly DependencyProperty MaxFileSizeProperty = DependencyProperty
            .Register("MaxFileSize", typeof(long), typeof(CustomizedImageEdit),
                      new FrameworkPropertyMetadata(Int64.MaxValue));

        public long MaxFileSize
        {
            get
            {
                return (long) GetValue(MaxFileSizeProperty);
            }
            set
            {
                SetValue(MaxFileSizeProperty, value);
            }

        }

        protected override void LoadCore()
        {
            if (Image != null)
            {
                ImageSource image = LoadImage();
                if (image != null)
                {
                    EditStrategy.SetImage(image);
                }
            }
        }

        private ImageSource LoadImage()
        {
            try
            {
                var openDialog = new OpenFileDialog();
                openDialog.Filter = EditorLocalizer.GetString(EditorStringId.ImageEdit_OpenFileFilter);
                bool? result = openDialog.ShowDialog();

                // Cancelling the dialog gives false, so null is returned with no message.
                if (result.Value)
                {
                    var fileInfo = new FileInfo(openDialog.FileName);

                    // A file of exactly MaxFileSize bytes is still accepted.
                    if (fileInfo.Length <= MaxFileSize)
                    {
                        using (var s = openDialog.OpenFile())
                        {
                            // The file is copied into a byte array and decoded from a
                            // MemoryStream, so decoding does not depend on the file stream
                            // disposed at the end of the using block.
                            byte[] bytes = StreamExtension.GetDataFromStream(s);
                            var memoryStream = new MemoryStream(bytes);
                            return ImageHelper.CreateImageFromStream(memoryStream);
                        }
                    }

                    // Reaching here means the file was too large; the limit is shown in kilobytes
                    // by integer division, e.g. 2,500,000 bytes shows as 2441.
                    MessageBoxHelper.ShowError(
                        string.Format(Localization.FileSizeExceedsMaxAllowedFileSize, MaxFileSize / 1024),
                        Localization.FileSizeExceedsMaxAllowedFileSizeHeader, MessageBoxButton.OK);
                }

               return null;

            }
            catch (Exception ex)
            {
                // NotSupportedException gets the invalid-format message; any other exception
                // returns null without a message.
                if (ex is NotSupportedException)
                {
                    MessageBoxHelper.ShowError(EditorLocalizer.GetString(EditorStringId.ImageEdit_InvalidFormatMessage),
                                               EditorLocalizer.GetString(EditorStringId.CaptionError), MessageBoxButton.OK);
                }
                return null;
            }
        }
    }
}
