using System.Collections.Generic;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;

namespace ObroRio.EasyAccess.Data.WriteStore.Components.Mappers
{
	/// <summary>
	/// Translates a component modification type into the change type recorded for transfer to the
	/// hardware. Add and remove variants of allowed media, denied media and door groups share one
	/// change type, so the recorded change does not tell the direction.
	/// </summary>
	internal static class ElectrocnicComponentModificationChangeMapper
	{
		/// <summary>
		/// Filled once in the static constructor and only read afterwards, so concurrent lookups
		/// need no locking.
		/// </summary>
		private static readonly Dictionary<ElectronicComponentModificationType, ChangeType> Map;

		static ElectrocnicComponentModificationChangeMapper()
		{
			Map = new Dictionary<ElectronicComponentModificationType, ChangeType>()
			{
				{ ElectronicComponentModificationType.StartDate, ChangeType.ElectronicComponentStartDate },
				{ ElectronicComponentModificationType.StartDateActive, ChangeType.ElectronicComponentStartDateActive },
				{ ElectronicComponentModificationType.EndDate, ChangeType.ElectronicComponentEndDate },
				{ ElectronicComponentModificationType.EndDateActive, ChangeType.ElectronicComponentEndDateActive },
				{ ElectronicComponentModificationType.Calendar, ChangeType.RGMComponentCalendar },
				{ ElectronicComponentModificationType.FreepassMode, ChangeType.ReleaseComponentMode },
				{ ElectronicComponentModificationType.TimeProfile, ChangeType.RGMComponentProfileIndex },
				{ ElectronicComponentModificationType.TransactionLimit, ChangeType.ElectronicComponentTransactionlimit },
				{ ElectronicComponentModificationType.OperationModeLed, ChangeType.OperationModeLed },
				{ ElectronicComponentModificationType.LogBatteryStatus, ChangeType.LogBatteryStatus },
				{ ElectronicComponentModificationType.LogBatteryStatusCount, ChangeType.LogBatteryVoltageMeasurementCountMaximum },
				{ ElectronicComponentModificationType.LogTransactions, ChangeType.LogTransactions },
				{ ElectronicComponentModificationType.LogTransactionsCount, ChangeType.LogTransactionsCountMaximum },
				{ ElectronicComponentModificationType.AllowAccessOnError, ChangeType.RGMComponentMode },
				{ ElectronicComponentModificationType.AddAllowedMedia, ChangeType.ElectronicComponentMedium },
				{ ElectronicComponentModificationType.RemoveAllowedMedia, ChangeType.ElectronicComponentMedium },
				{ ElectronicComponentModificationType.WriteTransactionOnMedium, ChangeType.WriteTransactionOnMedium },
				{ ElectronicComponentModificationType.AddDeniedMedia, ChangeType.ElectronicComponentDeniedMedium },
				{ ElectronicComponentModificationType.RemoveDeniedMedia, ChangeType.ElectronicComponentDeniedMedium },
				{ ElectronicComponentModificationType.SoundSignaling, ChangeType.ElectronicComponentSoundSignaling },
				{ ElectronicComponentModificationType.BatteryOffStatus, ChangeType.BatteryOffStatus },
				{ ElectronicComponentModificationType.VisualSignaling, ChangeType.ElectronicComponentVisualSignaling },
				{ ElectronicComponentModificationType.ValidationMode, ChangeType.ValidationMode },
				{ ElectronicComponentModificationType.AddDoorGroup, ChangeType.ElectronicComponentDoordGroup },
				{ ElectronicComponentModificationType.RemoveDoorGroup, ChangeType.ElectronicComponentDoordGroup }
			};
		}

		/// <summary>
		/// A type without an entry yields ChangeType.Unchanged rather than throwing. A new
		/// modification type that is not added here is therefore silently recorded as unchanged.
		/// </summary>
		public static ChangeType MapToChangeType(ElectronicComponentModificationType modificationType)
		{
			if (!Map.ContainsKey(modificationType))
				return ChangeType.Unchanged;

			return Map[modificationType];
		}

	}
}
