// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.Editors): the editors' localized texts that the
// project reads, in English.
namespace DevExpress.Xpf.Editors
{
    public enum EditorStringId
    {
        CaptionError,
        ImageEdit_OpenFileFilter,
        ImageEdit_InvalidFormatMessage
    }

    public static class EditorLocalizer
    {
        /// <summary>
        /// Ignores the current UI culture, while the DevExpress localizer returns texts localized
        /// for that culture.
        /// </summary>
        public static string GetString(EditorStringId id)
        {
            switch (id)
            {
                case EditorStringId.CaptionError:
                    return "Error";
                case EditorStringId.ImageEdit_OpenFileFilter:
                    return "Image files (*.bmp;*.gif;*.jpg;*.jpeg;*.png)|*.bmp;*.gif;*.jpg;*.jpeg;*.png|All files (*.*)|*.*";
                case EditorStringId.ImageEdit_InvalidFormatMessage:
                    return "The file is not an image in a supported format.";
                default:
                    return id.ToString();
            }
        }
    }
}
