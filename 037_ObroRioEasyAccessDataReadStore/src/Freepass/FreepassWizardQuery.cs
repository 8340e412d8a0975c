using ObroRio.EasyAccess.Data.DataLayer.Repositories;

namespace ObroRio.EasyAccess.Data.ReadStore.Freepass
{
    /// <summary>
    /// Holds only the factory so that wizard queries can open their own units of work.
    /// </summary>
    public class FreepassWizardQuery : IFreepassWizardQuery
    {
        private readonly IUnitOfWorkFactory uowFactory;

        public FreepassWizardQuery(IUnitOfWorkFactory uowFactory)
        {
            this.uowFactory = uowFactory;
        }
    }
}
