using System;

namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro
{
    /// <summary>
    /// Represents a command for writing the plan number into a <see cref="Data.Model.Media.ElectronicMediumBase"/>.
    /// </summary>
    public class WriteJobNumber : MediumCommand
	{
		/// <summary>
		/// Constructor for the <see cref="WriteJobNumber"/> class.
		/// </summary>
		public WriteJobNumber()
		{
			Writer.Write((int)FocusProMediumCommandCode.WriteMutationNumber, 8);
		}

		/// <summary>
		/// Adds a mutation number to this command.
		/// </summary>
		/// <param name="mutationNumber">The mutation number of the <see cref="Data.Model.Media.ElectronicMediumBase"/>.</param>
		public void SetMutationNumber(int mutationNumber)
		{
			if (mutationNumber < 0 || mutationNumber > 65535)
			{
				throw new ArgumentOutOfRangeException(nameof(mutationNumber));
			}

			Writer.Write(mutationNumber, 16);
		}
	}
}
