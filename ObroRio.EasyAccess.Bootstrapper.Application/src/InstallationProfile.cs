/*
 * Describes an installation as a set of bit flags, one per installable component, with an optional
 * localized name. Static factories build the named predefined profiles, and the parameterless
 * constructor and FromInt32 build unnamed ones. Only unnamed profiles can be changed through the
 * boolean properties; a named one throws on any change. Profiles convert to and from an int and to
 * a dictionary of "1" or null values, and two profiles are equal exactly when their flags match,
 * whatever their names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Bootstrapper.Localization;

namespace ObroRio.EasyAccess.Bootstrapper.Application
{
    public class InstallationProfile : ViewModelBase
    {
        /// <summary>
        /// Each member is a distinct power of two, so any mix of components fits in one int, which
        /// is what ToInt32 and FromInt32 carry.
        /// </summary>
        [Flags]
        private enum InstallationOption
        {
            None = 0,
            UiApplication = 1,
            ServiceApplication = 2,
            SqlDatabase = 4,
            Firewall = 8,
            DeviceUpdater = 16,
        }


        /// <summary>
        /// Resolved on each read of Name rather than stored as a string, so the text follows the
        /// current UI language; a null result marks the profile as editable.
        /// </summary>
        private readonly Func<string> nameGetter;
        private InstallationOption options;

        public static InstallationProfile GetStandalone(SqlServerVersion version)
        {
            return new InstallationProfile(
                () => UIString.InstallationModeStandalone,
                CanInstallSql(version),
                InstallationOption.UiApplication,
                InstallationOption.DeviceUpdater);
        }
        /// <summary>
        /// A client never gets a database, whatever the version passed in.
        /// </summary>
        public static InstallationProfile GetClient(SqlServerVersion version)
        {
            return new InstallationProfile(
                () => UIString.InstallationModeClient,
                false,
                InstallationOption.UiApplication,
                InstallationOption.DeviceUpdater);
        }
        public static InstallationProfile GetServer(SqlServerVersion version)
        {
            return new InstallationProfile(
                () => UIString.InstallationModeServer,
                CanInstallSql(version),
                InstallationOption.UiApplication,
                InstallationOption.Firewall,
                InstallationOption.DeviceUpdater);
        }
        public static InstallationProfile GetService(SqlServerVersion version)
        {
            return new InstallationProfile(
                () => UIString.InstallationModeService,
                CanInstallSql(version),
                InstallationOption.ServiceApplication,
                InstallationOption.Firewall);
        }

        /// <summary>
        /// A single shared instance with no components set; it has a name, so SetOption refuses to
        /// change it.
        /// </summary>
        public static InstallationProfile Custom = new InstallationProfile(() => UIString.InstallationModeCustom, false);

        public static bool CanInstallSql(SqlServerVersion currentSqlServerVersion)
        {
            // This is false only for SQL Server 2019 Express, which is 64-bit only, on a 32-bit
            // operating system; any other version allows a database.
            return currentSqlServerVersion != SqlServerVersion.SqlExpress2019 ||
                   Environment.Is64BitOperatingSystem;
        }

        /// <summary>
        /// Gives a null name and no flags, which leaves the profile editable through the boolean
        /// properties.
        /// </summary>
        public InstallationProfile()
            : this(() => null, false)
        {
        }
        private InstallationProfile(Func<string> nameGetter, bool hasSqlServer, params InstallationOption[] options)
        {
            this.nameGetter = nameGetter;
            // Seeds the fold with the database flag when allowed, then ORs in each option; a
            // server on a 64-bit system gives 4 | 1 | 8 | 16 = 29.
            this.options = options.Aggregate(hasSqlServer ? InstallationOption.SqlDatabase : 0, (a, b) => a | b);
        }

        public string Name
        {
            get { return nameGetter(); }
        }

        public bool UiApplication
        {
            get { return HasOption(InstallationOption.UiApplication); }
            set { SetOption(InstallationOption.UiApplication, value); }
        }
        public bool ServiceApplication
        {
            get { return HasOption(InstallationOption.ServiceApplication); }
            set { SetOption(InstallationOption.ServiceApplication, value); }
        }
        public bool SqlDatabase
        {
            get { return HasOption(InstallationOption.SqlDatabase); }
            set { SetOption(InstallationOption.SqlDatabase, value); }
        }
        public bool Firewall
        {
            get { return HasOption(InstallationOption.Firewall); }
            set { SetOption(InstallationOption.Firewall, value); }
        }
        public bool DeviceUpdater
        {
            get { return HasOption(InstallationOption.DeviceUpdater); }
            set { SetOption(InstallationOption.DeviceUpdater, value); }
        }

        public static InstallationProfile FromInt32(int value)
        {
            // The object initializer bypasses SetOption, so no change notification is raised; the
            // result has a null name and can be edited.
            return new InstallationProfile
            {
                options = (InstallationOption) value,
            };
        }
        public void Apply(InstallationProfile value)
        {
            options = value.options;

            // An empty property name tells INotifyPropertyChanged listeners that every property
            // may have changed, since all flags can differ at once.
            RaisePropertyChanged(string.Empty);
        }

        public IDictionary<string, string> ToDictionary()
        {
            // Keys are the flag names without None; a profile of 9 maps UiApplication and Firewall
            // to "1" and the other three to null.
            return Enum.GetValues(typeof(InstallationOption)).Cast<InstallationOption>()
                .Where(o => o != InstallationOption.None)
                .ToDictionary(o => o.ToString(), o => HasOption(o) ? "1" : null);
        }
        public int ToInt32()
        {
            return (int) options;
        }

        public override bool Equals(object obj)
        {
            var other = obj as InstallationProfile;
            return other != null &&
                   other.options == options;
        }

        public override int GetHashCode()
        {
            return options.GetHashCode();
        }

        private bool HasOption(InstallationOption option)
        {
            return (options & option) != 0;
        }
        private void SetOption(InstallationOption option, bool value)
        {
            // Names come only from the static factories and Custom, so a non-null name identifies
            // a shared predefined profile.
            if (Name != null)
            {
                throw new NotSupportedException("Can't modify predefined profile");
            }

            // Returning early here means setting a value the profile already has raises no change
            // notification.
            if (HasOption(option) == value)
            {
                return;
            }

            if (value)
            {
                options |= option;
            }
            else
            {
                // Clears just this bit; removing Firewall from 29 gives 29 & ~8 = 21.
                options = (InstallationOption) ((int) options & ~(int) option);
            }

            RaisePropertyChanged(option.ToString());
        }
    }
}
