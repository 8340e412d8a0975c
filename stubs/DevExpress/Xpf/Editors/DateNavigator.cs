// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.Editors.DateNavigator and .Controls): the calendar
// control with its focused date and calendar-button click, and the cell parts of its template that the
// project walks. Compile-only: no template, so no cells are created here.
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors.DateNavigator.Controls;

namespace DevExpress.Xpf.Editors.DateNavigator
{
    public class DateNavigator : Control
    {
        public static readonly DependencyProperty FocusedDateProperty =
            DependencyProperty.Register("FocusedDate", typeof(DateTime), typeof(DateNavigator),
                new FrameworkPropertyMetadata(DateTime.Today, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public DateTime FocusedDate
        {
            get { return (DateTime)GetValue(FocusedDateProperty); }
            set { SetValue(FocusedDateProperty, value); }
        }

        /// <summary>A calendar cell was clicked; a date cell focuses its date.</summary>
        protected virtual void OnCalendarButtonClick(object sender, DateNavigatorCalendarButtonClickEventArgs e)
        {
            if (e.ButtonKind == DateNavigatorCalendarButtonKind.SelectionChanged)
            {
                FocusedDate = e.ButtonDate;
            }
        }
    }
}

namespace DevExpress.Xpf.Editors.DateNavigator.Controls
{
    /// <summary>What a click on a calendar button did.</summary>
    public enum DateNavigatorCalendarButtonKind
    {
        Navigation,
        SelectionChanged
    }

    /// <summary>Which calendar a cell belongs to: days of a month, months of a year, years.</summary>
    public enum DateNavigatorCalendarView
    {
        Month,
        Year,
        Years
    }

    public class DateNavigatorCalendarButtonClickEventArgs : EventArgs
    {
        public DateNavigatorCalendarButtonClickEventArgs(DateTime buttonDate, DateNavigatorCalendarButtonKind buttonKind)
        {
            ButtonDate = buttonDate;
            ButtonKind = buttonKind;
        }

        public DateTime ButtonDate { get; private set; }

        public DateNavigatorCalendarButtonKind ButtonKind { get; private set; }
    }

    /// <summary>One calendar (a month) of the navigator; its cells carry their date as an attached value.</summary>
    public class DateNavigatorCalendar : Control
    {
        public static readonly DependencyProperty DateTimeProperty =
            DependencyProperty.RegisterAttached("DateTime", typeof(DateTime), typeof(DateNavigatorCalendar));

        public static DateTime GetDateTime(DependencyObject element)
        {
            return (DateTime)element.GetValue(DateTimeProperty);
        }

        public static void SetDateTime(DependencyObject element, DateTime value)
        {
            element.SetValue(DateTimeProperty, value);
        }
    }

    /// <summary>A cell (a day, month or year) of a calendar.</summary>
    public class DateNavigatorCalendarCellButton : Button
    {
        public DateNavigatorCalendarView CalendarView { get; set; }
    }

    /// <summary>The content part of a calendar cell.</summary>
    public class DateNavigatorCalendarCellButtonContent : ContentControl
    {
    }
}
