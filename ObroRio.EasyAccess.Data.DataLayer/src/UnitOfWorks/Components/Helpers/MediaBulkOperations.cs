/*
 * Builds SQL Server commands that add or remove media ids for one electronic component. The ids
 * are split into chunks so no VALUES list exceeds 1000 rows. Allowed media live in an access
 * profile's assigned-media table, so their commands first look up the component's profile through
 * SetAccessProfileVariableQuery and write rows against @accessProfileId. Denied media are written
 * against @componentId directly. Delete commands load the chunk into the @mediaIds table variable
 * and join on it. The commands come back with no connection set, so the caller must attach one and
 * run them.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Components.Helpers
{
    using ObroRio.EasyAccess.Data.Model.AccessProfiles;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;

    using GalleTec.Utility.Core.Collections;
    using ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings;
    using ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.AccessProfiles;
    using ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.Components;

    /// <summary>
    /// Builds batched commands for allowed media, which are stored against an access profile, and
    /// for denied media, which are stored against the component itself.
    /// </summary>
    internal static class MediaBulkOperations
    {
        #region CONSTANTS

        /// <summary>
        /// Format template: {0} takes a comma-joined row list such as "(4),(9)".
        /// </summary>
        private const string TableVariable = @"
DECLARE @mediaIds TABLE (MediumId int);
INSERT INTO @mediaIds
VALUES {0};
";

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Every returned command carries its own profile lookup and parameters, so no command
        /// depends on a variable set by another.
        /// </summary>
        public static SqlCommand[] AllowedMediaBulkInsert(int electronicComponentId, int[] mediaIds)
        {
            // Each chunk of at most 1000 ids becomes its own command, because one VALUES list
            // takes at most 1000 rows.
            return mediaIds.Split(1000)
                           .Select(c => CreateAllowedMediaInsertCommand(electronicComponentId, c.ToArray()))
                           .ToArray();
        }

        /// <summary>
        /// Uses the same chunking as the insert, so 2500 ids give three commands. Each command
        /// deletes only the ids of its own chunk for this component's profile.
        /// </summary>
        public static SqlCommand[] AllowedMediaBulkDelete(int electronicComponentId, int[] mediaIds)
        {
            return mediaIds.Split(1000)
                           .Select(ch => CreateAllowedMediaDeleteCommand(electronicComponentId, ch.ToArray()))
                           .ToArray();
        }

        public static SqlCommand[] DeniedMediaBulkInsert(int electronicComponentId, int[] mediaIds)
        {
            return mediaIds.Split(1000)
                           .Select(c => CreateDeniedMediaInsertCommand(electronicComponentId, c.ToArray()))
                           .ToArray();
        }

        public static SqlCommand[] DeniedMediaBulkDelete(int electronicComponentId, int[] mediaIds)
        {
            return mediaIds.Split(1000)
                           .Select(ch => CreateDeniedMediaDeleteCommand(electronicComponentId, ch.ToArray()))
                           .ToArray();
        }

        #endregion

        #region PRIVATE METHODS

        private static string MediaIdsTableVariable(int[] mediaIds)
        {
            var values = mediaIds.Select(m => $"({m})").ToArray();
            var joinedValues = string.Join(",", values);
            return string.Format(TableVariable, joinedValues);
        }

        private static SqlCommand CreateAllowedMediaInsertCommand(int electronicComponentId, int[] mediaIdsChunk)
        {
            // The profile-lookup text has to come first, because the VALUES rows below read
            // @accessProfileId.
            string setAccessProfileVariableQuery = SetAccessProfileVariableQuery();

            // For chunk {4, 9} this gives "(@accessProfileId, 4),(@accessProfileId, 9)", so every
            // row shares the one looked-up profile id.
            var values = mediaIdsChunk.Select(m => $"(@accessProfileId, {m})").ToArray();
            var joinedValues = string.Join(",", values);
            string query =
                setAccessProfileVariableQuery +
                $"INSERT INTO [{AccessProfileCommon.Schema}].[{AccessProfileMapping.AssignedMediaTable}] " +
                $"([{AccessProfileMapping.AssignedMediaAccessProfileId}], [{AccessProfileMapping.AssignedMediaMediumId}]) " +
                $"VALUES {joinedValues}";

            // Both parameters are used only by the profile lookup. The insert itself refers only
            // to @accessProfileId.
            var command = new SqlCommand(query)
            {
                Parameters =
                {
                    ParameterHelper.CreateSqlParameter("@componentId", electronicComponentId, DbType.Int32),
                    ParameterHelper.CreateSqlParameter("@ownerType", AccessProfileOwnerType.Component, DbType.Int32)
                }
            };

            return command;
        }

        private static SqlCommand CreateAllowedMediaDeleteCommand(int electronicComponentId, int[] mediaIdsChunk)
        {
            // The order matters. The @mediaIds declaration and the profile lookup must both run
            // before the DELETE that uses them.
            string query =
                MediaIdsTableVariable(mediaIdsChunk) +
                SetAccessProfileVariableQuery() +
                $@"
DELETE MA FROM [{AccessProfileCommon.Schema}].[{AccessProfileMapping.AssignedMediaTable}] MA
JOIN @mediaIds M ON MA.[{AccessProfileMapping.AssignedMediaAccessProfileId}] = @accessProfileId AND MA.[{AccessProfileMapping.AssignedMediaMediumId}] = M.MediumId";

            // Takes the same two parameters as the insert. The DELETE matches rows on
            // @accessProfileId from the lookup and on the medium ids in @mediaIds.
            var command = new SqlCommand(query)
            {
                Parameters =
                {
                    ParameterHelper.CreateSqlParameter("@componentId", electronicComponentId, DbType.Int32),
                    ParameterHelper.CreateSqlParameter("@ownerType", AccessProfileOwnerType.Component, DbType.Int32)
                }
            };

            return command;
        }

        private static SqlCommand CreateDeniedMediaInsertCommand(int electronicComponentId, int[] mediaIdsChunk)
        {
            // Denied media are keyed directly by component, so no profile lookup is needed.
            var values = mediaIdsChunk.Select(m => $"(@componentId, {m})").ToArray();
            // For chunk {4, 9} the row list is "(@componentId, 4),(@componentId, 9)".
            var joinedValues = string.Join(",", values);
            string query =
                $"INSERT INTO [{ComponentCommon.Schema}].[{ElectronicComponentDbMapping.DeniedMediaTable}] " +
                $"([{ElectronicComponentDbMapping.DeniedMediaComponentId}], [{ElectronicComponentDbMapping.DeniedMediaMediumId}]) " +
                $"VALUES {joinedValues}";

            var command = new SqlCommand(query)
            {
                Parameters = { ParameterHelper.CreateSqlParameter("@componentId", electronicComponentId, DbType.Int32) }
            };

            return command;
        }

        private static SqlCommand CreateDeniedMediaDeleteCommand(int electronicComponentId, int[] mediaIdsChunk)
        {
            string query =
                MediaIdsTableVariable(mediaIdsChunk) +
                $@"
DELETE EM FROM [{ComponentCommon.Schema}].[{ElectronicComponentDbMapping.DeniedMediaTable}] EM
JOIN @mediaIds M ON EM.[{ElectronicComponentDbMapping.DeniedMediaComponentId}] = @componentId AND EM.[{ElectronicComponentDbMapping.DeniedMediaMediumId}] = M.MediumId";

            var command = new SqlCommand(query)
            {
                Parameters = { ParameterHelper.CreateSqlParameter("@componentId", electronicComponentId, DbType.Int32) }
            };

            return command;
        }

        private static string SetAccessProfileVariableQuery()
        {
            return
                $@"DECLARE @accessProfileId int;
SELECT TOP 1 @accessProfileId = A.[{CommonDbMapping.Id}]
FROM [{AccessProfileCommon.Schema}].[{AccessProfileMapping.AccessProfileTable}] A
JOIN [{AccessProfileCommon.Schema}].[{AccessProfileMapping.AllowedComponentsTable}] AC ON A.[{CommonDbMapping.Id}] = AC.[{AccessProfileMapping.AllowedComponentsAccessProfileId}] and A.OwnerTypeId = @ownerType and AC.[{AccessProfileMapping.AllowedComponentsComponentId}] = @componentId;
";
        }
        #endregion
    }
}
