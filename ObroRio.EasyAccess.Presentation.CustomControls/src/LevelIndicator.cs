/*
 * A WPF control that turns a decimal Level into the read-only text "Low", "Medium" or "High" by
 * comparing it with the LowLevel and HighLevel thresholds. Setting Level runs OnLevelChanged,
 * which writes DisplayLevel through its property key. Changing only a threshold does not recompute
 * DisplayLevel, and DisplayLevel stays null until Level first changes from its default of zero.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.CustomControls
{
    public class LevelIndicator : Control
    {
        public static readonly DependencyProperty LevelProperty =
            DependencyProperty.Register("Level", typeof(decimal), typeof(LevelIndicator),
                                        new PropertyMetadata(decimal.Zero, OnLevelChanged));

        /// <summary>
        /// The key is what permits writing DisplayLevel; DisplayLevelProperty below is the
        /// identifier used for reading and binding.
        /// </summary>
        public static readonly DependencyPropertyKey DisplayLevelPropertyKey =
            DependencyProperty.RegisterReadOnly("DisplayLevel", typeof(string), typeof(LevelIndicator),
                                                new PropertyMetadata((object)null));

        public static readonly DependencyProperty DisplayLevelProperty =
            LevelIndicator.DisplayLevelPropertyKey.DependencyProperty;

        public static readonly DependencyProperty LowLevelProperty =
            DependencyProperty.Register("LowLevel", typeof(decimal), typeof(LevelIndicator),
                                        new PropertyMetadata(decimal.Zero));

        public static readonly DependencyProperty HighLevelProperty =
            DependencyProperty.Register("HighLevel", typeof(decimal), typeof(LevelIndicator),
                                        new PropertyMetadata(decimal.Zero));

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(LevelIndicator), new PropertyMetadata((object)null));

        static LevelIndicator()
        {
            // Makes the control look up its default style by the LevelIndicator type.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(LevelIndicator), (PropertyMetadata)new FrameworkPropertyMetadata((object)typeof(LevelIndicator)));
        }

        private static void OnLevelChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var d = (LevelIndicator)dependencyObject;
            // The Low test runs first and both bounds are inclusive, so with LowLevel 10 and
            // HighLevel 5 a Level of 7 gives "Low". With both thresholds at their default of zero,
            // Level 3 gives "High" and Level -1 gives "Low".
            if (d.Level <= d.LowLevel)
            {
                d.DisplayLevel = "Low";
                return;
            }

            if (d.Level >= d.HighLevel)
            {
                d.DisplayLevel = "High";
                return;
            }

            // Reached only when LowLevel < Level < HighLevel.
            d.DisplayLevel = "Medium";
        }

        public decimal Level
        {
            get { return (decimal) GetValue(LevelProperty); }
            set { SetValue(LevelProperty, value); }
        }

        public string DisplayLevel
        {
            get { return (string) GetValue(DisplayLevelProperty); }
            // Writes through the key because DisplayLevel is registered read-only.
            protected set { SetValue(DisplayLevelPropertyKey, value); }
        }

        public decimal LowLevel
        {
            get { return (decimal) GetValue(LowLevelProperty); }
            set { SetValue(LowLevelProperty, value); }
        }

        public decimal HighLevel
        {
            get { return (decimal) GetValue(HighLevelProperty); }
            set { SetValue(HighLevelProperty, value); }
        }

        public string Text
        {
            get { return (string) GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
