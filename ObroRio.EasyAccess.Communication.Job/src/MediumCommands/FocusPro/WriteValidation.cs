using System;

namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro
{
	/// <summary>
	/// Represents a command for writing validation data into a <see cref="Data.Model.Media.ElectronicMediumBase"/>.
	/// </summary>
	public class WriteValidation : MediumCommand
	{
		/// <summary>
		/// Constructor for the <see cref="WriteValidation"/> class.
		/// </summary>
		/// <param name="validationDate">The date of validation.</param>
		/// <param name="validationDistance">The validation distance in days.</param>
		public WriteValidation(DateTime validationDate, int validationDistance)
		{
			Writer.Write((int)FocusProMediumCommandCode.WriteValidation, 8);
			if (validationDistance < 1 || validationDistance > 500)
			{
				throw new ArgumentOutOfRangeException(nameof(validationDistance));
			}

			Writer.Write(validationDate.Day, 8);
			Writer.Write(validationDate.Month, 8);
			Writer.Write(validationDate.Year - 2000, 8);
			Writer.Write(validationDistance, 16);
		}
	}
}
