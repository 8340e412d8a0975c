/*
 * FocusPro component and medium time profiles both set a step size of 15 and a limit of 12 time
 * zones. TimeProfile uses that limit to pad the zone list.
 */
namespace ObroRio.EasyAccess.Data.Model.TimeProfiles
{
    public class FocusProComponentTimeProfile : ComponentTimeProfile
    {
        public override int TimeRangeStepSize
        {
            get
            {
                return 15;
            }
        }

        public override int TimeZonesCountMax
        {
            get
            {
                return 12;
            }
        }
    }

    public class FocusProMediumTimeProfile: MediumTimeProfile
    {
        public override int TimeRangeStepSize
        {
            get
            {
                return 15;
            }
        }

        public override int TimeZonesCountMax
        {
            get
            {
                return 12;
            }
        }
    }
}
