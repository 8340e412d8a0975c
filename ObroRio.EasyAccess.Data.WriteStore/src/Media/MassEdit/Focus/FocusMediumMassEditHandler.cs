namespace ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit.Focus
{
    using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
    using ObroRio.EasyAccess.Data.Model.Media;
    using ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Media;

    /// <summary>
    /// Concrete focus media mass edit request handler.
    /// </summary>
    public class FocusMediumMassEditHandler : MediumMassEditHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FocusMediumMassEditHandler"/> class.
        /// </summary>
        /// <param name="unitOfWorkFactory">
        /// The unit of work factory.
        /// </param>
        /// <param name="mediumEntityChangeGenerator">
        /// The focus medium job change generator.
        /// </param>
        /// <param name="applierFactory">
        /// The concrete focus media modification singleModificationAppliers.
        /// </param>
        public FocusMediumMassEditHandler(
            IUnitOfWorkFactory unitOfWorkFactory, 
            IFocusMediumEntityChangeGenerator mediumEntityChangeGenerator,
            IFocusMediumAppliersFactory applierFactory)
            : base(unitOfWorkFactory, mediumEntityChangeGenerator, new FocusMediumModificationChangeMapper(), applierFactory)
        {
        }

        /// <summary>
        /// Creates the concrete implementation of focus media model
        /// </summary>
        /// <param name="id">
        /// The identifier.
        /// </param>
        /// <param name="timestamp">
        /// The timestamp.
        /// </param>
        /// <returns>
        /// The concrete implementation of <see cref="Medium"/>.
        /// </returns>
        protected override Medium CreateMediumModel(int id, byte[] timestamp)
        {
            // The stub carries only id and timestamp; any other property an applier reads keeps
            // its default value, as nothing is loaded from the database.
            return new StandardFocusElectronicMedium() { Id = id, Timestamp = timestamp };
        }
    }
}
