// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.Core): theme registration and the application theme.
// Themes are only recorded; nothing is restyled.
using System;
using System.Collections.Generic;

namespace DevExpress.Xpf.Core
{
    public class Theme
    {
        private static readonly List<Theme> RegisteredThemes = new List<Theme>();

        public Theme(string name, string fullName, string category, Uri smallGlyph)
        {
            Name = name;
            FullName = fullName;
            Category = category;
            SmallGlyph = smallGlyph;
        }

        public string Name { get; private set; }

        public string FullName { get; private set; }

        public string Category { get; private set; }

        public Uri SmallGlyph { get; private set; }

        /// <summary>The assembly that holds the theme's resources.</summary>
        public string AssemblyName { get; set; }

        public static IList<Theme> Themes
        {
            get { lock (RegisteredThemes) return RegisteredThemes.ToArray(); }
        }

        /// <summary>Adds the theme to the known themes, replacing one of the same name.</summary>
        public static void RegisterTheme(Theme theme)
        {
            if (theme == null) throw new ArgumentNullException("theme");
            lock (RegisteredThemes)
            {
                RegisteredThemes.RemoveAll(t => t.Name == theme.Name);
                RegisteredThemes.Add(theme);
            }
        }
    }

    public static class ApplicationThemeHelper
    {
        /// <summary>The name of the theme all windows use.</summary>
        public static string ApplicationThemeName { get; set; }
    }

    /// <summary>Whether automation events are cleared (a performance switch); only stored here.</summary>
    public static class ClearAutomationEventsHelper
    {
        public static bool IsEnabled { get; set; }
    }
}
