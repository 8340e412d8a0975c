/*
 * Declares a handler that adds no members of its own, so all its behaviour comes from
 * ComponentMassEditHandler.
 */
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.WriteStore.Components;
using ObroRio.EasyAccess.Data.WriteStore.Components.FocusPro;
using ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Components;

namespace ObroRio.EasyAccess.Data.WriteStore.Freepass
{
    public class FreepassWizardMutationHandler : ComponentMassEditHandler
    {
        /// <summary>
        /// The three dependencies are passed straight to the base constructor; this class neither
        /// stores nor checks them itself.
        /// </summary>
        public FreepassWizardMutationHandler(IUnitOfWorkFactory unitOfWorkFactory, IElectronicComponentEntityChangeGenerator entityChangeGenerator, IFocusProModificationApplierFactory applierFactory) : base(unitOfWorkFactory, entityChangeGenerator, applierFactory)
        {
        }
    }
}
