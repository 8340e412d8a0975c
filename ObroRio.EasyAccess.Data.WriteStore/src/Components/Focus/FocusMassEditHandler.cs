/*
 * Specializes the component mass-edit handler for focus components, adding no members beyond a
 * constructor, so all behavior comes from the base class.
 */
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Components;

namespace ObroRio.EasyAccess.Data.WriteStore.Components.Focus
{
    public class FocusMassEditHandler : ComponentMassEditHandler
    {

        #region constructor

        /// <summary>
        /// Forwards every dependency unchanged; typing the applier factory as the focus-specific
        /// interface restricts what can be injected.
        /// </summary>
        public FocusMassEditHandler(
            IUnitOfWorkFactory unitOfWorkFactory,
            IElectronicComponentEntityChangeGenerator entityChangeGenerator,
            IFocusModificationApplierFactory applierFactory) : base(unitOfWorkFactory, entityChangeGenerator, applierFactory)
        {
        }

        #endregion constructor

    }
}
