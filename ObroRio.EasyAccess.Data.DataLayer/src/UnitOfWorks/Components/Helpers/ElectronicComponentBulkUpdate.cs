/*
 * Builds SQL UPDATE commands that set one column of the electronic component table to the same
 * value for many component ids. The column is named by a model property, given as a string or an
 * expression, which ElectronicComponentDbMapping turns into a database column name. Both overloads
 * then share CreateDbCommands. The ids are cut into chunks of 1000, and each chunk becomes one
 * command that loads them into a table variable and joins on it. The commands are returned
 * unexecuted.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Components.Helpers
{
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Linq.Expressions;

    using GalleTec.Utility.Core.Collections;
    using ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.Components;
    using ObroRio.EasyAccess.Data.Model.Components;

    internal static class ElectronicComponentBulkUpdate
    {
        private const string TableVariable = @"
DECLARE @componentIds TABLE (ComponentId int);
INSERT INTO @componentIds
VALUES {0};
";
        #region PUBLIC METHODS

        public static SqlCommand[] BulkUpdate(string modelPropertyName, object newValue, IEnumerable<int> ids)
        {
            string dbColumnName = ElectronicComponentDbMapping.DbColumnName(modelPropertyName);

            return CreateDbCommands(dbColumnName, newValue, ids);
        }

        public static SqlCommand[] BulkUpdate<TProperty>(Expression<System.Func<ElectronicComponent, TProperty>> propertyExpression, object newValue, IEnumerable<int> ids)
        {
            string dbColumnName = ElectronicComponentDbMapping.DbColumnName(propertyExpression);

            return CreateDbCommands(dbColumnName, newValue, ids);
        }

        #endregion

        #region PRIVATE METHODS

        private static SqlCommand[] CreateDbCommands(string dbColumnName, object newValue, IEnumerable<int> ids)
        {
            // ToArray enumerates the id sequence once, so chunking works on a fixed array.
            return ids.ToArray()
                      .Split(1000)
                      .Select(c => CreateUpdateCommand(c.ToArray(), dbColumnName, newValue))
                      .ToArray();
        }

        private static SqlCommand CreateUpdateCommand(int[] componentIds, string dbColumn, object newValue)
        {
            var values = componentIds.Select(c => $"({c})").ToArray();
            var joinedValues = string.Join(",", values);

            // For ids 3 and 8 the batch declares @componentIds with rows (3) and (8), then updates
            // only the components whose Id joins to them. The column name is placed in brackets,
            // while the new value travels as the @value parameter.
            string query =
                string.Format(TableVariable, joinedValues) +
                $"UPDATE C SET C.[{dbColumn}] = @value " +
                $"FROM [{ComponentCommon.Schema}].[{ElectronicComponentDbMapping.ElectronicComponentTable}] C " +
                $"JOIN @componentIds CID on C.[{ComponentDbMapping.Id}] = CID.[ComponentId];";

            var command = new SqlCommand(query)
            {
                Parameters =
                {
                    ParameterHelper.CreateSqlParameter("@value", newValue),
                }
            };

            return command;
        }

        #endregion
    }
}
