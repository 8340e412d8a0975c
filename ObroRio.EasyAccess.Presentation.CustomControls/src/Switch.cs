/*
 * A control with no logic of its own that exposes a three-state IsOn value and an orientation,
 * with its look supplied by a theme style keyed by the Switch type.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.CustomControls
{
    public class Switch : Control
    {
        /// <summary>
        /// Nullable, so besides on and off it can hold an undetermined state; the default is null.
        /// </summary>
        public static readonly DependencyProperty IsOnProperty =
    DependencyProperty.Register("IsOn", typeof(bool?), typeof(Switch), new PropertyMetadata(default(bool?)));

        public bool? IsOn
        {
            get { return (bool?)GetValue(IsOnProperty); }
            set { SetValue(IsOnProperty, value); }
        }

        /// <summary>
        /// Defaults to Horizontal when no orientation is set.
        /// </summary>
        public static readonly DependencyProperty SwitchOrientationProperty =
            DependencyProperty.Register("SwitchOrientation", typeof(Orientation), typeof(Switch),
                                        new PropertyMetadata(Orientation.Horizontal));

        public Orientation SwitchOrientation
        {
            get { return (Orientation)GetValue(SwitchOrientationProperty); }
            set { SetValue(SwitchOrientationProperty, value); }
        }

        static Switch()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Switch), new FrameworkPropertyMetadata(typeof(Switch)));
        }
    }
}
