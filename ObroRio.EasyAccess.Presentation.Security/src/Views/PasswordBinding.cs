using System.Windows;
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Security.Views
{
    /// <summary>
    /// A password box's Password can't be bound; this attached property carries it both ways, so
    /// the login and password views can bind their view models' password properties.
    /// </summary>
    public static class PasswordBinding
    {
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.RegisterAttached(
            "Password",
            typeof(string),
            typeof(PasswordBinding),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPasswordChanged));

        public static string GetPassword(DependencyObject element)
        {
            return (string)element.GetValue(PasswordProperty);
        }

        public static void SetPassword(DependencyObject element, string value)
        {
            element.SetValue(PasswordProperty, value);
        }

        private static void OnPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var passwordBox = d as PasswordBox;
            if (passwordBox == null)
            {
                return;
            }

            passwordBox.PasswordChanged -= OnPasswordBoxChanged;
            var value = (string)e.NewValue ?? string.Empty;
            if (passwordBox.Password != value)
            {
                // the view model cleared or set the password: show it in the box
                passwordBox.Password = value;
            }

            passwordBox.PasswordChanged += OnPasswordBoxChanged;
        }

        private static void OnPasswordBoxChanged(object sender, RoutedEventArgs e)
        {
            var passwordBox = (PasswordBox)sender;
            SetPassword(passwordBox, passwordBox.Password);
        }
    }
}
