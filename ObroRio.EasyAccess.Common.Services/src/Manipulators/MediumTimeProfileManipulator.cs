/*
 * Connects an IMediaManager to the generic manipulator and validator contracts for
 * MediumTimeProfile. Each member makes one call to the media manager. Reverting uses the manager's
 * dedicated typed method for time profiles rather than the general one, so the untyped argument is
 * converted first.
 */
using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    public class MediumTimeProfileManipulator : IEntityManipulator<MediumTimeProfile, int>,
                                                IEntityValidator<MediumTimeProfile, int>
    {
        private readonly IMediaManager mediaManager;

        public MediumTimeProfileManipulator(IMediaManager mediaManager)
        {
            this.mediaManager = mediaManager;
        }

        public MediumTimeProfile CreateNew()
        {
            return mediaManager.CreateNewMediumTimeProfile();
        }

        public void InsertOrUpdate(MediumTimeProfile mediumTimeProfile)
        {
            mediaManager.InsertOrUpdateMediumTimeProfile(mediumTimeProfile);
        }

        public ValidationResult<MediumTimeProfile> ValidateProperty(MediumTimeProfile entity,
                                                                    Expression<Func<MediumTimeProfile, object>>
                                                                        propertyDescriptor)
        {
            return mediaManager.ValidateMediumTimeProfileProperty(entity, propertyDescriptor);
        }

        public ValidationResult<MediumTimeProfile> Validate(MediumTimeProfile entity)
        {
            return mediaManager.ValidateMediumTimeProfile(entity);
        }

        public void RevertChanges(object untypedEntity)
        {
            // The as operator returns null instead of throwing for any object that is not a
            // MediumTimeProfile. The manager therefore receives null both for wrong types and for
            // null input, and must handle that case.
            mediaManager.RevertMediumTimeProfileChanges(untypedEntity as MediumTimeProfile);
        }
    }
}
