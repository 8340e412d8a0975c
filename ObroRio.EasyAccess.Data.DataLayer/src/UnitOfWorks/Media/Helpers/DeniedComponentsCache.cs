/*
 * Collects, per medium ID, the component IDs to deny and to undeny, and flattens them into the
 * MediumComponentPair arrays that DeniedMediaBulkInsert and DeniedMediaBulkDelete take.
 */
using System.Collections.Generic;
using System.Linq;

namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media.Helpers
{
	/// <summary>
	/// This is used inside the <see cref="MediaRepository"/> parent class as helper
	/// </summary>
	internal class DeniedComponentsCache
	{
		/// <summary>
		/// Both dictionaries are keyed by medium ID, and Dictionary.Add throws on a repeated key,
		/// so each medium can be recorded only once per dictionary until Clear.
		/// </summary>
		private readonly Dictionary<int, int[]> toDenyComponents = new Dictionary<int, int[]>();
		private readonly Dictionary<int, int[]> toUndenyComponents = new Dictionary<int, int[]>();

		public void AddDeniedComponents(int mediumId, int[] componentIds)
		{
			toDenyComponents.Add(mediumId, componentIds);
		}

		public void RemoveDeniedComponents(int mediumId, int[] componentIds)
		{
			toUndenyComponents.Add(mediumId, componentIds);
		}

		public MediumComponentPair[] GetFlatComponentsToDeny()
		{
			// Medium 2 with [5, 6] flattens to the pairs (2, 5) and (2, 6).
			return toDenyComponents.SelectMany(d => d.Value.Select(v => new MediumComponentPair { MediumId = d.Key, ComponentId = v })).ToArray();
		}

		public MediumComponentPair[] GetFlatComponentsToUnDeny()
		{
			return toUndenyComponents.SelectMany(d => d.Value.Select(v => new MediumComponentPair { MediumId = d.Key, ComponentId = v })).ToArray();
		}

		public void Clear()
		{
			toDenyComponents.Clear();
			toUndenyComponents.Clear();
		}
	}

	internal class MediumComponentPair
	{
		public int MediumId { get; set; }

		public int ComponentId { get; set; }
	}
}
