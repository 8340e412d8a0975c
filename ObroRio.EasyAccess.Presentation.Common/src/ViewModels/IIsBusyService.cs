using System.Windows;
using ObroRio.EasyAccess.Common.Core.Notifications;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>It provides abstract interface for control of busy indicator view, which is visible while an action in the view is processed.</summary>
    public interface IIsBusyService : IProgressIndicator
    {
        /// <summary>Flags that an operation requested by the user is being processed.</summary>
        bool IsBusy { get; }

        /// <summary>This is used as a template for generation of the indicator header.&#183;<para>Format item <c>{0}</c> is replaced by the value of ProgressCurrent, item <c>{1}</c> by ProgressTotal.</para></summary>
        string ProgressHeaderFormatString { get; set; }

        /// <summary>Text for header of the busy indicator.</summary>
        string IsBusyHeader { get; }

        /// <summary>Flags, that the requested action has finished OK.</summary>
        bool IsFinishedOk { get; set; }

        /// <summary>Flags, that the requested action finished with errors.</summary>
        bool IsFinishedFailure { get; set; }

        /// <summary>
        /// When true, the busy indicator shows CustomContent instead of the default progress
        /// display.
        /// </summary>
        bool ShowCustomContent { get; set; }

        DataTemplate CustomContent { get; }

        /// <summary>Resets datasource for all operations, sets header to original state.</summary>
        void Clear();

        /// <summary>Shows busy indicator, with the <c>IsBusyHeader</c> header.</summary>
        /// <remarks>
        /// Depends on: <c>SetProgressIndicatorStrings()</c> and <c>ProgressHeaderFormatString</c>.
        /// </remarks>
        void IsBusyOn();

        /// <summary>Hides busy indicator, without any changes.</summary>
        void IsBusyOff();

        /// <summary>
        /// Switches the header to the validation text.
        /// </summary>
        void SetValidationHeader();

        /// <summary>
        /// Sets the header text for the busy indicator.
        /// </summary>
        void SetCustomHeader(string header);

        /// <summary>
        /// Sets the template shown when ShowCustomContent is true.
        /// </summary>
        void SetCustomContent(DataTemplate template);
    }
}
