/*
 * A plain control with no members of its own, whose whole appearance comes from a theme style
 * keyed by the HelpIcon type.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.CustomControls
{
    public class HelpIcon : Control
    {
        static HelpIcon()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HelpIcon),
                new FrameworkPropertyMetadata(typeof(HelpIcon)));
        }
    }
}
