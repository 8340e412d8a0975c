/*
 * Wraps one LogEntry as an editable grid row. It exposes the entry's fields directly and turns its
 * optional event id into an event code and a localized event name. Both lookups go through a
 * per-instance dictionary of all log events, which is loaded from the logging manager on first use
 * and reused afterwards. The detail-expansion members do nothing and IsExpanded is always false,
 * since these rows have no details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.Logging;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using LogEventNames = ObroRio.EasyAccess.Common.Localization.Model.LogEntry.LogEvent.EnumNames;

namespace ObroRio.EasyAccess.Presentation.Logging.ViewModels
{
    public class SystemLogViewModel : EditableEntityViewModel<LogEntry>, IEntityViewModelWithDetails<LogEntry>
    {
        #region Class members

        private readonly ILoggingManager loggingManager;
        /// <summary>
        /// Null until the first GetLogEvent call fills it, after which it holds every log event
        /// keyed by Id for this instance.
        /// </summary>
        private Dictionary<int, LogEvent> logEvents;

        #endregion Class members

        #region Public properties

        public bool IsExpanded => false;

        public string Username => Entity.Username;

        public DateTime TimeStamp => Entity.TimeStamp;

        public string Content => Entity.Content;

        public int LogTypeId => Entity.LogTypeId;

        /// <summary>
        /// Yields an empty string when the entry has no event id, so such rows never trigger the
        /// event lookup.
        /// </summary>
        public string EventCode => EventId.HasValue ? GetLogEvent(Entity.EventId.Value).Code : string.Empty;

        public string EventName
        {
            get
            {
                var name = string.Empty;
                if (EventId.HasValue)
                {
                    // The event's LocKeyCode is resolved against the LogEventNames resources;
                    // without an event id the name stays empty.
                    var locKeyCode = GetLogEvent(Entity.EventId.Value).LocKeyCode;
                    name = LocalizeKeyCode(locKeyCode, LogEventNames.ResourceManager);
                }
                return name;
            }
        }

        public int? EventId => Entity.EventId;

        #endregion Public properties
        
        #region Construction

        /// <summary>
        /// Prepare viewmodel for displaying log events.
        /// </summary>
        public SystemLogViewModel(ILoggingManager loggingManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices)
            : base(loggingManager?.LogEntryManipulator, unitOfWork, uiServices)
        {
            // Rejects a missing manager with ArgumentNullException; the base call uses ?. so
            // evaluating its argument does not itself dereference null.
            if (loggingManager == null)
            {
                throw new ArgumentNullException(nameof(loggingManager));
            }

            this.loggingManager = loggingManager;
        }

        #endregion Construction

        #region Private methods

        private IEnumerable<LogEntry> LoadData()
        {
            return loggingManager.GetAllLogEntryFullDetails(1);
        }

        #endregion Private methods

        #region IEntityDetailViewModel
        
        /// <summary>
        /// No action necessary because syslogs have no expandable details. 
        /// Arguments supplied by DevExpress execution pipeline.
        /// </summary>
        public void RefreshExpandedDetails(Action doneCallback)
        {
        }

        /// <summary>
        /// Detail view of syslog is not expandable.
        /// Arguments supplied by DevExpress execution pipeline.
        /// </summary>
        public void ExpandDetails(RowAllowEventArgs args = null, Action doneCallback = null)
        {
        }

        /// <summary>
        /// Detail view of syslog is not expandable.
        /// Arguments supplied by DevExpress execution pipeline.
        /// </summary>
        public void CollapseDetails(RowAllowEventArgs args)
        {
        }

        #endregion IEntityDetailViewModel

        #region Helper functions

        private LogEvent GetLogEvent(int id)
        {
            if (logEvents == null)
            {
                // Loads all events once; ToDictionary throws ArgumentException if two events share
                // an Id. For an entry with EventId 7, EventCode and EventName both read the same
                // cached dictionary.
                logEvents = loggingManager.GetAllLogEvents().ToDictionary(e => e.Id);
            }

            // Throws KeyNotFoundException when no event has this id, and that exception surfaces
            // from EventCode or EventName.
            return logEvents[id];
        }

        #endregion Helper functions
    }
}
