/*
 * Time profile validator that applies the shared profile checks and validates each time zone with
 * a FocusProTimeZoneValidator created once in the constructor.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles.Validators
{
    public class FocusProTimeProfileValidator<TTimeProfile> : TimeProfileValidator<TTimeProfile>
        where TTimeProfile : Data.Model.TimeProfiles.TimeProfile
    {
        private readonly TimeZoneValidator timeZoneValidator;

        protected override TimeZoneValidator TimeZoneValidator => timeZoneValidator;

        public FocusProTimeProfileValidator()
        {
            timeZoneValidator = new FocusProTimeZoneValidator();
        }
    }
}
