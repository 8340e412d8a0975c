/*
 * Builds lookup tables from modification type to applier for the Standard focus. One
 * AllowedMediaModificationApplier serves both allowed-media types, and one group applier serves
 * fifteen setting types: dates, LED mode, limits, logging, error access, calendar, freepass mode
 * and time profile. Each call creates new applier instances and a new dictionary, so separate
 * calls share no appliers.
 */
namespace ObroRio.EasyAccess.Data.WriteStore.Components.Standard
{
	using System.Collections.Generic;
	using ObroRio.EasyAccess.Data.WriteStore.Appliers.Components;
	using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;

	/// <summary>
	/// Creates modifications appliers for the Standard focus.
	/// </summary>
	public class StandardModificationApplierFactory : IStandardModificationApplierFactory
	{
		/// <summary>
		/// Only AddAllowedMedia and RemoveAllowedMedia are keys here, so looking up a type such as
		/// AddDeniedMedia with the indexer throws KeyNotFoundException.
		/// </summary>
		public IDictionary<ElectronicComponentModificationType, IElectronicComponentModificationApplier> CreateApplier()
		{
			var mediumAccessApplier =
				new AllowedMediaModificationApplier();

			return new Dictionary<ElectronicComponentModificationType, IElectronicComponentModificationApplier>
			{
				{ ElectronicComponentModificationType.AddAllowedMedia, mediumAccessApplier },
				{ ElectronicComponentModificationType.RemoveAllowedMedia, mediumAccessApplier },
			};
		}

		public IDictionary<ElectronicComponentModificationType, IElectronicComponentGroupModificationApplier> CreateGroupApplier()
		{
			// A single instance is mapped to all fifteen keys, so every group setting type in one
			// dictionary goes through the same applier object.
			var groupApplier = new ElectronicComponentGroupModificationApplier();

			return new Dictionary<ElectronicComponentModificationType, IElectronicComponentGroupModificationApplier>
			{
				{ ElectronicComponentModificationType.StartDate, groupApplier },
				{ ElectronicComponentModificationType.StartDateActive, groupApplier },
				{ ElectronicComponentModificationType.EndDate, groupApplier },
				{ ElectronicComponentModificationType.EndDateActive, groupApplier },
				{ ElectronicComponentModificationType.OperationModeLed, groupApplier },
				{ ElectronicComponentModificationType.TransactionLimit, groupApplier },
				{ ElectronicComponentModificationType.WriteTransactionOnMedium, groupApplier },
				{ ElectronicComponentModificationType.LogBatteryStatus, groupApplier },
				{ ElectronicComponentModificationType.LogBatteryStatusCount, groupApplier },
				{ ElectronicComponentModificationType.LogTransactions, groupApplier },
				{ ElectronicComponentModificationType.LogTransactionsCount, groupApplier },
				{ ElectronicComponentModificationType.AllowAccessOnError, groupApplier },
				{ ElectronicComponentModificationType.Calendar, groupApplier },
				{ ElectronicComponentModificationType.FreepassMode, groupApplier },
				{ ElectronicComponentModificationType.TimeProfile, groupApplier },
			};
		}
	}
}
