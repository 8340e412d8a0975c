/*
 * Wraps one ErrorLog entity as a grid row whose getter-only properties read straight from Entity,
 * which the grid supplies through SetEntity after construction. The editable base receives the
 * logging manager's ErrorLogManipulator. The detail-expansion members of the interface report
 * nothing expanded and throw when called.
 */
using System;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.Logging;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using DevExpress.Xpf.Grid;

namespace ObroRio.EasyAccess.Presentation.Logging.ViewModels
{
    public class ErrorLogViewModel : EditableEntityViewModel<ErrorLog>, IEntityViewModelWithDetails<ErrorLog>
    {
        private readonly ILoggingManager loggingManager;

        /// <summary>
        /// The manipulator is read in the base call, which runs before this body. The null test
        /// inside that call avoids a NullReferenceException, so callers get the
        /// ArgumentNullException below instead.
        /// </summary>
        public ErrorLogViewModel(ILoggingManager loggingManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices)
            : base(loggingManager == null ? null : loggingManager.ErrorLogManipulator,
                unitOfWork, uiServices)
        {
            if (loggingManager == null)
            {
                throw new ArgumentNullException("loggingManager");
            }

            this.loggingManager = loggingManager;
        }

        /// <summary>
        /// Always false, matching the detail methods below, none of which can expand a row.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return false;
            }
        }

        public string LoginName
        {
            get
            {
                return Entity.LoginName;
            }
        }
        public DateTime TimeStamp
        {
            get
            {
                return Entity.TimeStamp;
            }
        }

        public string ErrorMessage
        {
            get
            {
                return Entity.ErrorMessage;
            }
        }
        public string ErrorContent
        {
            get
            {
                return Entity.Content;
            }
        }

        #region IViewModelWithDetails Members

        /// <summary>
        /// Each of these three methods throws NotSupportedException, so a row has no details to
        /// refresh, expand or collapse.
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
