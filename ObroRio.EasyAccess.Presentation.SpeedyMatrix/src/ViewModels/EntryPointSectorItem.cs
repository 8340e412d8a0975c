/*
 * Wraps an EntryPointSector entity for display. It exposes the entity itself and forwards its
 * property, building, floor and tenant names as read-only properties.
 */
using ObroRio.EasyAccess.Common.Services.SpeedyMatrix;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.SpeedyMatrix.ViewModels
{
    public class EntryPointSectorItem : ViewModelBase
    {
        /// <summary>
        /// Set once in the constructor and not checked for null, so with a null entity each
        /// forwarding getter would throw on read.
        /// </summary>
        private readonly EntryPointSector entryPointSector;

        /// <summary>
        /// Returns the same instance passed in, so a selected item can be mapped back to its
        /// entity.
        /// </summary>
        public EntryPointSector Entity { get { return entryPointSector; } }

        public string PropertyName { get { return entryPointSector.PropertyName; } }

        public string BuildingName { get { return entryPointSector.BuildingName; } }

        public string FloorName { get { return entryPointSector.FloorName; } }

        public string TenantCompany { get { return entryPointSector.TenantCompany; } }

        public EntryPointSectorItem(EntryPointSector entryPointSector)
        {
            this.entryPointSector = entryPointSector;
        }
    }
}
