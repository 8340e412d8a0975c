namespace ObroRio.EasyAccess.Presentation.CustomControls
{
    using System;
    using System.Windows.Media;

    /// <summary>
    /// A date that the <see cref="HolidayDateNavigator"/> marks in its colour; a repetitive date is
    /// marked on the same day and month of every year.
    /// </summary>
    public interface IColoredDateItem
    {
        DateTime ColoredDate { get; }

        Brush Color { get; }

        bool Repetitive { get; }
    }
}
