/*
 * Connects an IMediaManager to the generic manipulator and validator contracts for Medium.
 * Validation and reverting pass straight through. Creation is refused, and saving maps only to the
 * manager's update call. The creation, saving and reverting members are virtual, so a subclass can
 * change them.
 */
using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    /// <summary>
    /// The attribute lists the Focus, FocusPro and Standard philosophies, the same three names that
    /// have their own components manager classes.
    /// </summary>
    [PhilosophySpecific(Philosophy.Focus, Philosophy.FocusPro, Philosophy.Standard)]
    public class MediaManipulator : IEntityManipulator<Medium, int>,
                                    IEntityValidator<Medium, int>
    {
        private readonly IMediaManager mediaManager;

        public MediaManipulator(IMediaManager mediaManager)
        {
            this.mediaManager = mediaManager;
        }

        /// <summary>
        /// This always throws InvalidOperationException, because media enter the system only by
        /// import. Since the member is virtual, a subclass is the only place where creation could
        /// be changed.
        /// </summary>
        public virtual Medium CreateNew()
        {
            throw new InvalidOperationException("Adding new media not allowed! Media can be only imported!");
        }

        public ValidationResult<Medium> ValidateProperty(Medium entity,
                                                         Expression<Func<Medium, object>> propertyDescriptor)
        {
            return mediaManager.ValidateMediaProperty(entity, propertyDescriptor);
        }

        public ValidationResult<Medium> Validate(Medium entity)
        {
            return mediaManager.ValidateMedium(entity);
        }

        /// <summary>
        /// Only UpdateMedium is called, which matches media never being created through this
        /// adapter.
        /// </summary>
        public virtual void InsertOrUpdate(Medium entity)
        {
            mediaManager.UpdateMedium(entity);
        }

        public virtual void RevertChanges(object untypedEntity)
        {
            mediaManager.RevertChanges(untypedEntity);
        }
    }
}
