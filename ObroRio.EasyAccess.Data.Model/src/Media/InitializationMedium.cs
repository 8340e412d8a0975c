/*
 * Adds three integer counts to an electronic medium, plus a collection of
 * InitializationMediumResult rows, each of which names its medium by MediumId.
 */
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Data.Model.Media
{
	public class InitializationMedium : ElectronicMediumBase, IInitializationMedium
	{
		public int NumberSc { get; set; }

		public int FirstSc { get; set; }

		public int NumberOfInitialized { get; set; }

		public ICollection<InitializationMediumResult> InitializationResults { get; set; }
	}
}
