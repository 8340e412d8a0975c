/*
 * Parses start arguments into CommandLineOptions, as the desktop program does, and maps stored
 * language options to cultures. A helper returns null whenever parsing fails. The tests show that
 * user and locking plan are both needed to skip the login window, while a missing password reads
 * as empty.
 */
using CommandLine;
using ObroRio.EasyAccess.Common.Core.WindowsRegistry;
using ObroRio.EasyAccess.Data.Model.Common;
using ObroRio.EasyAccess.Presentation.Main;
using Xunit;

namespace EasyAccess.Tests.Main
{
    /// <summary>
    /// What the program reads at start: the command line that logs in without the login window
    /// (parsed as App.OnStartup parses it) and the stored language it sets the culture from.
    /// </summary>
    public class StartOptionsTests
    {
        private static CommandLineOptions Parse(params string[] args)
        {
            // MapResult returns the options on success and null on any failure, such as a missing
            // required option.
            return Parser.Default.ParseArguments<CommandLineOptions>(args).MapResult(options => options, _ => null);
        }

        [Fact]
        public void UserAndLockingPlan_LogIn_WithTheGivenOrAnEmptyPassword()
        {
            var full = Parse("-u", "admin", "-p", "secret", "-l", "80000");
            // Long option names give the same result as short ones; with no password given, it
            // reads back as an empty string.
            var noPassword = Parse("--user", "admin", "--lockingplan", "Main plan");

            Assert.Equal(new[] { "admin", "secret", "80000" }, new[] { full.UserName, full.Password, full.LockingPlan });
            Assert.Equal(new[] { "admin", string.Empty, "Main plan" }, new[] { noPassword.UserName, noPassword.Password, noPassword.LockingPlan });
        }

        [Fact]
        public void WithoutUserOrLockingPlan_TheLoginWindowOpens()
        {
            Assert.Null(Parse());
            // A user and password without a locking plan also fail to parse, so the login window
            // opens.
            Assert.Null(Parse("-u", "admin", "-p", "secret"));
        }

        [Fact]
        public void StoredLanguageOption_GivesItsCulture()
        {
            var settings = new LanguageSettings();

            Assert.Equal("de", settings.GetCultureInfoFromId(LanguageOption.German).Name);
            Assert.Equal("fr", settings.GetCultureInfoFromId(LanguageOption.French).Name);
            Assert.Equal("en", settings.GetCultureInfoFromId(LanguageOption.English).Name);
        }
    }
}
