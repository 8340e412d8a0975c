/*
 * Tracks a shared busy state and the header text shown with a busy indicator. IsBusyOn and
 * IsBusyOff keep a counter under a lock, so IsBusy turns on with the first open operation and off
 * when the last one ends; BeginProgress and EndProgress call them. The header setters turn
 * progress values or localized texts into IsBusyHeader, and each property setter raises its own
 * change notification for bound views.
 */
using System;
using System.Windows;
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public class IsBusyService : GalaSoft.MvvmLight.ViewModelBase, IIsBusyService, IProgressIndicator
    {
        /// <summary>
        /// Guards parallelOperationsCount so that IsBusyOn and IsBusyOff calls from several threads
        /// keep the count consistent.
        /// </summary>
        private readonly object parallelOperationsLock = new object();
        private bool isBusy;
        /// <summary>
        /// Default format for progress headers, e.g. a rounded 42 becomes "42%"; SetProgress and
        /// SetProgressPercent format with whatever value ProgressHeaderFormatString holds.
        /// </summary>
        private string progressHeaderFormatString = "{0}%";
        private bool isFinishedOk;
        private bool isFinishedFailure;
        private string isBusyHeader;
        private bool showCustomContent;
        /// <summary>
        /// Number of operations opened by IsBusyOn and not yet closed by IsBusyOff; it never drops
        /// below zero.
        /// </summary>
        private int parallelOperationsCount;

        public bool IsBusy
        {
            get
            {
                return isBusy;
            }

            private set
            {
                isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        public string ProgressHeaderFormatString
        {
            get
            {
                return progressHeaderFormatString;
            }

            set
            {
                progressHeaderFormatString = value;
                RaisePropertyChanged(() => ProgressHeaderFormatString);
            }
        }

        public string IsBusyHeader
        {
            get
            {
                return isBusyHeader;
            }

            private set
            {
                isBusyHeader = value;
                RaisePropertyChanged(() => IsBusyHeader);
            }
        }

        public bool IsFinishedOk
        {
            get
            {
                return isFinishedOk;
            }

            set
            {
                isFinishedOk = value;
                RaisePropertyChanged(() => IsFinishedOk);
            }
        }

        public bool IsFinishedFailure
        {
            get
            {
                return isFinishedFailure;
            }

            set
            {
                isFinishedFailure = value;
                RaisePropertyChanged(() => IsFinishedFailure);
            }
        }

        public bool ShowCustomContent
        {
            get
            {
                return showCustomContent;
            }

            set
            {
                showCustomContent = value;
                RaisePropertyChanged(() => ShowCustomContent);
            }
        }

        public DataTemplate CustomContent { get; private set; }

        public int ParallelOperationsCount
        {
            get { return parallelOperationsCount; }
        }

        /// <summary>
        /// Clears the busy indicator.
        /// </summary>
        public void Clear()
        {
            IsBusyHeader = string.Empty;
            IsBusy = false;
        }

        public void IsBusyOn()
        {
            lock (parallelOperationsLock)
            {
                parallelOperationsCount++;

                // Only the step from zero to one sets IsBusy, so nested or parallel operations do
                // not raise the notification again.
                if (parallelOperationsCount == 1)
                {
                    IsBusy = true;
                }
            }
        }

        public void IsBusyOff()
        {
            lock (parallelOperationsLock)
            {
                // An IsBusyOff with no open operation leaves the count at zero instead of making
                // it negative.
                if (parallelOperationsCount > 0)
                {
                    parallelOperationsCount--;
                }

                // E.g. after two IsBusyOn calls, the first IsBusyOff leaves the count at 1 and
                // IsBusy true; the second brings it to 0 and clears IsBusy.
                if (parallelOperationsCount == 0)
                {
                    IsBusy = false;
                }
            }

            // Runs outside the lock on every call, so custom content is hidden even while other
            // operations keep IsBusy true.
            ShowCustomContent = false;
        }

        public void SetValidationHeader()
        {
            IsBusyHeader = CommonStrings.Validation;
        }

        public void SetImportingProgressHeader(int done, int total)
        {
            // A zero total returns early and leaves the header unchanged rather than formatting an
            // infinite or NaN percentage.
            if (total == 0)
            {
                return;
            }

            // The ratio is scaled to percent and rounded, e.g. 1 of 3 gives 33.33, shown as 33 in
            // the localized text.
            IsBusyHeader = string.Format(CommonStrings.ImportingEntities, Math.Round(done / (double)total * 100));
        }

        public void SetCustomHeader(string header)
        {
            IsBusyHeader = header;
        }

        public void SetCustomContent(DataTemplate template)
        {
            CustomContent = template;
        }

        public void BeginProgress()
        {
            IsBusyOn();
        }

        public void SetProgress(int done, int total)
        {
            if (total == 0)
            {
                return;
            }

            var percentage = done / (double)total * 100;
            IsBusyHeader = string.Format(ProgressHeaderFormatString, Math.Round(percentage));
        }

        public void SetProgressPercent(int percent)
        {
            // The percent goes into the format unchanged, without rounding or a range check.
            IsBusyHeader = string.Format(ProgressHeaderFormatString, percent);
        }

        public void EndProgress()
        {
            IsBusyOff();
        }
    }
}
