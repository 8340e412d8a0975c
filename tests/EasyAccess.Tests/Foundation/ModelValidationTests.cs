/*
 * Tests that the data-annotation rules on Person report errors under localized field names, and
 * that the text form of CalendarDetail survives a round trip under a non-Gregorian culture. A
 * helper runs the .NET validator over all properties and gathers every result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Threading;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.People;
using Xunit;
using PeopleNames = ObroRio.EasyAccess.Common.Localization.Model.People.PropertyNames;

namespace EasyAccess.Tests.Foundation
{
    public class ModelValidationTests
    {
        private static List<ValidationResult> Validate(object entity)
        {
            var results = new List<ValidationResult>();
            // The final true makes the validator check every attribute, not only Required, so the
            // length limit is seen.
            Validator.TryValidateObject(entity, new ValidationContext(entity), results, true);
            return results;
        }

        [Fact]
        public void Person_NamesTheFieldByItsResourceTextWhenTooLong()
        {
            // 65 characters is one more than the 64 in the expected message. FirstName is set so
            // that the length error is the only one.
            var person = new Person { FirstName = "Anna", LastName = new string('x', 65) };

            var error = Assert.Single(Validate(person));

            Assert.Equal(new[] { "LastName" }, error.MemberNames.ToArray());
            Assert.Equal(string.Format("The field {0} must not be longer than {1} characters.", PeopleNames.LastName, 64), error.ErrorMessage);
            // The message carries the localized resource text, which differs from the property
            // name reported in MemberNames.
            Assert.NotEqual("LastName", PeopleNames.LastName);
        }

        [Fact]
        public void Person_WithoutRequiredNames_GetsOneRequiredMessagePerName()
        {
            var messages = Validate(new Person()).Select(r => r.ErrorMessage).OrderBy(m => m).ToArray();

            Assert.Equal(
                new[] { PeopleNames.FirstName, PeopleNames.LastName }.Select(n => string.Format("The field {0} is required.", n)).OrderBy(m => m).ToArray(),
                messages);
        }

        [Fact]
        public void CalendarDetail_ReadsBackTheDateItWroteUnderAnotherCalendar()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // th-TH formats years with the Thai Buddhist calendar, so the round trip only holds if
            // ToString and Parse agree on the calendar they use.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("th-TH");
            try
            {
                var text = new CalendarDetail { Date = new DateTime(2024, 12, 25), RepeatYearly = true, HolidayTypeId = 2 }.ToString();

                Assert.Equal(new DateTime(2024, 12, 25), CalendarDetail.Parse(text).Date);
            }
            finally
            {
                // The culture is restored in finally so that a failed assertion doesn't leave
                // later tests running under the Thai culture.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
