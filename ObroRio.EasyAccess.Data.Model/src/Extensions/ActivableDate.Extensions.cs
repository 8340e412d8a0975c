/*
 * Creates ActivableDate values. CreateMax and CreateMin use a fixed late date and a fixed early
 * date, and take an active flag that defaults to false. CreateNullableDate returns an inactive
 * entry whose Date is null.
 */
using System;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.Model.Extensions
{
    public static class ActivableDateExtensions
    {
        public static ActivableDate CreateMax(bool isActive = false)
        {
            return new ActivableDate{Date = new DateTime(2050, 1, 1), IsActive = isActive};
        }

        public static ActivableDate CreateMin(bool isActive = false)
        {
            return new ActivableDate{Date = new DateTime(2000, 1, 1), IsActive = isActive};
        }

        public static ActivableDate CreateNullableDate()
        {
            return new ActivableDate{Date = (DateTime?) null, IsActive = false};
        }
    }
}
