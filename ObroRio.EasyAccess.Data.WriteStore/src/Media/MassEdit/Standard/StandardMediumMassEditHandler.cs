namespace ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit.Standard
{
    using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
    using ObroRio.EasyAccess.Data.Model.Media;
    using ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Media;

    /// <summary>
    /// Concrete standard media mass edit handler.
    /// </summary>
    public class StandardMediumMassEditHandler : MediumMassEditHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StandardMediumMassEditHandler"/> class.
        /// </summary>
        /// <param name="unitOfWorkFactory">
        /// The unit of work factory.
        /// </param>
        /// <param name="mediumEntityChangeGenerator">
        /// The standard medium job change generator.
        /// </param>
        /// <param name="applierFactory">
        /// The concrete standard media modification singleModificationAppliers.
        /// </param>
        public StandardMediumMassEditHandler(
            IUnitOfWorkFactory unitOfWorkFactory, 
            IStandardMediumEntityChangeGenerator mediumEntityChangeGenerator,
            IStandardMediumAppliersFactory applierFactory)
            : base(unitOfWorkFactory, mediumEntityChangeGenerator, new StandardModificationChangeMapper(), applierFactory)
        {
        }

        /// <summary>
        /// Creates a media model with standard concrete implementation. The parameters are known, decisions are made based on them.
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
            // Standard media use the same model class as focus media; only the applier tables and
            // the change mapper differ between the two handlers.
            return new StandardFocusElectronicMedium { Id = id, Timestamp = timestamp };
        }
    }
}
