/*
 * Holds the job modifications a view-model has collected, and ClearJobModifications empties them.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Common.Services;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public interface IJobTriggeringViewModel
    {
        ICollection<IJobModification> JobModifications { get; }
        void ClearJobModifications();
    }
}
