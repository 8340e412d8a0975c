/*
 * Builds SqlParameter objects that send a null argument as DBNull.Value. ADO.NET treats a
 * parameter whose Value is null as not supplied, not as SQL NULL.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks
{
    internal static class ParameterHelper
    {
        public static SqlParameter CreateSqlParameter(string parameterName, object value)
        {
            if (value == null)
            {
                return new SqlParameter(parameterName, DBNull.Value);
            }

            return new SqlParameter(parameterName, value);
        }

        /// <summary>
        /// For a null value the DbType is not set, so the parameter carries only DBNull.Value.
        /// </summary>
        public static SqlParameter CreateSqlParameter(string parameterName, object value, DbType type)
        {
            if (value == null)
            {
                return new SqlParameter(parameterName, DBNull.Value);
            }

            return new SqlParameter(parameterName, value)
                       {
                           DbType = type
                       };
        }
    }
}
