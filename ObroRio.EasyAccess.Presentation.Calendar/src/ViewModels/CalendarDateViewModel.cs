/*
 * Wraps one CalendarDetail record for the calendar date grid and the add/edit form, and exposes
 * its date, holiday type and yearly repeat flag to bindings and, through IColoredDateItem, to a
 * calendar control that colors dates. The form edits two string properties, HolidayType and
 * SeriesType, which hold localized names. Their setters turn the chosen name back into the
 * entity's HolidayTypeId and RepeatYearly.
 */
using System;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.CustomControls;
using System.Windows.Media;

namespace ObroRio.EasyAccess.Presentation.Calendar.ViewModels
{
    /// <summary>
    /// Contains the methods to automatically update and specify the Calendar
    /// Entity according to its changing values occurred due to user performed
    /// actions on Add/Edit form
    /// </summary>
    public class CalendarDateViewModel : ViewModelBase, IColoredDateItem
    {
        #region Fields
        private readonly CalendarDetail calendarDetail;
        /// <summary>
        /// Only handed out through EntityClone; nothing in this class writes to it.
        /// </summary>
        private readonly CalendarDetail calendarDetailCloneOriginal;

        // backing properties
        private string seriesType;
        private string holidayType;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// When listmode is true, the item feeds a grid: the two string backing fields stay null
        /// and the entity's date is overwritten with today.
        /// </summary>
        public CalendarDateViewModel(CalendarDetail calendarDetail, CalendarDetail calendarDetailCloneOriginal, bool listmode = false)
        {
            this.calendarDetail = calendarDetail;
            this.calendarDetailCloneOriginal = calendarDetailCloneOriginal;
            // Id reads through Entity, so calendarDetail must be assigned before this line; an Id
            // of 0 counts as new.
            IsNew = (Id == 0);

            // Do not initialize the values when dates are displayed on grid.
            if (!listmode)
            {
                // RepeatYearly true maps to the localized Repetitive name and false maps to
                // OneOff; GetRepetitiveValue reverses this.
                seriesType = Entity.RepeatYearly ? ObroRio.EasyAccess.Common.Localization.Model.CalendarDetail.SeriesType.EnumNames.Repetitive : ObroRio.EasyAccess.Common.Localization.Model.CalendarDetail.SeriesType.EnumNames.OneOff;
                // An id outside the four known holiday types yields an empty string here.
                holidayType = GetHolidayNameById(Entity.HolidayTypeId);
                // In form mode IsNew ends up false even when Id is 0, which overrides the check
                // above.
                IsNew = false;
            }
            else
            {
                Date = DateTime.Today;
            }
        }

        #endregion Constructor

        #region Properties

        public CalendarDetail Entity
        {
            get { return calendarDetail; }
        }

        public CalendarDetail EntityClone
        {
            get { return calendarDetailCloneOriginal; }
        }

        public int Id
        {
            get { return Entity.Id; }
        }

        public DateTime Date
        {
            get
            {
                return Entity.Date;
            }
            set
            {
                // The setter writes straight to the wrapped entity and raises no property-changed
                // notification.
                if (Entity.Date != value)
                {
                    Entity.Date = value;
                }
            }
        }

        public int HolidayTypeId
        {
            get { return Entity.HolidayTypeId; }
        }

        public bool RepeatYearly
        {
            get
            {
                return Entity.RepeatYearly;
            }
        }

        #endregion Properties

        #region IColoredDateItem

        public DateTime ColoredDate
        {
            get { return Entity.Date; }
        }

        public Brush Color
        {
            get
            {
                // The brush is looked up on each read from the entity's current HolidayTypeId.
                return HolidayTypeColor.GetColor(Entity.HolidayTypeId);
            }
        }

        public bool Repetitive
        {
            get { return Entity.RepeatYearly; }
        }

        public string HolidayType
        {
            get
            {
                return holidayType;
            }
            set
            {
                if (holidayType != value)
                {
                    holidayType = value;
                    // The field is assigned first because GetHolidayTypeIdByName reads the
                    // HolidayType property; swapping these lines would convert the old name.
                    Entity.HolidayTypeId = GetHolidayTypeIdByName();
                }
            }
        }
        public string SeriesType
        {
            get
            {
                return seriesType;
            }
            set
            {
                if (seriesType != value)
                {
                   seriesType = value;
                   // The same order applies here: GetRepetitiveValue reads SeriesType, so the
                   // field must already hold the new value.
                   Entity.RepeatYearly = GetRepetitiveValue();
                }
            }
        }
   
        public bool IsNew { get; set; }

        #endregion IColoredDateItem

        #region Helper Methods


        /// <summary>
        /// Turns a data-model holiday type id into its localized display name, the reverse of
        /// GetHolidayTypeIdByName for the four known ids.
        /// </summary>
        private string GetHolidayNameById(int id)
        {
            switch(id)
            {
                case Data.Model.Calendars.HolidayType.Holiday1:
                    return ObroRio.EasyAccess.Common.Localization.Model.CalendarDetail.HolidayType.EnumNames.Holiday1;
                case Data.Model.Calendars.HolidayType.Holiday2:
                    return ObroRio.EasyAccess.Common.Localization.Model.CalendarDetail.HolidayType.EnumNames.Holiday2;
                case Data.Model.Calendars.HolidayType.Holiday3:
                    return ObroRio.EasyAccess.Common.Localization.Model.CalendarDetail.HolidayType.EnumNames.Holiday3;
                case Data.Model.Calendars.HolidayType.Holiday4:
                    return ObroRio.EasyAccess.Common.Localization.Model.CalendarDetail.HolidayType.EnumNames.Holiday4;
                default:
                    return string.Empty;
             }
        }

        /// <summary>
        /// Only the first three localized names are compared; any other text, including an empty
        /// string, maps to Holiday4.
        /// </summary>
        private int GetHolidayTypeIdByName()
        {
            if(HolidayType == ObroRio.EasyAccess.Common.Localization.Model.CalendarDetail.HolidayType.EnumNames.Holiday1)
            {
                return Data.Model.Calendars.HolidayType.Holiday1;
            }
            else if(HolidayType == ObroRio.EasyAccess.Common.Localization.Model.CalendarDetail.HolidayType.EnumNames.Holiday2)
            {
                return Data.Model.Calendars.HolidayType.Holiday2;
            }
            else if(HolidayType == ObroRio.EasyAccess.Common.Localization.Model.CalendarDetail.HolidayType.EnumNames.Holiday3)
            {
                return Data.Model.Calendars.HolidayType.Holiday3;
            }
            else
            {
                return Data.Model.Calendars.HolidayType.Holiday4;
            }
        }

        /// <summary>
        /// Only the exact localized Repetitive name yields true; OneOff or any other text yields
        /// false.
        /// </summary>
        private bool GetRepetitiveValue()
        {
            if (SeriesType == ObroRio.EasyAccess.Common.Localization.Model.CalendarDetail.SeriesType.EnumNames.Repetitive)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion Helper Methods
    }
}
