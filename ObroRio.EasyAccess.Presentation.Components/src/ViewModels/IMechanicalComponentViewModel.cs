/*
 * Exposes a mechanical component entity for binding: its position, an optional alternative
 * article, cylinder and order numbers, and two commands the view can invoke.
 */
using System.Windows.Input;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    public interface IMechanicalComponentViewModel : IEntityViewModel<MechanicalComponent>, IComponentViewModel
    {
        /// <summary>
        /// Function - Position of the mechanical component in the structure
        /// </summary>
        string Position { get; }

        bool ExistsAlternativeArticle { get; }
        string AlternativeArticle { get; }
        int CylinderNumber { get; }
        int OrderNumber { get; }

        /// <summary>
        /// Both commands are bound in the view, and what they run is set by the implementing class.
        /// </summary>
        ICommand PositionClicked { get; }
        ICommand LinkClickedCommand { get; }
        /// <summary>
        /// Takes the component to show and returns an IMechanicalComponentViewModel, matching the
        /// entry point and electronic component setters.
        /// </summary>
        IMechanicalComponentViewModel SetEntityMechanicalComponent(MechanicalComponent mechanicalComponent);
    }
}
