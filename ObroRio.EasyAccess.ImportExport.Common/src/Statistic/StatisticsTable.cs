/*
 * Builds plain-text, column-aligned summary tables of per-object counts for import, delete,
 * export, backup and restore runs. A factory method picks the columns, each pairing a localized
 * header with a getter on StatisticRow. Column widths are measured from the data once, either by
 * an explicit SetTableMargins call or on the first GetTable call, and are then reused by later
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObroRio.EasyAccess.Common.Localization.Presentation.Backup;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.Export;
using ObroRio.EasyAccess.Common.Localization.Presentation.Import;
using ObroRio.EasyAccess.Common.Localization.Presentation.Restore;

namespace ObroRio.EasyAccess.ImportExport.Common.Statistic
{
	public class StatisticsTable
	{
		/// <summary>
		/// Extra spaces added after the widest entry of each padded column.
		/// </summary>
		private const int TabLength = 5;

		private readonly ColumnDefinition[] columns;
		/// <summary>
		/// These stay zero until SetTableMargins runs, and GetTable treats a zero first width as
		/// the signal to measure.
		/// </summary>
		private readonly int[] columnWidths;

		private static readonly ColumnDefinition LabelColumn = new ColumnDefinition(
			CommonStrings.Object,
			r => r.Name);

		private StatisticsTable(params ColumnDefinition[] columns)
		{
			this.columns = columns;
			columnWidths = new int[columns.Length];
		}

		public static StatisticsTable CreateForImport()
		{
			return new StatisticsTable(
				LabelColumn,
				new ColumnDefinition(ImportStrings.ImportedRecordsHeader, r => r.SuccessfulCount),
				new ColumnDefinition(ImportStrings.NotImportedRecordsHeader, r => r.FailedCount));
		}

		public static StatisticsTable CreateForImportDelete(StatisticsTable importTable)
		{
			var deleteTable = new StatisticsTable(
				LabelColumn,
				new ColumnDefinition(ImportStrings.DeletedRecordsHeader, r => r.SuccessfulDeleteCount),
				new ColumnDefinition(ImportStrings.NotDeletedRecordsHeader, r => r.FailedDeleteCount));
			// Copies the import table's widths so the delete table lines up with it. If the import
			// table has not been measured yet, the copied widths are zeros and GetTable measures
			// the delete table itself.
			Array.Copy(importTable.columnWidths, deleteTable.columnWidths, deleteTable.columnWidths.Length);
			return deleteTable;
		}

		public static StatisticsTable CreateForExport()
		{
			return
				new StatisticsTable(LabelColumn,
				                    new ColumnDefinition(ExportStrings.ExportedRecordsHeader, r => r.SuccessfulCount));
		}

		public static StatisticsTable CreateForBackup()
		{
			return new StatisticsTable(
				LabelColumn,
				new ColumnDefinition(BackupStrings.BackupRecordsHeader, r => r.SuccessfulCount));
		}

		public static StatisticsTable CreateForRestore()
		{
			return new StatisticsTable(
				LabelColumn,
				new ColumnDefinition(RestoreStrings.RestoredRecordsHeader, r => r.SuccessfulCount),
				new ColumnDefinition(RestoreStrings.NotRestoredRecordsHeader, r => r.FailedCount));
		}

		public void SetTableMargins(ICollection<StatisticRow> statistics)
		{
			// Skips the last column, which is never padded. Example: a header of length 8 and a
			// longest value of 3 characters give a width of 8 + 5 = 13. Max over an empty
			// collection throws InvalidOperationException.
			for (var i = 0; i < columns.Length - 1; i++)
			{
				columnWidths[i] = Math.Max(columns[i].Header.Length,
				                           statistics.Select(r => columns[i].GetValue(r).Length).Max()) + TabLength;
			}
		}

		public string GetTable(ICollection<StatisticRow> statistics, bool withHeader = true)
		{
			if (columnWidths[0] == 0) SetTableMargins(statistics);

			var sb = new StringBuilder();

			if (withHeader) AppendRow(sb, cd => cd.Header);

			foreach (var row in statistics)
			{
				AppendRow(sb, cd => cd.GetValue(row));
			}

			return sb.ToString();
		}

		private void AppendRow(StringBuilder builder, Func<ColumnDefinition, string> getter)
		{
			var i = 0;
			// The loop leaves i on the last column, which is written unpadded and ends the line.
			for (; i < columns.Length - 1; i++)
			{
				builder.Append(getter(columns[i]).PadRight(columnWidths[i]));
			}
			builder.AppendLine(getter(columns[i]));
		}

		private class ColumnDefinition
		{
			private readonly Func<StatisticRow, string> getter;
			
			public string Header { get; }

			/// <summary>
			/// Counts are formatted with the invariant culture, so the text is the same under any
			/// current culture.
			/// </summary>
			public ColumnDefinition(string header, Func<StatisticRow, int> getter)
				: this(header, r => getter(r).ToString(System.Globalization.CultureInfo.InvariantCulture))
			{
			}

			public ColumnDefinition(string header, Func<StatisticRow, string> getter)
			{
				this.getter = getter;
				Header = header;
			}

			public string GetValue(StatisticRow row)
			{
				return getter(row);
			}
		}
	}
}
