/*
 * Wraps a MediaDepot for display and reads Id, Name and Description straight from it; Depot
 * returns the same wrapped instance.
 */
namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    using ObroRio.EasyAccess.Data.Model.Media;

    public class DepotItem : ViewModelBase
    {
        private readonly MediaDepot depot;

        public DepotItem(MediaDepot depot)
        {
            this.depot = depot;
        }

        public MediaDepot Depot => this.depot;

        public int Id => this.depot.Id;
        public string Name => this.depot.Name;

        public string Description => this.depot.Description;
    }
}
