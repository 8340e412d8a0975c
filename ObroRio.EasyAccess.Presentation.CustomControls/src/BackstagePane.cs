/*
 * Declares a captioned content control whose default style key is its own type, so WPF looks up a
 * theme style keyed by it.
 */
using System.Windows;

namespace ObroRio.EasyAccess.Presentation.CustomControls
{
    public class BackstagePane : CaptionedContentControl
    {
        static BackstagePane()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BackstagePane), new FrameworkPropertyMetadata(typeof(BackstagePane)));
        }
    }
}
