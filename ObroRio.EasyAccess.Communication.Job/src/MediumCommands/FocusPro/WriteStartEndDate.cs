using System;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro
{
	/// <summary>
	/// Represents a command for writing start and end date information into the medium.
	/// </summary>
	public class WriteStartEndDate : MediumCommand
	{
		/// <summary>
		/// Constructor for the <see cref="WriteStartEndDate"/> class.
		/// </summary>
		/// <param name="startDate">The start <see cref="ActivableDate"/>.</param>
		/// <param name="endDate">The end <see cref="ActivableDate"/>.</param>
		public WriteStartEndDate(ActivableDate startDate, ActivableDate endDate)
		{
			Writer.Write((int)FocusProMediumCommandCode.WriteStartEndDate, 8);
			SetStartEndDate(startDate, endDate);
		}

		private void SetStartEndDate(ActivableDate startDate, ActivableDate endDate)
		{
		    Writer.Write((int) SegmentDataIdentifier.ValidityPeriod, 8);

		    Writer.Write(startDate.IsActive ?? false);
		    DateTime start = startDate.Date ?? new DateTime(2000, 1, 1);
			Writer.Write(start.Day, 8);
			Writer.Write(start.Month, 8);
			Writer.Write(start.Year - 2000, 8);
			Writer.Write(endDate.IsActive ?? false);
            DateTime end = endDate.Date ?? new DateTime(2050, 1, 1);
			Writer.Write(end.Day, 8);
			Writer.Write(end.Month, 8);
			Writer.Write(end.Year - 2000, 8);
		}
	}
}
