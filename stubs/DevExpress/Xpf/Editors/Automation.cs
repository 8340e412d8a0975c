// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.Editors.Automation): the UI automation peer of the
// text editors, which the project derives from.
using System.Windows.Automation.Peers;

namespace DevExpress.Xpf.Editors.Automation
{
    public class TextEditAutomationPeer : FrameworkElementAutomationPeer
    {
        public TextEditAutomationPeer(TextEditBase element)
            : base(element)
        {
        }

        /// <summary>The editor this peer stands for.</summary>
        protected TextEditBase Editor
        {
            get { return (TextEditBase)Owner; }
        }
    }
}
