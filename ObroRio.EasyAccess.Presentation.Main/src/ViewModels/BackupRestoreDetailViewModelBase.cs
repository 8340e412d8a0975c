/*
 * Decides whether the database named in the application's connection string runs on this machine,
 * which the backup and restore panes use to enable their commands.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Main.ViewModels
{
    public abstract class BackupRestoreDetailViewModelBase : ViewModelBase
    {
        protected bool IsSqlServerOnLocalhost()
        {
            var instance = GetSqlServerInstance().Trim();
            // The trimmed data source matches by prefix, ignoring case. ".\SQLEXPRESS",
            // "(localdb)\v11" and "localhost" match, and so does "MYPC\SQLEXPRESS" when MYPC is
            // this machine's host name, but a bare host name without a backslash does not.
            if (instance.StartsWith("(localdb)", StringComparison.OrdinalIgnoreCase) || instance.StartsWith("localhost", StringComparison.OrdinalIgnoreCase) || instance.StartsWith("127.0.0.1", StringComparison.OrdinalIgnoreCase) || instance.StartsWith(".", StringComparison.OrdinalIgnoreCase) || instance.StartsWith(Dns.GetHostName() + "\\", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return GetLocalIpAddresses().Any(t => instance.StartsWith(t + "\\", StringComparison.OrdinalIgnoreCase));
        }

        private static string GetSqlServerInstance()
        {
            // Requires a "GarveDexAccess" connection string. If the entry is missing, the indexer returns
            // null and ToString throws.
            var csBuilder = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["GarveDexAccess"].ToString());
            return csBuilder.DataSource;
        }

        private static IPAddress[] GetLocalIpAddresses()
        {
            return Dns.GetHostEntry(Dns.GetHostName()).AddressList;
        }
    }
}
