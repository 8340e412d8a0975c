/*
 * Exposes the job modifications an entity view-model has gathered, plus a method that resets that
 * collection.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Common.Services;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public interface IEntityViewModelWithJobs
    {
        ICollection<IJobModification> JobModifications { get; }
        void ResetJobModifications();
    }
}
