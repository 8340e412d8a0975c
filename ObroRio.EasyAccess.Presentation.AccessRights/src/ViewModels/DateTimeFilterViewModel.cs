/*
 * Holds a date and a time of day entered separately. Apply combines them into the filter time of
 * the given fast-grid model, and Reset clears both and the grid's filter. hasChanged tracks edits
 * since the last apply or reset, so Apply is enabled only after an edit and with both parts set.
 * FastGridViewModel must be assigned before either command runs.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using ObroRio.EasyAccess.Presentation.Common;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.AccessRights.ViewModels {
  public class DateTimeFilterViewModel : ViewModelBase {
    private readonly Utility.Logging.ILogger logger;
    private DateTime? date;
    private TimeSpan? time;
    private bool hasChanged;

    public DateTimeFilterViewModel(Utility.Logging.ILogger logger) {
      this.logger = logger;
      this.ApplyCommand = new SafeRelayCommand(this.ApplyFilter, this.CanApplyFilter);
      this.ResetCommand = new SafeRelayCommand(this.ResetFilter, logger);
    }

    public DateTime? Date {
      get => this.date;
      set {
        if (this.Set(ref this.date, value)) {
          this.hasChanged = true;
        }
      }
    }

    /// <summary>
    /// Shown as hours and minutes, so 8 h 5 min reads "08:05". A blank input clears the time; other
    /// input is parsed and rounded by TimeSpanHelper and rejected above TimeRange.MaximumTime. On
    /// any error the time is cleared and the exception rethrown, and no change notification is
    /// raised.
    /// </summary>
    public string TimeString {
      get => this.time == null
        ? null
        : $"{this.time.Value.Hours:D2}:{this.time.Value.Minutes:D2}";
      set {
        try {
          if (string.IsNullOrWhiteSpace(value)) {
            this.time = null;
          }
          else {
            this.time = TimeSpanHelper.StringToRoundedTimeSpan(value);
            if (this.time > Data.Model.TimeProfiles.TimeRange.MaximumTime) {
              throw new ArgumentOutOfRangeException(nameof(value));
            }
          }

          this.hasChanged = true;
        }
        catch {
          this.time = null;
          throw;
        }

        this.RaisePropertyChanged(() => this.TimeString);
      }
    }

    public ICommand ApplyCommand { get; }

    public ICommand ResetCommand { get; }

    internal AccessRightsFastGridViewModel FastGridViewModel { get; set; }

    private bool CanApplyFilter() {
      return this.hasChanged && this.Date != null && this.time != null;
    }

    private void ApplyFilter()
    {
      if (this.Date != null && this.time != null)
      {
        this.hasChanged = false;
        // Any time part of Date is dropped before the entered time is added, so a day plus 13:30
        // gives that day at 13:30.
        this.FastGridViewModel.FilterDateTime = this.Date.Value.Date + this.time.Value;
      }
    }

    private void ResetFilter() {
      // Date goes through its setter to notify the view. That sets hasChanged, which the line
      // after resets. time is a plain field, so TimeString is raised by hand.
      this.Date = null;
      this.time = null;
      this.hasChanged = false;
      this.RaisePropertyChanged(() => this.TimeString);

      this.FastGridViewModel.FilterDateTime = null;
    }
  }
}
