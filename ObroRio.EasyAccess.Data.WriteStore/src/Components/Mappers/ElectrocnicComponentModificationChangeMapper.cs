/*
 * Translates each kind of electronic-component modification into the change type that records it,
 * using a fixed lookup built once in the static constructor. The add and remove pairs for allowed
 * media, denied media and door groups each share one change type, so the change type alone does
 * not tell an addition from a removal. The only public method is a read-only lookup into that
 * table.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;

namespace ObroRio.EasyAccess.Data.WriteStore.Components.Mappers
{
	internal static class ElectrocnicComponentModificationChangeMapper
	{
		/// <summary>
		/// Written only in the static constructor; afterwards it is only read by MapToChangeType.
		/// </summary>
		private static readonly Dictionary<ElectronicComponentModificationType, ChangeType> Map;

		static ElectrocnicComponentModificationChangeMapper()
		{
			// Each key appears once; a repeated key here would make the initializer throw inside
			// the static constructor, and the type would then fail with a
			// TypeInitializationException on first use.
			Map = new Dictionary<ElectronicComponentModificationType, ChangeType>()
			{
				{ ElectronicComponentModificationType.StartDate, ChangeType.Component_StartDate },
				{ ElectronicComponentModificationType.StartDateActive, ChangeType.Component_StartDateActive },
				{ ElectronicComponentModificationType.EndDate, ChangeType.Component_EndDate },
				{ ElectronicComponentModificationType.EndDateActive, ChangeType.Component_EndDateActive },
				{ ElectronicComponentModificationType.Calendar, ChangeType.Component_Calendar },
				{ ElectronicComponentModificationType.FreepassMode, ChangeType.Component_FreepassMode },
				{ ElectronicComponentModificationType.TimeProfile, ChangeType.Component_TimeProfile },
				{ ElectronicComponentModificationType.TransactionLimit, ChangeType.Component_TransactionLimit },
				{ ElectronicComponentModificationType.OperationModeLed, ChangeType.Component_OperationModeLed },
				{ ElectronicComponentModificationType.LogBatteryStatus, ChangeType.Component_SeaNet_RecordBatteryWarnings },
				{ ElectronicComponentModificationType.LogBatteryStatusCount, ChangeType.Component_SeaNet_TransmitWarningsCount },
				{ ElectronicComponentModificationType.LogTransactions, ChangeType.Component_SeaNet_RecordTransactions },
				{ ElectronicComponentModificationType.LogTransactionsCount, ChangeType.Component_SeaNet_TransmitTransactionsCount },
				{ ElectronicComponentModificationType.AllowAccessOnError, ChangeType.Component_SeaNet_AllowAccessOnError },
				{ ElectronicComponentModificationType.AddAllowedMedia, ChangeType.Component_AllowedMedia },
				{ ElectronicComponentModificationType.RemoveAllowedMedia, ChangeType.Component_AllowedMedia },
				{ ElectronicComponentModificationType.WriteTransactionOnMedium, ChangeType.Component_WriteTransactionsToMedia },
				{ ElectronicComponentModificationType.AddDeniedMedia, ChangeType.Component_DeniedMedia },
				{ ElectronicComponentModificationType.RemoveDeniedMedia, ChangeType.Component_DeniedMedia },
				{ ElectronicComponentModificationType.SoundSignaling, ChangeType.Component_SoundSignaling },
				{ ElectronicComponentModificationType.BatteryOffStatus, ChangeType.Component_BatteryOffStatus },
				{ ElectronicComponentModificationType.VisualSignaling, ChangeType.Component_VisualSignaling },
				{ ElectronicComponentModificationType.ValidationMode, ChangeType.Component_ValidationMode },
				{ ElectronicComponentModificationType.AddDoorGroup, ChangeType.Component_DoorGroups },
				{ ElectronicComponentModificationType.RemoveDoorGroup, ChangeType.Component_DoorGroups }
			};
		}

		/// <summary>
		/// A type without an entry yields ChangeType.No_Change rather than throwing, and the change
		/// generator records nothing for it.
		/// </summary>
		public static ChangeType MapToChangeType(ElectronicComponentModificationType modificationType)
		{
			// The check keeps the indexer below from throwing KeyNotFoundException for an unmapped
			// value. For example, LogBatteryStatus returns Component_SeaNet_RecordBatteryWarnings,
			// and AddDoorGroup and RemoveDoorGroup both return Component_DoorGroups.
			if (!Map.ContainsKey(modificationType))
				return ChangeType.No_Change;

			return Map[modificationType];
		}

	}
}
