/*
 * A DevExpress combo box whose automation peer forwards the Text and Scroll patterns to its inner
 * edit box. A matching settings type registers the combo box with the editor settings provider.
 */
using System.Windows.Automation.Peers;

using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Automation;
using DevExpress.Xpf.Editors.Helpers;
using DevExpress.Xpf.Editors.Settings;

namespace ObroRio.EasyAccess.Presentation.AccessProfiles.Views
{
    public class ComboBoxEditEx : ComboBoxEdit
    {
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new TextEditAutomationPeerEx(this);
        }

        protected override BaseEditSettings CreateEditorSettings()
        {
            return new ComboBoxEditSettingsEx();
        }
    }

    public class ComboBoxEditSettingsEx : ComboBoxEditSettings
    {
        /// <summary>
        /// Runs once, before the first ComboBoxEditSettingsEx is created, for example by
        /// CreateEditorSettings. Optimized editors get an InplaceBaseEdit, and all others get a
        /// ComboBoxEditEx.
        /// </summary>
        static ComboBoxEditSettingsEx()
        {
            EditorSettingsProvider.Default.RegisterUserEditor2(typeof(ComboBoxEditEx),
                typeof(ComboBoxEditSettingsEx), optimized => optimized
                    ? (IBaseEdit)new InplaceBaseEdit()
                    : new ComboBoxEditEx(), () => new ComboBoxEditSettingsEx());
        }
    }

    public class TextEditAutomationPeerEx : TextEditAutomationPeer
    {
        public TextEditAutomationPeerEx(TextEditBase element)
            : base(element)
        {
        }

        /// <summary>
        /// Scroll and Text come from the inner edit box. All other patterns keep the base
        /// behaviour.
        /// </summary>
        public override object GetPattern(PatternInterface patternInterface)
        {
            switch (patternInterface)
            {
                case PatternInterface.Scroll:
                    return GetScrollInterface();
                case PatternInterface.Text:
                    return GetTextInterface();
                default:
                    return base.GetPattern(patternInterface);
            }
        }

        private object GetPatternFromEditBox(PatternInterface pi)
        {
            // Each With step passes null through, so a missing editor, EditCore or peer yields
            // null instead of throwing.
            return Editor.With(x => x.EditCore).With(UIElementAutomationPeer.CreatePeerForElement).With(x => x.GetPattern(pi));
        }

        private object GetTextInterface()
        {
            return GetPatternFromEditBox(PatternInterface.Text);
        }

        private object GetScrollInterface()
        {
            return GetPatternFromEditBox(PatternInterface.Scroll);
        }
    }
}
