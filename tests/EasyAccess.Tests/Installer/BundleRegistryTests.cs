/*
 * Runs the bootstrapper's background-worker Program with the CongfigureRegBundle command against a
 * throwaway Mono file-backed registry, then checks which Uninstall entries remain. The test points
 * MONO_REGISTRY_PATH at a temporary folder and runs RunCleanUp in a new application domain. It
 * reads the sorted remaining key names back through AppDomain data. Afterwards it unloads the
 * domain, clears the variable and deletes the folder. RunHelper reaches the non-public Main by
 * reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;
using ObroRio.EasyAccess.Bootstrapper.BackgroundWorker;
using Xunit;

namespace EasyAccess.Tests.Installer
{
    public class BundleRegistryTests
    {
        /// <summary>
        /// Registry path under LocalMachine where the entries are created and then read back.
        /// </summary>
        private const string UninstallPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        [Fact]
        public void CongfigureRegBundle_DeletesOnlyTheBundlesUninstallEntries()
        {
            var store = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", store);
            // Mono's file-backed registry reads MONO_REGISTRY_PATH once per application domain, so a
            // new domain is sure to work in the temporary folder only.
            var domain = AppDomain.CreateDomain("registry", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // DoCallBack runs the static method inside the other domain, and results come back
                // only through SetData and GetData.
                domain.DoCallBack(RunCleanUp);

                Assert.Equal(new[] { "other-bundle", "other-product" }, (string[])domain.GetData("remaining"));
                // The registry was written inside the temporary folder, under a LocalMachine
                // subfolder.
                Assert.True(Directory.Exists(Path.Combine(store, "LocalMachine")));
            }
            finally
            {
                AppDomain.Unload(domain);
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", null);
                if (Directory.Exists(store))
                    Directory.Delete(store, true);
            }
        }

        private static void RunCleanUp()
        {
            // Without an Uninstall key the command only prints a warning.
            RunHelper("CongfigureRegBundle");

            using (var uninstall = Registry.LocalMachine.CreateSubKey(UninstallPath))
            {
                // Only this entry carries the upgrade code the cleanup is expected to remove. The
                // other bundle has an empty GUID and the product has no code, and both must
                // remain.
                uninstall.CreateSubKey("this-bundle").SetValue("BundleUpgradeCode", "{7aa8be1b-d95c-4b56-973f-c165c7e2e4ab}");
                uninstall.CreateSubKey("other-bundle").SetValue("BundleUpgradeCode", Guid.Empty.ToString("B"));
                uninstall.CreateSubKey("other-product").SetValue("DisplayName", "Other");
            }
            RunHelper("CongfigureRegBundle");

            using (var uninstall = Registry.LocalMachine.OpenSubKey(UninstallPath))
            {
                // Names are sorted so the check doesn't depend on the order in which the registry
                // lists them.
                AppDomain.CurrentDomain.SetData("remaining", uninstall.GetSubKeyNames().OrderBy(n => n).ToArray());
            }
        }

        private static void RunHelper(params string[] args)
        {
            var program = typeof(MainForm).Assembly.GetType("ObroRio.EasyAccess.Bootstrapper.BackgroundWorker.Program");
            // Main is static and non-public and takes the argument array as its single parameter.
            program.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
        }
    }
}
