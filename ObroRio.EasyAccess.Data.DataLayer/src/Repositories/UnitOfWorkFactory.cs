namespace ObroRio.EasyAccess.Data.DataLayer.Repositories
{
    public class UnitOfWorkFactory : IUnitOfWorkFactory
    {
        #region PUBLIC METHODS

        public IUnitOfWork Create()
        {
            // Each call creates a new unit of work on the "GarveDexAccess" connection name. The
            // caller owns it.
            return new UnitOfWork("GarveDexAccess");
        }

        #endregion
    }
}
