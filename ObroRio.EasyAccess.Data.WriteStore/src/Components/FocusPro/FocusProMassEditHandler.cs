/*
 * Mass-edits FocusPro components by reusing the base component mass-edit handler, adding no logic
 * of its own.
 */
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Components;

namespace ObroRio.EasyAccess.Data.WriteStore.Components.FocusPro
{
    public class FocusProMassEditHandler: ComponentMassEditHandler
    {
        /// <summary>
        /// Forwards all three dependencies unchanged; typing the applier factory as
        /// IFocusProModificationApplierFactory means only a FocusPro applier factory can be
        /// supplied.
        /// </summary>
        public FocusProMassEditHandler(IUnitOfWorkFactory unitOfWorkFactory, IElectronicComponentEntityChangeGenerator entityChangeGenerator,
                                          IFocusProModificationApplierFactory applierFactory)
            : base(unitOfWorkFactory, entityChangeGenerator, applierFactory) 
            
        {
            
        }
    }
}
