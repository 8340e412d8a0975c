/*
 * Acts as the command-line entry point of a bootstrapper helper, running one setup action chosen
 * by the first argument, or opening MainForm when no argument matches. The actions are
 * independent. They open firewall access for SQL Server through FirewallHelper, remove Uninstall
 * registry entries that carry a fixed bundle upgrade code, enable the NetFX3 Windows feature with
 * DISM, create a SQL Server login, and install and then launch a ClickOnce app via
 * ClickOnceInstaller. Each action reports failure its own way: the registry step only warns, the
 * firewall step sets exit code -1, and the login and ClickOnce steps print the exception and
 * rethrow it.
 */
using Microsoft.Win32;
using NetFwTypeLib;
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace ObroRio.EasyAccess.Bootstrapper.BackgroundWorker
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // An empty args array yields an empty command, which matches no branch and falls
            // through to the UI; all comparisons ignore case.
            String command = args.Length > 0 ? args[0] : String.Empty;
            if (String.Compare(command, "ConfigureFirewall", StringComparison.OrdinalIgnoreCase) == 0)
            {
                Program.ConfigureFireWall();
            }
            else if (String.Compare(command, "CongfigureRegBundle", StringComparison.OrdinalIgnoreCase) == 0)
            {
                Program.ConfigureBundleRegistry();                
            }
            else if (String.Compare(command, "EnableDotNet", StringComparison.OrdinalIgnoreCase) == 0)
            {
                Program.EnableDotNet();                
            }
            else if (String.Compare(command, "CreateDatabaseLogIn", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // Expects the user name and then the password; with fewer arguments, indexing args
                // throws before any connection is made.
                Program.CreateDatabaseLogIn(args[1], args[2]);
            }
            else if (String.Compare(command, "InstallClickOnce", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // args[1] must be an absolute URL, or the ClickOnceInstaller constructor throws.
                Program.InstallClickOnce(args[1]);
            }
            else
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new MainForm());
            }
        }

        private static void ConfigureBundleRegistry()
        {
            try
            {
                // Opened writable because DeleteSubKeyTree needs write access on the parent; if
                // the key is missing or can't be opened, the resulting exception is caught below
                // and only printed.
                using (var uninstallKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", true))
                {
                    // GetSubKeyNames returns an array, so deleting subkeys inside the loop doesn't
                    // disturb the iteration.
                    foreach (String subKeyName in uninstallKey.GetSubKeyNames())
                    {
                        Boolean delete = false;

                        using (var subKey = uninstallKey.OpenSubKey(subKeyName))
                        {
                            var value = subKey.GetValue("BundleUpgradeCode");
                            // Entries without a BundleUpgradeCode value give null and are kept;
                            // the flag carries the decision out so the read-only subkey is closed
                            // before its tree is deleted.
                            delete = (value != null && String.Equals(value.ToString(), "{7AA8BE1B-D95C-4B56-973F-C165C7E2E4AB}", StringComparison.OrdinalIgnoreCase));
                        }

                        if (delete)
                        {
                            uninstallKey.DeleteSubKeyTree(subKeyName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("WARNING: {0}", ex);
            }
        }

        private static void ConfigureFireWall()
        {
            try
            {
                // Add an exception to the firewall for the SQL Express instance.
                string programFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                // GrantAuthorization returns a status string but throws if sqlservr.exe is absent,
                // the firewall isn't installed or exemptions aren't allowed; a throw here also
                // skips opening the port below.
                Console.WriteLine($"Firewall GrantAuthorization Result: {FirewallHelper.Instance.GrantAuthorization(Path.Combine(programFilesPath, @"Microsoft SQL Server\MSSQL11.IXDANIX\MSSQL\Binn\sqlservr.exe"), "SQL Express Server", NetFwTypeLib.NET_FW_SCOPE_.NET_FW_SCOPE_ALL, NetFwTypeLib.NET_FW_IP_VERSION_.NET_FW_IP_VERSION_ANY)}");

                // Add an exception to the Firewall for the SQL Express browser instance.
                Console.WriteLine($"SQL Server Browser Open Port Result: {FirewallHelper.Instance.GloballyOpenPort("SQL Server Browser", 1434, NetFwTypeLib.NET_FW_SCOPE_.NET_FW_SCOPE_ALL, NetFwTypeLib.NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_UDP, NetFwTypeLib.NET_FW_IP_VERSION_.NET_FW_IP_VERSION_ANY)}");
            }
            catch(Exception ex)
            {
                Console.WriteLine("ERROR: {0}", ex);
                // Signals failure to the caller through the exit code while Main still returns
                // normally.
                Environment.ExitCode = -1;
            }
        }

        private static void EnableDotNet()
        {
            // Process.Start doesn't wait for DISM, so this program's exit code says nothing about
            // whether the feature was enabled.
            Process.Start("Dism.exe", @"/online /enable-feature /featurename:NetFX3 /All /Source:d:\sources\sxs /LimitAccess");
        }


        static void CreateDatabaseLogIn(string sqlUserName, string sqlPassword)
        {
            Console.WriteLine($"CreateDatabaseLogIn()  starting...");
            try
            {
                // create a database login.

                using (SqlConnection con = new SqlConnection(@"Data Source=.\GarveDexAccess; Initial Catalog=master; Integrated Security=SSPI"))
                {
                    con.Open();
                    // The name is bracket-quoted with ] doubled and the password is quoted with '
                    // doubled, so each stays inside its delimiters; the same batch also disables
                    // the sa login.
                    new SqlCommand($"CREATE LOGIN [{sqlUserName.Replace("]", "]]")}] WITH PASSWORD = '{sqlPassword.Replace("'", "''")}'; ALTER LOGIN sa DISABLE;", con).ExecuteNonQuery();
                    // Role membership is added only after the login exists, on the same open
                    // connection, with both values passed as parameters.
                    var cmd = new SqlCommand("EXEC sp_addsrvrolemember @loginname, @rolename", con);
                    cmd.Parameters.Add("loginname", System.Data.SqlDbType.NVarChar, 128).Value = sqlUserName;
                    cmd.Parameters.Add("rolename", System.Data.SqlDbType.NVarChar, 128).Value = "sysadmin";    // Get sysadmin permissions!
                    cmd.ExecuteNonQuery();
                }
                Console.WriteLine($"CreateDatabaseLogIn() success!");
            }
            catch (Exception ex)
            {
                Console.Write( $"CreateDatabaseLogIn Exception: {ex}");
                // Rethrows so the failure surfaces as an unhandled exception after it has been
                // printed.
                throw;
            }
        }

        private static void InstallClickOnce(String url)
        {
            try
            {
                var installer = new ClickOnceInstaller(url);
                // Install either returns after a completed download or exits the process, so
                // Launch runs only for a successful install.
                installer.Install();
                installer.Launch();
            }
            catch(Exception e)
            {
                Console.Write("InstallClickOnce Exception: {0}", e);
                throw;
            }
        }
    }
}
