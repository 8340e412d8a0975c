using System.Windows.Forms;

namespace ObroRio.EasyAccess.Bootstrapper.BackgroundWorker
{
    /// <summary>
    /// The window Program opens when no command word is given; every command runs without it.
    /// </summary>
    public class MainForm : Form
    {
        public MainForm()
        {
            Text = "MainForm";
        }
    }
}
