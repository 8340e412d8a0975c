/*
 * Defines a mass-edit handler for standard components with no logic of its own; all behavior comes
 * from ComponentMassEditHandler.
 */
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Components;

namespace ObroRio.EasyAccess.Data.WriteStore.Components.Standard
{
    public class StandardMassEditHandler : ComponentMassEditHandler
    {
        /// <summary>
        /// Passes all three dependencies unchanged to the base constructor, requiring a standard
        /// modification applier factory in particular.
        /// </summary>
        public StandardMassEditHandler(IUnitOfWorkFactory unitOfWorkFactory
            , IElectronicComponentEntityChangeGenerator entityChangeGenerator
            , IStandardModificationApplierFactory applierFactory)
            :base(unitOfWorkFactory, entityChangeGenerator, applierFactory)
        { }
    }
}
