/*
 * A content control that carries help text and an icon-visibility flag as dependency properties,
 * with its appearance supplied by a theme style keyed by its own type; it has no logic beyond
 * registering them.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.CustomControls
{
    public class WarningIconControl : ContentControl
    {
        public static readonly DependencyProperty HelpTextProperty;
        public static readonly DependencyProperty IsIconVisibleProperty;

        static WarningIconControl()
        {
            // HelpText defaults to null and IsIconVisible to false, so the icon stays hidden until
            // the flag is set.
            HelpTextProperty = DependencyProperty.Register("HelpText", typeof(string), typeof(WarningIconControl), new PropertyMetadata(default(string)));
            IsIconVisibleProperty = DependencyProperty.Register("IsIconVisible", typeof(bool), typeof(WarningIconControl), new PropertyMetadata(default(bool)));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WarningIconControl),
                new FrameworkPropertyMetadata(typeof(WarningIconControl)));
        }

        public string HelpText
        {
            get { return (string)GetValue(HelpTextProperty); }
            set { SetValue(HelpTextProperty, value); }
        }

        public bool IsIconVisible
        {
            get { return (bool)GetValue(IsIconVisibleProperty); }
            set { SetValue(IsIconVisibleProperty, value); }
        }
    }  
}
