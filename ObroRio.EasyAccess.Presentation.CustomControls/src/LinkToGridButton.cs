/*
 * A Button subclass whose only behavior is registering its own default style key, so its look
 * comes from a theme style keyed on LinkToGridButton.
 */
namespace ObroRio.EasyAccess.Presentation.CustomControls
{
    #region Using Directives

    using System.Windows;
    using System.Windows.Controls;

    

    #endregion
    
    public class LinkToGridButton : Button
    {
        

        static LinkToGridButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LinkToGridButton), new FrameworkPropertyMetadata(typeof(LinkToGridButton)));
        }
    }
}
