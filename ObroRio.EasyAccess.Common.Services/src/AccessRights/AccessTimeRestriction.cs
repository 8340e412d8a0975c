/*
 * Holds the validity dates and time zones that limit when a medium may be used, and is created
 * only through For.
 */
namespace ObroRio.EasyAccess.Common.Services.AccessRights
{
    using System;
    using System.Collections.Generic;

    using ObroRio.EasyAccess.Data.Model.Media;
    using ObroRio.EasyAccess.Data.Model.TimeProfiles;

    using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

    public class AccessTimeRestriction
    {
        private static readonly TimeZone[] NoTimeZones = new TimeZone[0];

        private AccessTimeRestriction(ActivableDate startDate, ActivableDate endDate, MediumTimeProfile timeProfile)
        {
            // A date is kept only when IsActive is explicitly true; false or null leaves the
            // property null.
            if (startDate.IsActive.HasValue)
            {
                if (startDate.IsActive.Value)
                {
                    this.StartDate = startDate.Date;
                }
            }

            if (endDate.IsActive.HasValue)
            {
                if (endDate.IsActive.Value)
                {
                    this.EndDate = endDate.Date;
                }
            }

            // A missing profile yields a shared empty array, so callers can enumerate TimeZones
            // without a null check.
            this.TimeZones = timeProfile?.TimeZones ?? NoTimeZones;
        }

        public DateTime? StartDate { get; }

        public DateTime? EndDate { get; }

        public ICollection<TimeZone> TimeZones { get; }

        public static AccessTimeRestriction For(ActivableDate startDate, ActivableDate endDate, MediumTimeProfile timeProfile)
        {
            // Null means no restriction. For example, with the start inactive, the end active and
            // no profile, the result has only EndDate set.
            if (startDate.IsActive != true && endDate.IsActive != true && timeProfile == null)
            {
                return null;
            }

            return new AccessTimeRestriction(startDate, endDate, timeProfile);
        }
    }
}
