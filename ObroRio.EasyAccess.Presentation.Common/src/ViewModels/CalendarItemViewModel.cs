/*
 * Wraps a Calendar for binding and exposes its Id, Name and Description as read-only values. Each
 * getter reads the wrapped calendar at that moment, and the class raises no change notifications
 * for these properties; the constructor rejects a null calendar.
 */
using System;
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Data.Model.Calendars;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
  public class CalendarItemViewModel : ViewModelBase
  {
    private readonly Calendar calendar;

    public int Id
    {
      get
      {
        return this.calendar.Id;
      }
    }

    public string Name
    {
      get
      {
        return this.calendar.Name;
      }
    }

    public string Description
    {
      get
      {
        return this.calendar.Description;
      }
    }

    public CalendarItemViewModel(Calendar calendar)
    {
      if (calendar == null)
        throw new ArgumentNullException(nameof (calendar));
      this.calendar = calendar;
    }
  }
}
