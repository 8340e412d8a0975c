namespace ObroRio.EasyAccess.Data.Model.TimeProfiles
{
	/// <summary>
	/// Ids must match the stored code table rows.
	/// </summary>
	public class TimeZoneState : LocalizationKeyCodeTable
	{
		public const int Inactive = 1;

		public const int ToBeDefined = 2;

		public const int Forbidden = 3;

		public const int Limited = 4;

		public const int Unlimited = 5;

		/// <summary>
		/// The name the time profile editor gives a free slot, which is stored as Inactive; not a
		/// constant, so the code table keeps one row and one name for id 1.
		/// </summary>
		public static readonly int Undefined = Inactive;

		/// <summary>
		/// Lower values sort first; Inactive and unknown ids fall to 70, between Limited and
		/// Unlimited.
		/// </summary>
		public static int SortIndex(int timeZoneState)
		{
			switch (timeZoneState)
			{
				case Forbidden:
					return 10;

				case Limited:
					return 20;

				case Unlimited:
					return 90;

				case ToBeDefined:
					return 99;

				default:
					return 70;
			}
		}
	}
}
