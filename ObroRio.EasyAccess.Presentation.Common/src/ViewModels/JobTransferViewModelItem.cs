/*
 * Row view model for one job transfer. It wraps a JobTransfer and derives display values from it
 * and from an optional EntryPoint that is set after construction. Every value is computed on each
 * read, and no change notification is raised for any of them.
 */
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Jobs;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public class JobTransferViewModelItem : ViewModelBase
    {
        private readonly bool hideJobNumber;
        
        public JobTransfer JobTransfer { get; private set; }

        public EntryPoint EntryPoint { get; set; }

        public bool UseStoredJob { get; set; }

        public int EstimatedJobSize { get; set; }

        /// <summary>
        /// Null when the job number is 0 or when hideJobNumber was passed to the constructor; for
        /// example, number 42 with hideJobNumber false gives 42.
        /// </summary>
        public int? JobNumber
        {
            get
            {
                if (JobTransfer.JobNumber != 0 && !hideJobNumber)
                    return JobTransfer.JobNumber;
                else
                    return null;
            }
        }

        /// <summary>
        /// The electronic component takes precedence over the medium, so a transfer with both
        /// yields the SC form; with neither, the result is an empty string.
        /// </summary>
        public string TargetIdentification
        {
            get
            {
                if (JobTransfer.ElectronicComponent != null)
                    return "SC" + JobTransfer.ElectronicComponent.CylinderCode;
                else if (JobTransfer.Medium != null)
                    return "MC" + JobTransfer.Medium.MediumCode;
                else
                    return string.Empty;
            }
        }

        public string PersonFirstName => JobTransfer?.Medium?.Person?.FirstName;

        public string PersonLastName => JobTransfer?.Medium?.Person?.LastName;

        /// <summary>
        /// Levels 0 and 1 of the entry point's hierarchy give the property and building names; both
        /// stay null until EntryPoint is assigned.
        /// </summary>
        public string PropertyName => EntryPoint == null ? null 
            : HierarchyHelper.GetHierarchyNameAtLevel(this.EntryPoint, 0);

        public string BuildingName => EntryPoint == null ? null
            : HierarchyHelper.GetHierarchyNameAtLevel(this.EntryPoint, 1);

        public string RoomName => EntryPoint?.RoomName;

        public JobTransferViewModelItem(JobTransfer job, bool hideJobNumber = false)
        {
            JobTransfer = job;
            this.hideJobNumber = hideJobNumber;
        }
    }
}
