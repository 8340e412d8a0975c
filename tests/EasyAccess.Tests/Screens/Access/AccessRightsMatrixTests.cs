/*
 * Compiles the access-rights matrix for one key of a FocusPro plan and reads its cells at chosen
 * moments. Row builds key 10 with the given profiles over an in-memory context, resolves the
 * rights manager in a container disposed afterwards, and returns that key's single row. At passes
 * each cell through TimedAccessStatusFilter together with its component's calendar. The tests vary
 * time zones, profile validity dates and calendar holidays and check the status each moment
 * yields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using EasyAccess.Tests.DataAccess;
using EasyAccess.Tests.Services;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Presentation.AccessRights.ViewModels;
using Xunit;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace EasyAccess.Tests.Screens.Access
{
    /// <summary>
    /// The access-rights screen: the matrix the access-rights manager compiles for a FocusPro plan,
    /// read at a point in time through the screen's timed-access filter with each component's
    /// calendar, as its grid cells and its Excel export read it.
    /// </summary>
    public class AccessRightsMatrixTests
    {
        private static TimeRange Range(int fromHour, int toHour)
        {
            // Hours become time spans, so Range(8, 12) covers 08:00 to 12:00.
            return new TimeRange { StartTime = TimeSpan.FromHours(fromHour), EndTime = TimeSpan.FromHours(toHour) };
        }

        /// <summary>A limited zone, Monday to Friday, 08-12 and 13-17.</summary>
        private static TimeZone OfficeHours()
        {
            // Saturday, Sunday and the holiday flags are left false, and Time3 is an empty range,
            // so only the two weekday ranges can open the zone.
            return new TimeZone
            {
                Id = 30,
                TimeZoneStateId = TimeZoneState.Limited,
                Time1 = Range(8, 12),
                Time2 = Range(13, 17),
                Time3 = new TimeRange(),
                MondayActive = true,
                TuesdayActive = true,
                WednesdayActive = true,
                ThursdayActive = true,
                FridayActive = true
            };
        }

        private static ElectronicComponent Component(int id, Calendar calendar = null)
        {
            // With no calendar, no day counts as a holiday for the component, and its cells follow
            // the weekday rule alone.
            return new ElectronicComponent { Id = id, LockingplanId = ServicesContainer.LockingPlanId, ModelId = CylinderModel.Cylinder, DoorGroups = new List<DoorGroup>(), Calendar = calendar };
        }

        /// <summary>
        /// A profile without zones gets no time profile at all, and the matrix compiles it as a
        /// plain Allowed. With zones, the time profile's id is derived as id + 100.
        /// </summary>
        private static AccessProfile Profile(int id, ElectronicComponent[] allowed, params TimeZone[] zones)
        {
            return new AccessProfile
            {
                Id = id,
                LockingplanId = ServicesContainer.LockingPlanId,
                OwnerTypeId = AccessProfileOwnerType.Medium,
                MediumTimeProfile = zones.Length == 0 ? null : new FocusProMediumTimeProfile { Id = id + 100, TimeZones = zones.ToList() },
                AllowedComponents = allowed.ToList(),
                AllowedDoorGroups = new List<DoorGroup>(),
                DeniedComponents = new List<ElectronicComponent>()
            };
        }

        /// <summary>The row of one key in the matrix of a FocusPro plan holding the given components.</summary>
        private static IList<ComponentAccessInfo> Row(ElectronicComponent[] components, params AccessProfile[] profiles)
        {
            var key = new FocusPlusElectronicMedium
            {
                Id = 10,
                LockingplanId = ServicesContainer.LockingPlanId,
                MediumTypeId = MediumType.Key,
                Article = new ManufacturedArticle { MultiApplicationId = MultiApplication.Leer },
                ElectronicComponentsWhichMediumIsDenied = new List<ElectronicComponent>(),
                AccessProfiles = profiles.ToList()
            };
            var context = ServicesContainer.Context();
            context.Media = new InMemoryDbSet<Medium>(key);
            context.ElectronicComponents = new InMemoryDbSet<ElectronicComponent>(components);
            context.EntryPoints = new InMemoryDbSet<EntryPoint>();
            using (var container = ServicesContainer.Build(context, Philosophy.FocusPro))
            {
                // The plan holds one key, so exactly one row of the matrix is expected.
                return Assert.Single(container.Resolve<IAccessRightsManager>().GetAccessInfoForCurrentLockingPlan().AllMediumAccesses).AccessInfos;
            }
        }

        private static AccessRightStatus[] At(IList<ComponentAccessInfo> row, DateTime? pointInTime)
        {
            // With a null point in time the filter returns the compiled status, which is
            // TimeLimited for timed cells.
            return row.Select(c => new TimedAccessStatusFilter(pointInTime, c.Component.Calendar).ComputeAccessRightStatus(c.AccessInfo)).ToArray();
        }

        [Fact]
        public void PointInTime_GrantsOrDeniesTheTimedRightsByTheirZone_AndLeavesTheOthers()
        {
            var timed = Component(1);
            var always = Component(2);
            var forbidden = Component(3);
            var closedZone = OfficeHours();
            // Same hours, but a Forbidden zone, whose ranges deny instead of grant.
            closedZone.TimeZoneStateId = TimeZoneState.Forbidden;
            var row = Row(new[] { timed, always, forbidden },
                Profile(1, new[] { timed }, OfficeHours()),
                Profile(2, new[] { always }),
                Profile(3, new[] { forbidden }, closedZone));

            // 8 January 2024 is a Monday.
            var monday = new DateTime(2024, 1, 8);
            // Without a moment, both zoned rights read TimeLimited whatever their zone's state,
            // and only the zoneless right is Allowed.
            Assert.Equal(new[] { AccessRightStatus.TimeLimited, AccessRightStatus.Allowed, AccessRightStatus.TimeLimited }, At(row, null));
            // Monday 10:00 lies in 08-12, so the limited zone grants while the forbidden zone
            // denies.
            Assert.Equal(new[] { AccessRightStatus.Allowed, AccessRightStatus.Allowed, AccessRightStatus.Denied }, At(row, monday.AddHours(10)));
            // the second range of the zone, the gap between the ranges, a day the zone is off
            Assert.Equal(AccessRightStatus.Allowed, At(row, monday.AddHours(16))[0]);
            // 12:30 falls between 12:00 and 13:00, and five days after Monday is Saturday 13
            // January, when no day flag is set.
            Assert.Equal(AccessRightStatus.Denied, At(row, monday.AddHours(12.5))[0]);
            Assert.Equal(AccessRightStatus.Denied, At(row, monday.AddDays(5).AddHours(10))[0]);
        }

        [Fact]
        public void ProfileValidity_ASpanWithZonesOutsideItsDatesGivesWayToTheNextProfile()
        {
            var door = Component(1);
            var validIn2030 = Profile(1, new[] { door }, OfficeHours());
            validIn2030.StartDate = new ActivableDate { Date = new DateTime(2030, 1, 1), IsActive = true };
            validIn2030.EndDate = new ActivableDate { Date = new DateTime(2030, 12, 31), IsActive = true };
            var weekend = OfficeHours();
            weekend.MondayActive = weekend.TuesdayActive = weekend.WednesdayActive = weekend.ThursdayActive = weekend.FridayActive = false;
            weekend.SaturdayActive = true;
            var row = Row(new[] { door }, validIn2030, Profile(2, new[] { door }, weekend));

            // Each profile that grants the door adds its own time restriction to the cell.
            Assert.Equal(2, row[0].AccessInfo.AccessTimeRestrictions.Count);
            // 2030: the dated profile's weekdays; 2031: only the undated weekend profile
            Assert.Equal(AccessRightStatus.Allowed, At(row, new DateTime(2030, 6, 3, 10, 0, 0))[0]);
            Assert.Equal(AccessRightStatus.Denied, At(row, new DateTime(2031, 6, 2, 10, 0, 0))[0]);
            Assert.Equal(AccessRightStatus.Allowed, At(row, new DateTime(2031, 6, 7, 10, 0, 0))[0]);
        }

        [Fact]
        public void ValidityWithoutZones_DeniesOutsideItsDatesAndGrantsTheWholeDayWithin()
        {
            var door = Component(1);
            var fromMay = Profile(1, new[] { door });
            fromMay.StartDate = new ActivableDate { Date = new DateTime(2030, 5, 1), IsActive = true };
            var row = Row(new[] { door }, fromMay);

            // A start date alone is enough to make the compiled right TimeLimited, even with no
            // zone.
            Assert.Equal(AccessRightStatus.TimeLimited, row[0].AccessInfo.Status);
            Assert.Equal(AccessRightStatus.Denied, At(row, new DateTime(2030, 4, 30, 23, 0, 0))[0]);
            // 4 May 2030 is a Saturday and 03:00 lies outside any office hours, yet inside its
            // dates the right holds for the whole day.
            Assert.Equal(AccessRightStatus.Allowed, At(row, new DateTime(2030, 5, 4, 3, 0, 0))[0]);
        }

        [Fact]
        public void Holidays_OfTheComponentsCalendar_TakeTheZonesHolidayFlagsInsteadOfTheWeekday()
        {
            var calendar = new Calendar
            {
                Id = 50,
                Details = new List<CalendarDetail>
                {
                    // Christmas every year, type 2; one Saturday in 2024, type 1; a detail of no known type
                    new CalendarDetail { Date = new DateTime(2020, 12, 25), RepeatYearly = true, HolidayTypeId = HolidayType.Holiday2 },
                    new CalendarDetail { Date = new DateTime(2024, 6, 1), HolidayTypeId = HolidayType.Holiday1 },
                    new CalendarDetail { Date = new DateTime(2024, 6, 4), HolidayTypeId = 9 }
                }
            };
            // Both components get the same profile, so any difference in their cells comes from
            // the calendar alone.
            var withCalendar = Component(1, calendar);
            var withoutCalendar = Component(2);
            var zone = OfficeHours();
            // Only the first holiday flag is set, so days of type Holiday1 open the zone's hours
            // and days of type Holiday2 keep it shut.
            zone.Free1Active = true;
            var row = Row(new[] { withCalendar, withoutCalendar }, Profile(1, new[] { withCalendar, withoutCalendar }, zone));

            // Christmas 2025 is a Thursday: the holiday's type is off in the zone
            Assert.Equal(new[] { AccessRightStatus.Denied, AccessRightStatus.Allowed }, At(row, new DateTime(2025, 12, 25, 10, 0, 0)));
            // 1 June 2024 is a Saturday: the holiday's type is on in the zone
            Assert.Equal(new[] { AccessRightStatus.Allowed, AccessRightStatus.Denied }, At(row, new DateTime(2024, 6, 1, 10, 0, 0)));
            // a one-off holiday is no holiday in another year (1 June 2025 is a Sunday)
            Assert.Equal(AccessRightStatus.Denied, At(row, new DateTime(2025, 6, 1, 10, 0, 0))[0]);
            // a detail of no known type leaves the weekday rule (a Tuesday)
            Assert.Equal(AccessRightStatus.Allowed, At(row, new DateTime(2024, 6, 4, 10, 0, 0))[0]);
        }
    }
}
