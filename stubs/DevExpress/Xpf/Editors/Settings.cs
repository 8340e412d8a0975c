// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.Editors.Settings): editor settings, which create the
// editors of grid cells, and the provider where custom editors register.
using System;
using System.Collections.Generic;
using System.Windows;

namespace DevExpress.Xpf.Editors.Settings
{
    public class BaseEditSettings : DependencyObject
    {
    }

    public class ComboBoxEditSettings : BaseEditSettings
    {
    }

    /// <summary>Knows, per editor type, which settings type belongs to it and how to create both.</summary>
    public class EditorSettingsProvider
    {
        private static readonly EditorSettingsProvider DefaultInstance = new EditorSettingsProvider();

        private readonly Dictionary<Type, Tuple<Func<bool, IBaseEdit>, Func<BaseEditSettings>>> registrations =
            new Dictionary<Type, Tuple<Func<bool, IBaseEdit>, Func<BaseEditSettings>>>();

        public static EditorSettingsProvider Default
        {
            get { return DefaultInstance; }
        }

        /// <summary>
        /// Registers an editor type with its settings type; createEditor gets whether an optimized
        /// (in-place) editor is wanted.
        /// </summary>
        public void RegisterUserEditor2(Type editorType, Type editorSettingsType, Func<bool, IBaseEdit> createEditor,
            Func<BaseEditSettings> createEditorSettings)
        {
            var registration = Tuple.Create(createEditor, createEditorSettings);
            registrations[editorType] = registration;
            registrations[editorSettingsType] = registration;
        }
    }
}
