/*
 * Builds SQL commands that link one electronic component to many door groups or remove those
 * links. Ids are cut into chunks of 1000, and each chunk yields one command. The commands are
 * returned to the caller unexecuted. Insert writes a multi-row VALUES list, while delete first
 * loads the chunk into a table variable and joins against it. The component id is passed as a
 * parameter, and door group ids are written into the SQL text as integers.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Components.Helpers
{
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;

    using GalleTec.Utility.Core.Collections;
    using ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.Components;
    using ObroRio.EasyAccess.Data.Model.Components;

    internal static class DoorGroupsBulkOperations
    {
        #region CONSTANTS

        /// <summary>
        /// The {0} placeholder receives the comma-joined "(id)" rows, so the declared table holds
        /// one row per door group id.
        /// </summary>
        private const string TableVariable = @"
DECLARE @doorGroupIds TABLE (DoorGroupId int);
INSERT INTO @doorGroupIds
VALUES {0};
";

        #endregion

        #region PUBLIC METHODS

        public static SqlCommand[] DoorGroupsBulkInsert(int electronicComponentId, int[] doorGroupIds)
        {
            // SQL Server accepts at most 1000 rows in one INSERT VALUES list, which is why chunks
            // stop at 1000. For ids 7 and 9 the list becomes "(@componentId, 7),(@componentId,
            // 9)".
            return doorGroupIds.Split(1000).Select(ch =>
            {
                var values = ch.Select(d => $"(@componentId, {d})").ToArray();
                var joinedValues = string.Join(",", values);

                string query =
                    $"INSERT INTO [{ComponentCommon.Schema}].[{DoorGroupDbMapping.ElectronicComponentsTable}] " +
                    $"([{DoorGroupDbMapping.ElectronicComponentsComponentId}], [{DoorGroupDbMapping.ElectronicComponentsDoorGroupId}]) " +
                    $"VALUES {joinedValues}";

                var command = new SqlCommand(query);
                // Every row refers to this one parameter, so a command carries a single parameter
                // however many rows it inserts.
                command.Parameters.Add(ParameterHelper.CreateSqlParameter("@componentId", electronicComponentId, DbType.Int32));

                return command;
            }).ToArray();
        }

        public static SqlCommand[] DoorGroupsBulkDelete(int electronicComponentId, int[] doorGroupIds)
        {
            return doorGroupIds.Split(1000)
                               .Select(ch => CreateAssignedDoorGroupsDeleteCommand(electronicComponentId, ch.ToArray()))
                               .ToArray();
        }

        #endregion

        #region PRIVATE METHODS

        private static string DoorGroupIdsTableVariable(int[] doorGroupIds)
        {
            var values = doorGroupIds.Select(m => $"({m})").ToArray();
            var joinedValues = string.Join(",", values);
            // For ids 4 and 5 the template's VALUES line becomes "(4),(5)".
            return string.Format(TableVariable, joinedValues);
        }

        private static SqlCommand CreateAssignedDoorGroupsDeleteCommand(int electronicComponentId, int[] mediaIdsChunk)
        {
            // The table variable declaration is prepended so that the DELETE can join on it within
            // the same batch. A row is removed only when its component id equals @componentId and
            // its door group id appears in the chunk.
            string query =
                 DoorGroupIdsTableVariable(mediaIdsChunk) +
                $@"
DELETE DC FROM [{ComponentCommon.Schema}].[{DoorGroupDbMapping.ElectronicComponentsTable}] DC
JOIN @doorGroupIds D ON DC.[{DoorGroupDbMapping.ElectronicComponentsComponentId}] = @componentId AND DC.[{DoorGroupDbMapping.ElectronicComponentsDoorGroupId}] = D.DoorGroupId";

            var command = new SqlCommand(query)
            {
                Parameters =
                {
                    ParameterHelper.CreateSqlParameter("@componentId", electronicComponentId, DbType.Int32)
                }
            };

            return command;
        }

        #endregion
    }
}
