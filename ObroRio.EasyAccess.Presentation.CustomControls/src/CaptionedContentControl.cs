/*
 * An abstract ContentControl base that adds a string Caption dependency property, with a null
 * default, for derived controls to show alongside their content.
 */
namespace ObroRio.EasyAccess.Presentation.CustomControls
{
    #region Using Directives

    using System.Windows;
    using System.Windows.Controls;

    #endregion

    public abstract class CaptionedContentControl : ContentControl
    {
        /// <summary>
        /// The constructor is protected so that only derived controls can be created, and it does
        /// no setup of its own.
        /// </summary>
        protected CaptionedContentControl()
        {

        }

        /// <summary>
        /// Dependency property of the Caption
        /// </summary>
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register(
            "Caption",
            typeof(string),
            typeof(CaptionedContentControl),
            new PropertyMetadata(null));

        public string Caption
        {
            get 
            {
             return (string) GetValue(CaptionProperty);
            }
            set
            {
                SetValue(CaptionProperty, value);
            }
        }
    }
}
