/*
 * Declares an attached string property, AutoFocusName, that can be set on any UIElement through
 * the static accessors. It also gives FocusControl its own default style key. Nothing in this
 * class reads the property.
 */
namespace ObroRio.EasyAccess.Presentation.CustomControls
{
    #region Using Directives

    using System.Windows;
    using System.Windows.Controls;

    #endregion

    public class FocusControl : ContentControl
    {
        /// <summary>
        /// Registered as attached, so it is set through SetAutoFocusName and GetAutoFocusName
        /// rather than through an instance property.
        /// </summary>
        public static readonly DependencyProperty AutoFocusNameProperty = DependencyProperty.RegisterAttached(@"AutoFocusName", typeof(string), typeof(FocusControl), new PropertyMetadata(string.Empty));

        static FocusControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FocusControl), new FrameworkPropertyMetadata(typeof(FocusControl)));
        }

        public static void SetAutoFocusName(UIElement element, string value)
        {
            element.SetValue(AutoFocusNameProperty, value);
        }

        public static string GetAutoFocusName(UIElement element)
        {
            return (string)element.GetValue(AutoFocusNameProperty);
        }
    }
}
