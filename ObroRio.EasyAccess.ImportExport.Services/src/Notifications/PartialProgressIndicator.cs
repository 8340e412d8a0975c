/*
 * Maps the progress of one step onto a slice of an overall progress bar. Local done/total or
 * percent values are scaled into the range from globalStartProgress to globalEndProgress and
 * forwarded to the wrapped indicator, always against globalMaximumProgress. BeginProgress and
 * EndProgress jump straight to the two ends of the slice.
 */
using System;
using ObroRio.EasyAccess.Common.Core.Notifications;

namespace ObroRio.EasyAccess.ImportExport.Services.Notifications
{
    public class PartialProgressIndicator : IProgressIndicator
    {
        private readonly IProgressIndicator globalProgressIndicator;
        private readonly int globalStartProgress;
        private readonly int globalEndProgress;
        private readonly int globalMaximumProgress;
        private readonly int progressRange;
        
        public PartialProgressIndicator(IProgressIndicator globalProgressIndicator, int globalStartProgress, int globalEndProgress, int globalMaximumProgress)
        {
            this.globalProgressIndicator = globalProgressIndicator;
            this.globalStartProgress = globalStartProgress;
            this.globalEndProgress = globalEndProgress;
            this.globalMaximumProgress = globalMaximumProgress;
            // Clamped to zero, so an end below the start gives a slice of width zero and every
            // update reports the start value.
            progressRange = Math.Max(this.globalEndProgress - this.globalStartProgress, 0);
        }

        public void BeginProgress()
        {
            globalProgressIndicator.SetProgress(globalStartProgress, globalMaximumProgress);
        }

        public void SetProgress(int done, int total)
        {
            // Example: start 20, end 60, done 3 of total 4 gives 40 / 4 * 3 = 30, so 50 is sent to
            // the wrapped indicator; the cast truncates any fraction.
            int progress = (int)((double)progressRange / (double)total * (double)done) + globalStartProgress;
            globalProgressIndicator?.SetProgress(progress, globalMaximumProgress);
        }

        public void SetProgressPercent(int percent)
        {
            // Example: start 20, end 60, percent 25 gives 40 / 100 * 25 = 10, so 30 is sent;
            // nothing clamps the percent, so values above 100 go past the slice end.
            int progress = (int) ((double) progressRange / 100d*(double) percent) + globalStartProgress;
            globalProgressIndicator.SetProgress(progress, globalMaximumProgress);
        }


        public void EndProgress()
        {
            globalProgressIndicator.SetProgress(globalEndProgress, globalMaximumProgress);
        }
    }
}
