namespace ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit
{
    using ObroRio.EasyAccess.Data.DataLayer.Repositories;

    /// <summary>
    /// Base for the per-family mass edit queries. TMedium must derive from ElectronicMedium, so
    /// shared columns stay in one place.
    /// </summary>
    public abstract class MediaMassEditQuery<TMedium> : IMediaMassEditQuery<TMedium>
        where TMedium : ElectronicMedium
    {
        protected MediaMassEditQuery(IUnitOfWorkFactory unitOfWorkFactory)
        {
            UnitOfWorkFactory = unitOfWorkFactory;
        }

        protected IUnitOfWorkFactory UnitOfWorkFactory { get; private set; }

        /// <summary>
        /// Returns every medium of the given locking plan for the subclass's medium family.
        /// </summary>
        public abstract System.Collections.Generic.IEnumerable<TMedium> GetAllMedia(int lockingPlanId);
    }
}
