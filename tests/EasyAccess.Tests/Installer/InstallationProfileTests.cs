/*
 * Tests of InstallationProfile: the option sets of the named profiles, the variables they hand to
 * the installer engine, the SQL version check, the read-only behaviour of named profiles, and an
 * editable profile with its change notifications and integer form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Bootstrapper.Application;
using Xunit;

namespace EasyAccess.Tests.Installer
{
    public class InstallationProfileTests
    {
        /// <summary>
        /// Each row pairs a named profile with the options expected as "1". Every other key must be
        /// null.
        /// </summary>
        public static IEnumerable<object[]> Profiles()
        {
            yield return new object[] { InstallationProfile.GetStandalone(SqlServerVersion.NotInstalled), new[] { "UiApplication", "SqlDatabase", "DeviceUpdater" } };
            yield return new object[] { InstallationProfile.GetClient(SqlServerVersion.NotInstalled), new[] { "UiApplication", "DeviceUpdater" } };
            yield return new object[] { InstallationProfile.GetServer(SqlServerVersion.NotInstalled), new[] { "UiApplication", "SqlDatabase", "Firewall", "DeviceUpdater" } };
            yield return new object[] { InstallationProfile.GetService(SqlServerVersion.NotInstalled), new[] { "ServiceApplication", "SqlDatabase", "Firewall" } };
            // Custom sets no option at all.
            yield return new object[] { InstallationProfile.Custom, new string[0] };
        }

        [Theory]
        [MemberData(nameof(Profiles))]
        public void Profile_HandsTheEngineItsOptionSet(InstallationProfile profile, string[] expected)
        {
            var variables = profile.ToDictionary();

            // For each profile listed, the dictionary holds all five keys in this order.
            Assert.Equal(new[] { "UiApplication", "ServiceApplication", "SqlDatabase", "Firewall", "DeviceUpdater" }, variables.Keys);
            Assert.Equal(expected, variables.Where(v => v.Value == "1").Select(v => v.Key));
            Assert.All(variables.Where(v => !expected.Contains(v.Key)), v => Assert.Null(v.Value));
        }

        [Fact]
        public void CanInstallSql_RefusesOnlySqlExpress2019OnA32BitSystem()
        {
            Assert.True(InstallationProfile.CanInstallSql(SqlServerVersion.NotInstalled));
            Assert.True(InstallationProfile.CanInstallSql(SqlServerVersion.SqlExpress2012));
            // Only SqlExpress2019 depends on the OS: it is refused on 32-bit and allowed on
            // 64-bit. The server profile's SqlDatabase follows the same check.
            Assert.Equal(Environment.Is64BitOperatingSystem, InstallationProfile.CanInstallSql(SqlServerVersion.SqlExpress2019));
            Assert.Equal(Environment.Is64BitOperatingSystem, InstallationProfile.GetServer(SqlServerVersion.SqlExpress2019).SqlDatabase);
        }

        [Fact]
        public void NamedProfile_IsReadOnly()
        {
            Assert.Equal("Custom", InstallationProfile.Custom.Name);
            // The named profiles throw NotSupportedException from the setters tried here.
            Assert.Throws<NotSupportedException>(() => InstallationProfile.Custom.Firewall = true);
            Assert.Throws<NotSupportedException>(() => InstallationProfile.GetClient(SqlServerVersion.NotInstalled).UiApplication = false);
        }

        [Fact]
        public void EditableProfile_TakesAProfileThenSingleOptions()
        {
            var options = new InstallationProfile();
            var changed = new List<string>();
            options.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // Apply copies the server options and raises a single change with an empty property
            // name, the usual signal that all properties changed.
            options.Apply(InstallationProfile.GetServer(SqlServerVersion.NotInstalled));
            options.Firewall = false;
            // Setting the same value a second time raises no further change.
            options.Firewall = false;

            // The integer form is checked here and, below, rebuilt by FromInt32 into an equal
            // profile.
            Assert.Equal(21, options.ToInt32());
            Assert.Equal(new[] { string.Empty, "Firewall" }, changed);
            // Server options without the firewall match standalone.
            Assert.Equal(InstallationProfile.GetStandalone(SqlServerVersion.NotInstalled), options);
            Assert.Equal(options, InstallationProfile.FromInt32(options.ToInt32()));
        }
    }
}
