/*
 * Builds SQL Server commands that update media in bulk, one command per group that Split(1000)
 * yields. IDs are written into the SQL text as an @mediaIds table variable or as VALUES or IN
 * lists, while new values and the owner type go in as parameters. Plain column updates target the
 * Medium table. Time-profile updates target the access profiles of owner type Medium that are
 * assigned to the media. Changes to profile assignments end with a recalculation of the medium's
 * OccupiedBlocks. The commands have no connection, so the caller executes them.
 */
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.AccessProfiles;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media.Helpers
{
	/// <summary>
	/// This is used inside the <see cref="MediaRepository"/> parent class as helpers, also a <see cref="MediumUnitOfWork.BulkUpdate"/>
	/// <inheritdoc cref="BulkUpdate(string, object, IEnumerable{int})"/>
	/// <inheritdoc cref="BulkUpdateTimeProfile(int?, IEnumerable{int})"/>
	/// </summary>
	internal static class MediumBulkUpdate
	{
		private const string TableVariable = @"
DECLARE @mediaIds TABLE (MediumId int);
INSERT INTO @mediaIds
VALUES {0};
";

		/// <summary>
		/// Is here to handle how the sql bulk update is working
		/// </summary>
		/// <param name="modelPropertyName">The name of the property that we want to change</param>
		/// <param name="newValue">The new value</param>
		/// <param name="ids">The ids to update</param>
		public static SqlCommand[] BulkUpdate(string modelPropertyName, object newValue, IEnumerable<int> ids)
		{
			// The model property name is mapped to a column name, which goes into the SQL text in
			// brackets. Only the new value is sent as a parameter.
			var columnName = Contexts.Mappings.Media.MediumDbMapping.DbColumnName(modelPropertyName);
			return CreateDbCommands(columnName, newValue, ids);
		}

		public static SqlCommand[] BulkUpdateTimeProfile(int? timeProfileId, IEnumerable<int> ids)
		{
			return ids.ToArray().Split(1000)
								.Select(mediaIds =>
								{
									return CreateTimeProfileUpdateCommand(mediaIds.ToArray(), timeProfileId);
								}).ToArray();
		}


		/// <summary>
		/// Each group becomes an INSERT of (profile, medium) rows followed by the capacity
		/// recalculation.
		/// </summary>
		public static SqlCommand[] AccessProfilesBulkInsert(int focusProMediumId, int[] accessProfileIds)
		{
			return accessProfileIds.Split(1000)
									.Select(ch =>
									{
										return CreateAccessProfilesInsertCommand(focusProMediumId, ch);
									}).ToArray();
		}

		public static SqlCommand[] AccessProfilesBulkDelete(int focusProMediumId, int[] accessProfileIds)
		{
			return accessProfileIds.Split(1000)
									.Select(ch =>
									{
										return CreateAccessProfilesDeleteCommand(focusProMediumId, ch);
									}).ToArray();
		}


		private static SqlCommand[] CreateDbCommands(string dbColumnName, object newValue, IEnumerable<int> ids)
		{
			return ids.ToArray().Split(1000)
								.Select(mediaIds =>
								{
									return CreateUpdateCommand(mediaIds.ToArray(), dbColumnName, newValue);
								}).ToArray();
		}



		private static SqlCommand CreateUpdateCommand(int[] mediaIds, string dbColumn, object newValue)
		{
			var valuesString = string.Join(",", mediaIds.Select(c => $"({c})").ToArray());
			var table = string.Format(TableVariable, valuesString);
			// Every listed medium gets the same @value in column dbColumn. IDs with no Medium row
			// join to nothing and are skipped.
			var query = table + $"UPDATE M SET M.[{dbColumn}] = @value FROM [Media].[Medium] M JOIN @mediaIds MID on M.[Id] = MID.[MediumId];";
			var sqlCommand = new SqlCommand(query)
			{
				Parameters =
				{
					ParameterHelper.CreateSqlParameter("@value", newValue), // do not parametrize table or columns
				},
			};

			return sqlCommand;
		}

		private static SqlCommand CreateTimeProfileUpdateCommand(int[] mediaIds, int? timeProfileId)
		{
			var valuesString = string.Join(",", mediaIds.Select(c => $"({c})").ToArray());
			var table = string.Format(TableVariable, valuesString);
			// This changes the time profile on the Medium-owned profiles assigned to the listed
			// media, not on the Medium rows themselves. A medium with no such profile is left
			// unchanged.
			var query = table + $@"UPDATE AP 
SET AP.[{AccessProfileMapping.MediumTimeProfileId}] = @value 
FROM [{AccessProfileCommon.Schema}].[{AccessProfileMapping.AccessProfileTable}] AP
JOIN [{AccessProfileCommon.Schema}].[{AccessProfileMapping.AssignedMediaTable}] APM ON AP.[{AccessProfileMapping.Id}] = APM.[{AccessProfileMapping.AssignedMediaAccessProfileId}] AND AP.[{AccessProfileMapping.OwnerTypeId}] = @ownerTypeId
JOIN @mediaIds MID on APM.[{AccessProfileMapping.AssignedMediaMediumId}] = MID.[MediumId];";
			var sqlCommand = new SqlCommand(query)
			{
				Parameters =
				{
					ParameterHelper.CreateSqlParameter("@value", timeProfileId, System.Data.DbType.Int32), // do not parametrize table or columns
					ParameterHelper.CreateSqlParameter("@ownerTypeId", AccessProfileOwnerType.Medium, DbType.Int32)
				}
			};
			return sqlCommand;
		}

		private static SqlCommand CreateAccessProfilesInsertCommand(int focusProMediumId, IEnumerable<int> ids)
		{
			// For IDs {3, 7} and medium 12 this gives "(3, 12),(7, 12)", with the profile first to
			// match the column list.
			var insertValuesString = string.Join(",", ids.Select(Id => $"({Id}, {focusProMediumId})").ToArray());
			var insertSqlStatement = $"INSERT INTO [{AccessProfileCommon.Schema}].[{AccessProfileMapping.AssignedMediaTable}] ({AccessProfileMapping.AssignedMediaAccessProfileId}, {AccessProfileMapping.AssignedMediaMediumId}) VALUES {insertValuesString}";
			var updateSqlStatement = CreateOccupiedBlocksUpdateStatement(focusProMediumId);
			// The recalculation runs after the INSERT in the same batch, so its sum includes the
			// rows just added. With several groups, each command recomputes the full sum, so the
			// last one leaves the total for all of them.
			var sqlStatement = string.Join(";", insertSqlStatement, updateSqlStatement);
			var sqlCommand = new SqlCommand(sqlStatement);

			return sqlCommand;
		}

		private static SqlCommand CreateAccessProfilesDeleteCommand(int focusProMediumId, IEnumerable<int> ids)
		{
			// Invariant culture keeps the text of each ID, such as a minus sign, independent of
			// the thread's culture.
			var StringIds = string.Join(",", ids.Select(id => id.ToString(System.Globalization.CultureInfo.InvariantCulture)).ToArray());
			// The medium condition limits the delete to this medium's assignments. Profile IDs not
			// assigned to it match nothing.
			var deleteSqlStatement = $"DELETE FROM [{AccessProfileCommon.Schema}].[{AccessProfileMapping.AssignedMediaTable}] WHERE [{AccessProfileMapping.AssignedMediaMediumId}] = {focusProMediumId} AND [{AccessProfileMapping.AssignedMediaAccessProfileId}] IN ({StringIds})";
			var updateSqlStatement = CreateOccupiedBlocksUpdateStatement(focusProMediumId);
			// As with the insert, the recalculation follows the DELETE, so the sum no longer
			// counts the removed profiles.
			var sqlStatement = string.Join(";", deleteSqlStatement, updateSqlStatement);
			var sqlCommand = new SqlCommand(sqlStatement);

			return sqlCommand;
		}

		private static string CreateOccupiedBlocksUpdateStatement(int focusProMediumId)
		{
			// OccupiedBlocks becomes the sum of BlockSize over all profile IDs assigned to the medium,
			// after an insert as after a delete. ISNULL turns an empty sum into 0. For example, IDs 3
			// and 7 with BlockSize 2 and 5 give 7.
			return $@"UPDATE [Media].[MediumCapacity] 
                SET OccupiedBlocks = ISNULL((SELECT SUM(AP.BlockSize) from [AccessProfiles].[AccessProfile] as AP where AP.Id in (SELECT APM.[{AccessProfileMapping.AssignedMediaAccessProfileId}] FROM [{AccessProfileCommon.Schema}].[{AccessProfileMapping.AssignedMediaTable}] AS APM WHERE APM.[{AccessProfileMapping.AssignedMediaMediumId}] = {focusProMediumId})), 0)
                FROM [Media].[MediumCapacity] AS C
                JOIN [Media].[Medium] AS M ON M.MediumCapacityId = C.Id
                WHERE M.ID = {focusProMediumId}";
		}
	}
}
