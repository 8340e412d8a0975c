/*
 * Presents one LogEntry as a grid row whose properties read directly from Entity, which the grid
 * sets later through SetEntity. The editable base gets the logging manager's LogEntryManipulator.
 * The detail-expansion interface is met only by members that report nothing expanded or throw.
 */
using System;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.Logging;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using DevExpress.Xpf.Grid;

namespace ObroRio.EasyAccess.Presentation.Logging.ViewModels
{
    public class ManagementLogViewModel : EditableEntityViewModel<LogEntry>, IEntityViewModelWithDetails<LogEntry>
    {
        private readonly ILoggingManager loggingManager;

        /// <summary>
        /// Fixed at false, since none of the detail methods can expand a row.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return false;
            }
        }

        public string Username
        {
            get
            {
                return Entity.Username;
            }
        }
        public DateTime TimeStamp
        {
            get
            {
                return Entity.TimeStamp;
            }
        }

        public string Content
        {
            get
            {
                return Entity.Content;
            }
        }
        /// <summary>
        /// Raw log type id of the entry. When the management grid loads rows, it asks for
        /// LogType.ManagementLog entries.
        /// </summary>
        public int LogTypeId
        {
            get
            {
                return Entity.LogTypeId;
            }
        }

        /// <summary>
        /// The null test inside the base call prevents a NullReferenceException when
        /// LogEntryManipulator is read. Callers therefore see the explicit ArgumentNullException
        /// below.
        /// </summary>
        public ManagementLogViewModel(ILoggingManager loggingManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices)
            : base(loggingManager == null ? null : loggingManager.LogEntryManipulator,
                unitOfWork, uiServices)
        {
            if (loggingManager == null)
            {
                throw new ArgumentNullException("loggingManager");
            }

            this.loggingManager = loggingManager;
        }

        #region IViewModelWithDetails Members

        /// <summary>
        /// Calling any of these three methods throws NotSupportedException.
        /// </summary>
        public void RefreshExpandedDetails(Action doneCallback)
        {
            throw new NotSupportedException();
        }

        public void ExpandDetails(RowAllowEventArgs args = null, Action doneCallback = null)
        {
            throw new NotSupportedException();
        }

        public void CollapseDetails(RowAllowEventArgs args)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
