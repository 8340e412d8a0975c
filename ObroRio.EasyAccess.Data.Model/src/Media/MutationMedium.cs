/*
 * Adds a used-capacity count and an optional last synchronization time to an electronic medium.
 */
using System;

namespace ObroRio.EasyAccess.Data.Model.Media
{
	public class MutationMedium : ElectronicMediumBase, IMutationMedium
	{
		public int CapacityUsed { get; set; }

		/// <inheritdoc />
		public DateTime? LastSynchronization { get; set; }
	}
}
