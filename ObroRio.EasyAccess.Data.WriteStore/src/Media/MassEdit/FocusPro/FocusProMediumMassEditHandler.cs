/*
 * Specialises the medium mass-edit handler for FocusPro media by handing the FocusPro change
 * generator, change mapper and applier factory to the base.
 */
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Media;

namespace ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit.FocusPro
{
    public class FocusProMediumMassEditHandler : MediumMassEditHandler
    {
        public FocusProMediumMassEditHandler(IUnitOfWorkFactory unitOfWorkFactory, IFocusProMediumEntityChangeGenerator mediumEntityChangeGenerator, IFocusProMediumAppliersFactory applierFactory)
            : base(unitOfWorkFactory, mediumEntityChangeGenerator, new FocusProMediumModificationChangeMapper(), applierFactory)
        {
        }

        /// <summary>
        /// New models for an id are StandardFocusElectronicMedium instances with only Id and
        /// Timestamp set, and every other property keeps its default.
        /// </summary>
        protected override Medium CreateMediumModel(int id, byte[] timestamp)
        {
            return new StandardFocusElectronicMedium { Id = id, Timestamp = timestamp };
        }
    }
}
