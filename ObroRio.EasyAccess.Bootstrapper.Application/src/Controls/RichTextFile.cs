/*
 * A RichTextBox whose document can be bound as an RTF string. Each change to Rtf replaces the
 * whole document: a null or empty string clears it, and any other string is parsed as RTF into the
 * box.
 */
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Bootstrapper.Application.Controls
{
    public class RichTextFile : RichTextBox
    {
        public static readonly DependencyProperty RtfProperty
            = DependencyProperty.Register(@"Rtf", typeof(string), typeof(RichTextFile),
                new PropertyMetadata(OnRtfChanged));

        public string Rtf
        {
            get => GetValue(RtfProperty) as string;
            set => SetValue(RtfProperty, value);
        }

        private static void OnRtfChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            => (d as RichTextFile)?.OnRtfChanged(e);

        private void OnRtfChanged(DependencyPropertyChangedEventArgs e)
        {
            var rtf = (string)e.NewValue;

            // Everything is selected first, so both branches below replace the whole document
            // rather than inserting at the caret.
            SelectAll();

            if (string.IsNullOrEmpty(rtf))
            {
                Selection.Text = string.Empty;
                return;
            }

            // The selection loads RTF from a byte stream, so the string is first encoded with code
            // page 1252.
            using var stream = new MemoryStream(Encoding.GetEncoding(1252).GetBytes(rtf));
            Selection.Load(stream, DataFormats.Rtf);
        }
    }
}
