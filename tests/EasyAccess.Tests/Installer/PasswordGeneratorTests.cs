/*
 * Checks PasswordGenerator over 200 passwords. Each must be ten characters: five ASCII letters,
 * three digits and two symbols from the listed set. All 200 must differ, and at least one must not
 * start with a letter.
 */
using System.Linq;
using ObroRio.EasyAccess.Bootstrapper.Application;
using Xunit;

namespace EasyAccess.Tests.Installer
{
    public class PasswordGeneratorTests
    {
        [Fact]
        public void Generate_GivesTenCharactersOfAllThreeClassesInRandomOrder()
        {
            var generator = new PasswordGenerator();
            var passwords = Enumerable.Range(0, 200).Select(_ => generator.Generate()).ToList();

            Assert.All(passwords, p =>
            {
                Assert.Equal(10, p.Length);
                // c < 128 limits the count to ASCII letters, so a non-ASCII letter would break the
                // count of five.
                Assert.Equal(5, p.Count(c => c < 128 && char.IsLetter(c)));
                Assert.Equal(3, p.Count(char.IsDigit));
                Assert.Equal(2, p.Count(c => "~!@#$%^&*()_+-[]{}:,./<>?".Contains(c)));
            });
            // The distinct count equals the list count only if no password repeated.
            Assert.Equal(passwords.Count, passwords.Distinct().Count());
            // The shuffle moves the classes: not every password starts with a letter.
            Assert.Contains(passwords, p => !char.IsLetter(p[0]));
        }
    }
}
