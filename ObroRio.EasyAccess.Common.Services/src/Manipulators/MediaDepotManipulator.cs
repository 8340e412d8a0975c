/*
 * Connects an IMediaManager to the generic manipulator and validator contracts for MediaDepot.
 * Each member makes one call to the media manager. That manager also serves the medium and medium
 * time profile adapters.
 */
using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    public class MediaDepotManipulator : IEntityManipulator<MediaDepot, int>, IEntityValidator<MediaDepot, int>
    {
        private readonly IMediaManager manager;

        public MediaDepotManipulator(IMediaManager manager)
        {
            this.manager = manager;
        }

        public MediaDepot CreateNew()
        {
            return manager.CreateNewMediaDepot();
        }

        public void InsertOrUpdate(MediaDepot mediaDepot)
        {
            manager.InsertOrUpdateMediaDepot(mediaDepot);
        }

        public ValidationResult<MediaDepot> ValidateProperty(MediaDepot entity,
                                                             Expression<Func<MediaDepot, object>> propertyDescriptor)
        {
            return manager.ValidateMediaDepotProperty(entity, propertyDescriptor);
        }

        public ValidationResult<MediaDepot> Validate(MediaDepot entity)
        {
            return manager.ValidateMediaDepot(entity);
        }

        /// <summary>
        /// The object goes to the manager's general RevertChanges method uncast. The media time
        /// profile adapter, by contrast, uses a dedicated typed revert method.
        /// </summary>
        public void RevertChanges(object untypedEntity)
        {
            manager.RevertChanges(untypedEntity);
        }
    }
}
