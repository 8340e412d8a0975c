/*
 * Builds SQL Server commands, without running them, that change a medium's component permissions
 * in batches. Each public method groups its input with Split(1000), and a private builder turns
 * each group into one SqlCommand. IDs are written into the SQL text as table variables or VALUES
 * lists, while the medium ID and owner type go in as parameters that SetAccessProfileVariableQuery
 * and the joins read. The three pairs of methods edit, in turn, the allowed components of the
 * medium's own profile, the medium's assignment to component-owned profiles, and denied-media
 * pairs. The commands have no connection, so the caller must attach one and execute them.
 */
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.AccessProfiles;
using ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.Components;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media.Helpers
{
	/// <summary>
	/// This is used inside the <see cref="MediaRepository"/> parent class as helpers
	/// </summary>
	internal class ComponentsBulkOperations
	{
		private const string TableVariable = @"
DECLARE @componentIds TABLE (ComponentId int);
INSERT INTO @componentIds
VALUES {0};";

		/// <summary>
		/// This has two columns so that a delete can match component and medium together, with the
		/// component first in each row.
		/// </summary>
		private const string DeniedMediaTableVariable = @"
DECLARE @deniedMedia TABLE (ComponentId int, MediumId int);
INSERT INTO @deniedMedia
VALUES {0};";

		/// <summary>
		/// Each group becomes one INSERT. The group size of 1000 matches SQL Server's limit of 1000
		/// rows in one INSERT ... VALUES list.
		/// </summary>
		public static SqlCommand[] ScListComponentsBulkInsert(int focusMediumId, int[] componentIds)
		{
			return componentIds.Split(1000)
								.Select(c =>
								{
									return CreateScListComponentsInsertCommand(focusMediumId, c.ToArray());
								}).ToArray();
		}

		public static SqlCommand[] ScListComponentsBulkDelete(int focusMediumId, int[] componentIds)
		{
			return componentIds.Split(1000)
								.Select(ch =>
								{
									return CreateFocusPhilosophyAllowedComponentsDeleteCommand(focusMediumId, ch.ToArray());
								}).ToArray();
		}

		/// <summary>
		/// For each group, this assigns the medium to every profile of owner type Component that
		/// allows at least one of the group's components.
		/// </summary>
		public static SqlCommand[] AllowedMediumBulkInsert(int standardMediumId, int[] componentIds)
		{
			return componentIds.Split(1000)
								.Select(ch =>
								{
									return CreateStandardPhilosophyAllowedComponentsInsertCommand(standardMediumId, ch.ToArray());
								}).ToArray();
		}

		public static SqlCommand[] AllowedMediumBulkDelete(int standardMediumId, int[] componentIds)
		{
			return componentIds.Split(1000)
								.Select(ch =>
								{
									return CreateStandardPhilosophyAllowedComponentsDeleteCommand(standardMediumId, ch.ToArray());
								}).ToArray();
		}

		public static SqlCommand[] DeniedMediaBulkInsert(MediumComponentPair[] mediumComponentPairs)
		{
			return mediumComponentPairs.Split(1000)
									.Select(c =>
									{
										return CreateInsertDeniedMediaCommand(c.ToArray());
									}).ToArray();
		}

		/// <summary>
		/// Each group becomes a DELETE that removes only rows where both the component and the
		/// medium of a pair match.
		/// </summary>
		public static SqlCommand[] DeniedMediaBulkDelete(MediumComponentPair[] mediumComponentPairs)
		{
			return mediumComponentPairs.Split(1000)
									.Select(c =>
									{
										return CreateDeleteDeniedMediaCommand(c.ToArray());
									}).ToArray();
		}


		private static SqlCommand CreateScListComponentsInsertCommand(int focusMediumId, int[] componentIds)
		{
			// The lookup runs before the INSERT because the VALUES rows use @accessProfileId. It
			// reads the @mediumId and @ownerTypeId parameters added below.
			var setAccessProfileVariableQuery = SetAccessProfileVariableQuery();
			// For componentIds {4, 7} this gives "(@accessProfileId, 4),(@accessProfileId, 7)", so
			// every row gets the same profile. The array must not be empty, because VALUES with no
			// rows is not valid SQL.
			var valuesString = string.Join(",", componentIds.Select(m => $"(@accessProfileId, {m})").ToArray());
			var insertQuery = $"INSERT INTO [{AccessProfileCommon.Schema}].[{AccessProfileMapping.AllowedComponentsTable}] ([{AccessProfileMapping.AllowedComponentsAccessProfileId}], [{AccessProfileMapping.AllowedComponentsComponentId}]) VALUES {valuesString}";
			var sqlCommand = new SqlCommand(setAccessProfileVariableQuery + insertQuery)
			{
				Parameters =
				{
					ParameterHelper.CreateSqlParameter("@mediumId", focusMediumId, DbType.Int32), // do not parametrize table or columns
					ParameterHelper.CreateSqlParameter("@ownerTypeId", AccessProfileOwnerType.Medium, DbType.Int32)
				}
			};
			return sqlCommand;
		}

		private static SqlCommand CreateFocusPhilosophyAllowedComponentsDeleteCommand(int mediumId, int[] componentIdsChunk)
		{
			// The order is table variable, then profile lookup, then DELETE, because the DELETE
			// joins on both @componentIds and @accessProfileId. If no profile matches,
			// @accessProfileId stays NULL and the equality join removes nothing.
			var query = ComponentIdsTableVariable(componentIdsChunk) + SetAccessProfileVariableQuery() + $@"
DELETE MA 
FROM [{AccessProfileCommon.Schema}].[{AccessProfileMapping.AllowedComponentsTable}] MA
JOIN @componentIds M ON MA.[{AccessProfileMapping.AllowedComponentsAccessProfileId}] = @accessProfileId AND MA.[{AccessProfileMapping.AllowedComponentsComponentId}] = M.ComponentId";
			var sqlCommand = new SqlCommand(query)
			{
				Parameters =
				{
					ParameterHelper.CreateSqlParameter("@mediumId", mediumId, DbType.Int32), // do not parametrize table or columns
					ParameterHelper.CreateSqlParameter("@ownerTypeId", AccessProfileOwnerType.Medium, DbType.Int32)
				}
			};
			return sqlCommand;
		}

		/// <summary>
		/// A profile that allows several of the chunk's components joins once per component. This
		/// means the same (profile, medium) row can be joined more than once, so rows are made
		/// distinct and existing assignments are skipped.
		/// </summary>
		private static SqlCommand CreateStandardPhilosophyAllowedComponentsInsertCommand(int standardMediumId, int[] componentIdsChunk)
		{
			// Example: for chunk {5, 6}, profile 9 of owner type Component allows both components
			// and joins twice, and DISTINCT reduces this to one row (9, @mediumId). If that pair
			// already exists, NOT EXISTS drops it.
			var query = ComponentIdsTableVariable(componentIdsChunk) + $@"INSERT INTO [{AccessProfileCommon.Schema}].[{AccessProfileMapping.AssignedMediaTable}] ({AccessProfileMapping.AssignedMediaAccessProfileId}, {AccessProfileMapping.AssignedMediaMediumId})
Select DISTINCT A.[{AccessProfileMapping.Id}], @mediumId
FROM [{AccessProfileCommon.Schema}].[{AccessProfileMapping.AccessProfileTable}] A
JOIN [{AccessProfileCommon.Schema}].[{AccessProfileMapping.AllowedComponentsTable}] AC on A.[{AccessProfileMapping.Id}] = AC.[{AccessProfileMapping.AllowedComponentsAccessProfileId}] and A.[{AccessProfileMapping.OwnerTypeId}] = @ownerTypeId
JOIN @componentIds C on AC.[{AccessProfileMapping.AllowedComponentsComponentId}] = C.ComponentId
WHERE NOT EXISTS (SELECT 1 FROM [{AccessProfileCommon.Schema}].[{AccessProfileMapping.AssignedMediaTable}] X WHERE X.[{AccessProfileMapping.AssignedMediaAccessProfileId}] = A.[{AccessProfileMapping.Id}] AND X.[{AccessProfileMapping.AssignedMediaMediumId}] = @mediumId)";
			var sqlCommand = new SqlCommand(query)
			{
				Parameters =
				{
					ParameterHelper.CreateSqlParameter("@mediumId", standardMediumId, DbType.Int32), // do not parametrize table or columns
					ParameterHelper.CreateSqlParameter("@ownerTypeId", AccessProfileOwnerType.Component, DbType.Int32)
				}
			};
			return sqlCommand;
		}

		private static SqlCommand CreateStandardPhilosophyAllowedComponentsDeleteCommand(int mediumId, int[] componentIdsChunk)
		{
			// Example: profile 9 allows components 5 and 8. A chunk of {5} removes the (9,
			// @mediumId) assignment even though 8 is not in the chunk. A profile that joins
			// several times still has only its one assignment row deleted.
			var query = ComponentIdsTableVariable(componentIdsChunk) + $@"
DELETE MA 
FROM [{AccessProfileCommon.Schema}].[{AccessProfileMapping.AssignedMediaTable}] MA
JOIN [{AccessProfileCommon.Schema}].[{AccessProfileMapping.AccessProfileTable}] A ON MA.[{AccessProfileMapping.AssignedMediaMediumId}] = @mediumId AND MA.[{AccessProfileMapping.AssignedMediaAccessProfileId}] = A.[{AccessProfileMapping.Id}] AND A.[{AccessProfileMapping.OwnerTypeId}] = @ownerTypeId
JOIN [{AccessProfileCommon.Schema}].[{AccessProfileMapping.AllowedComponentsTable}] AC ON A.[{AccessProfileMapping.Id}] = AC.[{AccessProfileMapping.AllowedComponentsAccessProfileId}]
JOIN @componentIds C ON AC.[{AccessProfileMapping.AllowedComponentsComponentId}] = C.ComponentId";
			var sqlCommand = new SqlCommand(query)
			{
				Parameters =
				{
					ParameterHelper.CreateSqlParameter("@mediumId", mediumId, DbType.Int32), // do not parametrize table or columns
					ParameterHelper.CreateSqlParameter("@ownerTypeId", AccessProfileOwnerType.Component, DbType.Int32)
				}
			};
			return sqlCommand;
		}


		private static SqlCommand CreateInsertDeniedMediaCommand(MediumComponentPair[] chunk)
		{
			// The component comes first to match the column list, so the pair (medium 2, component
			// 5) becomes "(5, 2)". This command has no parameters.
			var valuesString = string.Join(",", chunk.Select(m => $"({m.ComponentId}, {m.MediumId})").ToArray());
			var query = $"INSERT INTO [{ComponentCommon.Schema}].[{ElectronicComponentDbMapping.DeniedMediaTable}] ([{ElectronicComponentDbMapping.DeniedMediaComponentId}], [{ElectronicComponentDbMapping.DeniedMediaMediumId}]) VALUES {valuesString}";
			var sqlCommand = new SqlCommand(query);
			return sqlCommand;
		}

		private static SqlCommand CreateDeleteDeniedMediaCommand(MediumComponentPair[] chunk)
		{
			// A pair with no matching DeniedMedia row removes nothing.
			var query = DeniedMediaIdsTableVariable(chunk) + $@"
DELETE DM 
FROM [{ComponentCommon.Schema}].[{ElectronicComponentDbMapping.DeniedMediaTable}] DM
JOIN @deniedMedia M ON DM.[{ElectronicComponentDbMapping.DeniedMediaComponentId}] = M.ComponentId AND DM.[{ElectronicComponentDbMapping.DeniedMediaMediumId}] = M.MediumId";
			var sqlCommand = new SqlCommand(query);
			return sqlCommand;
		}

		private static string ComponentIdsTableVariable(int[] componentIds)
		{
			var valuesString = string.Join(",", componentIds.Select(c => $"({c})").ToArray());
			return string.Format(TableVariable, valuesString);
		}

		private static string DeniedMediaIdsTableVariable(MediumComponentPair[] pairs)
		{
			var valuesString = string.Join(",", pairs.Select(c => $"({c.ComponentId}, {c.MediumId})").ToArray());
			return string.Format(DeniedMediaTableVariable, valuesString);
		}

		private static string SetAccessProfileVariableQuery()
		{
			return $@"DECLARE @accessProfileId int;
SELECT TOP 1 @accessProfileId = A.[{AccessProfileMapping.Id}]
FROM [{AccessProfileCommon.Schema}].[{AccessProfileMapping.AccessProfileTable}] A
JOIN [{AccessProfileCommon.Schema}].[{AccessProfileMapping.AssignedMediaTable}] AC ON A.[{AccessProfileMapping.Id}] = AC.[{AccessProfileMapping.AssignedMediaAccessProfileId}] and A.OwnerTypeId = @ownerTypeId and AC.[{AccessProfileMapping.AssignedMediaMediumId}] = @mediumId;
";
		}
	}
}
