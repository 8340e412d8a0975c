/*
 * Overrides the medium time profile limits so that TimeRangeStepSize is 1 and TimeZonesCountMax is
 * 9.
 */
namespace ObroRio.EasyAccess.Data.Model.TimeProfiles.StandardAndFocus
{
	public class StandardAndFocusMediumTimeProfile : MediumTimeProfile
	{
		public override int TimeRangeStepSize
		{
			get
			{
				return 1;
			}
		}

		public override int TimeZonesCountMax
		{
			get
			{
				return 9;
			}
		}
	}
}
