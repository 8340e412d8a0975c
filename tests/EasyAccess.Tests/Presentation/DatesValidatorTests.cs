using System;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Xunit;

namespace EasyAccess.Tests.Presentation
{
    /// <summary>
    /// The validity period of media and profiles: both dates within 2000-2050, the start not after
    /// the end, and an active date set; each run replaces the messages of the last one.
    /// </summary>
    public class DatesValidatorTests
    {
        /// <summary>A period view model that keeps its messages as the entity view models do.</summary>
        private sealed class Period : IDatesValidatingViewModel
        {
            public readonly ValidationErrorMessageStack Messages = new ValidationErrorMessageStack();

            public DateTime? StartDate { get; set; }
            public bool? StartDateActive { get; set; }
            public DateTime? EndDate { get; set; }
            public bool? EndDateActive { get; set; }

            public string this[string columnName] => Messages[columnName];
            public string Error => Messages.Summary;
            public bool IsValid => Messages.IsEmpty;
            public bool Validate() => IsValid;
            public void SetValidationMessage(string property, string message) => Messages.SetErrorMessage(property, message);
            public void AppendValidationMessage(string property, string message) => Messages.AppendErrorMessage(property, message);
            public void DeleteValidationMessages(string property) => Messages.DeleteErrorMessage(property);
        }

        private readonly DatesValidator validator = new DatesValidator();

        [Fact]
        public void StartAfterEnd_MarksBothDates_UntilItIsCorrected()
        {
            var period = new Period { StartDate = new DateTime(2030, 5, 2), EndDate = new DateTime(2030, 5, 1) };

            validator.ValidateViewModel(period);

            Assert.Equal(ErrorMessages.StartDatumGreaterThenEndDatum, period["StartDate"]);
            Assert.Equal(ErrorMessages.EndDatumLessThenStartDatum, period["EndDate"]);

            period.EndDate = period.StartDate;
            validator.ValidateViewModel(period);

            Assert.True(period.IsValid);
        }

        [Fact]
        public void DateOutOfRange_AndActiveDateMissing_AreReportedPerDate()
        {
            var period = new Period { StartDate = new DateTime(1999, 12, 31), EndDate = new DateTime(1999, 1, 1), StartDateActive = true };

            validator.ValidateViewModel(period);

            // The start is both out of range and after the end: the messages are joined.
            Assert.Equal(ErrorMessages.StartDateIsOutOfBounds + "\n" + ErrorMessages.StartDatumGreaterThenEndDatum, period["StartDate"]);

            period.StartDate = null;
            period.EndDate = new DateTime(2050, 12, 31, 0, 0, 1);
            validator.ValidateViewModel(period);

            Assert.Equal(ErrorMessages.StartDateMustBeSelectedWhenActive, period["StartDate"]);
            Assert.Equal(ErrorMessages.EndDateIsOutOfBounds, period["EndDate"]);
        }
    }
}
