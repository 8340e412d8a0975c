/*
 * Code-behind of the mechanical component detail dialog; its attribute lists Standard, Focus,
 * FocusPro and Foreign, so unlike the entry-point detail it includes Foreign.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Components.Views
{
    /// <summary>
    /// Detail dialog of a mechanical component.
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus, Philosophy.FocusPro, Philosophy.Foreign)]
    public partial class MechanicalComponentsDetailView : UserControl
    {
        public MechanicalComponentsDetailView()
        {
            this.InitializeComponent();
        }
    }
}
