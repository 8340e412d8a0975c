/*
 * Reads a client identifier from the 32-bit view of the local machine registry and returns it as a
 * Guid. It returns Guid.Empty when the subkey or the value is missing or empty.
 */
using Microsoft.Win32;
using System;

namespace ObroRio.EasyAccess.Common.Licensing
{
    /// <summary>
    /// Class to load ClientId from registry
    /// </summary>
    /// <seealso cref="ObroRio.EasyAccess.Common.Licensing.IClientIdStore" />
    public class ClientIdStore : IClientIdStore
    {
        private const string SubKeyName = @"SOFTWARE\SEA\GarveDex access";
        private const string KeyName = "ClientID";

        /// <summary>
        /// Get ClientId as a Guid from registry
        /// </summary>
        /// <returns></returns>
        public Guid GetClientId()
        {
            // RegistryView.Registry32 makes 32-bit and 64-bit processes read the same registry
            // location.
            using (var localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                using (var key = localKey.OpenSubKey(SubKeyName))
                {
                    if (key != null)
                    {
                        var clientId = Convert.ToString(key.GetValue(KeyName));
                        if (!string.IsNullOrEmpty(clientId))
                        {
                            // A value that is not empty but is not a Guid makes Guid.Parse throw
                            // FormatException. Only missing or empty values fall back to
                            // Guid.Empty.
                            return Guid.Parse(clientId);
                        }
                    }
                }
            }

            return Guid.Empty;
        }
    }
}
