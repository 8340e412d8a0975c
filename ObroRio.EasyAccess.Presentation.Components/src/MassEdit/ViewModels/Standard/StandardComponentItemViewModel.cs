using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit.Standard;
using ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.Common;
using ObroRio.EasyAccess.Presentation.Components.Validators.Standard;

namespace ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.Standard
{
    /// <summary>
    ///     A viewmodel to represent electronic component.
    /// </summary>
    public class StandardComponentItemViewModel : StandardAndFocusElectronicComponentItemViewModel<StandardMechatronicComponent>,
        IStandardComponentItemViewModel
    {
        /// <summary>
        ///     Determines whether the cylinder code list should be written onto the medium (only programable pro edition).
        ///     <remarks>
        ///         The behavior is unclear if the cylinder code list shouldn't be written onto the medium and if a transponder
        ///         saving operation comes.
        ///     </remarks>
        /// </summary>
        public bool CylinderCodeListOnMedium
        {
            // The value always comes from the entity. The setter discards what it receives, so a
            // binding that writes this property leaves the entity and the displayed value
            // unchanged.
            get => this.Entity.CylinderCodeListOnMedium;
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="StandardComponentItemViewModel"/> class.
        /// </summary>
        /// <param name="viewModelValidator">The validator for the view model.</param>
        /// <param name="validator">The validator to validate mass edit standard components.</param>
        public StandardComponentItemViewModel(IStandardElectronicComponentsMassEditValidator viewModelValidator,
            IEntityValidator<ElectronicComponent, int> validator) : base(viewModelValidator, validator)
        {
        }
    }
}
