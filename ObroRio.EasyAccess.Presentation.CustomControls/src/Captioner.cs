namespace ObroRio.EasyAccess.Presentation.CustomControls
{
    #region Using Directives

    using System.Windows;
    using System.Windows.Controls;

    #endregion

    /// <summary>
    /// Captioned field with options for bold caption, a trailing colon, alignment, width and
    /// wrapping. How they render is decided by the default style.
    /// </summary>
    public class Captioner : CaptionedContentControl
    {
        /// <summary>
        /// Dependency Property for the IsEmphasized Property.
        /// </summary>
        public static readonly DependencyProperty IsEmphasizedProperty =
            DependencyProperty.Register("IsEmphasized",
            typeof(bool),
            typeof(Captioner),
            new PropertyMetadata(false));

        /// <summary>
        /// Defaults to true, so a colon is appended unless set to false.
        /// </summary>
        public static readonly DependencyProperty IsColonAppendedProperty =
            DependencyProperty.Register("IsColonAppended",
            typeof(bool),
            typeof(Captioner),
            new PropertyMetadata(true));
        /// <summary>
        /// Dependency property for the CaptionVerticalAlignment
        /// </summary>
        public static readonly DependencyProperty CaptionVerticalAlignmentProperty =
            DependencyProperty.Register(
            "CaptionVerticalAlignment",
            typeof(VerticalAlignment),
            typeof(Captioner),
            new PropertyMetadata(VerticalAlignment.Top));

        /// <summary>
        /// Dependency Property for the CaptionWidth
        /// </summary>
        public static readonly DependencyProperty CaptionWidthProperty =
          DependencyProperty.Register(
          "CaptionWidth",
          typeof(double),
          typeof(Captioner),
          new PropertyMetadata(0.0d));

        /// <summary>
        /// Dependency Property for the TextWrapping
        /// </summary>
        public static readonly DependencyProperty TextWrappingProperty =
            DependencyProperty.Register(
            "TextWrapping",
            typeof(TextWrapping),
            typeof(Captioner),
            new PropertyMetadata(TextWrapping.WrapWithOverflow));

        static Captioner()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
               typeof(Captioner),
               new FrameworkPropertyMetadata(typeof(Captioner)));
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the Caption in bold text
        /// </summary>
        public bool IsEmphasized
        {
            get
            {
                return (bool)this.GetValue(IsEmphasizedProperty);
            }

            set
            {
                this.SetValue(IsEmphasizedProperty, value);
            }
        }

        public bool IsColonAppended
        {
            get
            {
                return (bool)this.GetValue(IsColonAppendedProperty);
            }

            set
            {
                this.SetValue(IsColonAppendedProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the vertical position of the caption relative
        /// to the VisualContentControl (Stretch, Top, Bottom, Center).
        /// </summary>
        public VerticalAlignment CaptionVerticalAlignment
        {
            get
            {
                return (VerticalAlignment)this.GetValue(CaptionVerticalAlignmentProperty);
            }

            set
            {
                this.SetValue(CaptionVerticalAlignmentProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the width of the Caption label
        /// </summary>
        public double CaptionWidth
        {
            get
            {
                return (double)this.GetValue(CaptionWidthProperty);
            }
            set
            {
                this.SetValue(CaptionWidthProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the TextWrapping of the Caption label
        /// </summary>
        public TextWrapping TextWrapping
        {
            get
            {
                return (TextWrapping)this.GetValue(TextWrappingProperty);
            }

            set
            {
                this.SetValue(TextWrappingProperty, value);
            }
        }
    }
}
