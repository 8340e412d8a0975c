namespace ObroRio.EasyAccess.Presentation.CustomControls
{
    #region Using Directives

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    #endregion

    /// <summary>
    /// Closable bar whose open state, error look and close button are driven by these properties
    /// through its default style.
    /// </summary>
    public class InfoBar : ContentControl
    {
/// <summary>
        /// Dependency Property for the CloseButtonCommand
        /// </summary>
        public static readonly DependencyProperty CloseButtonCommandProperty = DependencyProperty.Register(
            "CloseButtonCommand",
            typeof(ICommand),
            typeof(InfoBar),
            new PropertyMetadata(null));

        /// <summary>
        /// Dependency Property for the CloseButtonCommandParameter
        /// </summary>
        public static readonly DependencyProperty CloseButtonCommandParameterProperty =
            DependencyProperty.Register(
            "CloseButtonCommandParameter",
            typeof(object),
            typeof(InfoBar),
            new PropertyMetadata(null));

        /// <summary>
        /// Dependency property that determines whether infobar is open
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            "IsOpen",
            typeof(bool),
            typeof(InfoBar),
            new PropertyMetadata(false));

        /// <summary>
        /// Dependency property that determines the increased alter for error
        /// </summary>
        public static readonly DependencyProperty IndicatesErrorProperty = DependencyProperty.Register(
            "IndicatesError",
            typeof(bool),
            typeof(InfoBar),
            new PropertyMetadata(false));

            /// <summary>
            /// Selects InfoBar's own default style in place of the ContentControl one.
            /// </summary>
            static InfoBar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(InfoBar),
                new FrameworkPropertyMetadata(typeof(InfoBar)));
        }
        /// <summary>
        /// Gets or sets the ICommand that is called when the Close button is clicked
        /// </summary>
        public ICommand CloseButtonCommand
        {
            get
            {
                return (ICommand)this.GetValue(CloseButtonCommandProperty);
            }
            set
            {
                this.SetValue(CloseButtonCommandProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the object parameter for the CloseButtonCommand
        /// </summary>
        public object CloseButtonCommandParameter
        {
            get
            {
                return this.GetValue(CloseButtonCommandParameterProperty);
            }
            set
            {
                this.SetValue(CloseButtonCommandParameterProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this infobar is open or not
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return (bool)this.GetValue(IsOpenProperty);
            }
            set
            {
                this.SetValue(IsOpenProperty, value);
            }
        }

        // Errormessages should get another design
        public bool IndicatesError
        {
            get
            {
                return (bool)this.GetValue(IndicatesErrorProperty);
            }
            set
            {
                this.SetValue(IndicatesErrorProperty, value);
            }
        }
    }
}
