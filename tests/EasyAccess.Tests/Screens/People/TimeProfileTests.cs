/*
 * Covers the time profile a components manager creates for each philosophy, and how
 * TimeZoneHelper.ResetState derives a zone's state from its active days and first time range.
 * NewProfile seeds empty time-zone and profile sets, resolves the manager from a container built
 * for the given philosophy, and returns the created profile. The editing test changes a single
 * zone step by step and calls ResetState after each change, as the editor's setters do.
 */
using System;
using System.Linq;
using Autofac;
using EasyAccess.Tests.DataAccess;
using EasyAccess.Tests.Services;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.Model.TimeProfiles.StandardAndFocus;
using Xunit;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace EasyAccess.Tests.Screens.People
{
    /// <summary>
    /// Time-zone editing in the time profile screens: the new profile the grid opens the detail
    /// with, and the state each edit of a zone's days and first range leaves it in (the editor's
    /// time and day setters call TimeZoneHelper.ResetState; the editor itself needs WPF).
    /// </summary>
    public class TimeProfileTests
    {
        private static ComponentTimeProfile NewProfile(Philosophy philosophy)
        {
            var context = ServicesContainer.Context();
            context.TimeZones = new InMemoryDbSet<TimeZone>();
            context.ComponentTimeProfiles = new InMemoryDbSet<ComponentTimeProfile>();
            context.StandardComponentTimeProfiles = new InMemoryDbSet<StandardAndFocusComponentTimeProfile>();
            context.FocusProComponentTimeProfiles = new InMemoryDbSet<FocusProComponentTimeProfile>();
            using (var container = ServicesContainer.Build(context, philosophy))
            {
                return container.Resolve<IComponentsManager>().CreateNewComponentTimeProfile();
            }
        }

        [Fact]
        public void NewComponentTimeProfile_IsOfThePlansKindWithOneActiveZoneAfterTheZoneToBeDefined()
        {
            // Standard yields the standard-and-Focus profile type and FocusPro its own type, each
            // tied to the current plan.
            Assert.IsType<StandardAndFocusComponentTimeProfile>(NewProfile(Philosophy.Standard));
            var profile = NewProfile(Philosophy.FocusPro);
            Assert.IsType<FocusProComponentTimeProfile>(profile);
            Assert.Equal(ServicesContainer.LockingPlanId, profile.LockingplanId);

            // The profile holds TimeZonesCountMax zones. The first is to be defined, ends at the
            // maximum time and has no active day. The second is forbidden on every day, and all
            // the rest are inactive with no active day.
            var zones = profile.TimeZones.ToList();
            Assert.Equal(profile.TimeZonesCountMax, zones.Count);
            Assert.Equal(TimeZoneState.ToBeDefined, zones[0].TimeZoneStateId);
            Assert.Equal(TimeRange.MaximumTime, zones[0].Time1.EndTime);
            Assert.False(TimeZoneHelper.ContainsActiveDay(zones[0]));
            Assert.Equal(TimeZoneState.Forbidden, zones[1].TimeZoneStateId);
            Assert.True(TimeZoneHelper.Days.All(day => TimeZoneHelper.IsActive(zones[1], day)));
            Assert.All(zones.Skip(2), zone =>
            {
                Assert.Equal(TimeZoneState.Inactive, zone.TimeZoneStateId);
                Assert.False(TimeZoneHelper.ContainsActiveDay(zone));
            });
        }

        [Fact]
        public void EditingAZone_SetsItsStateFromItsDaysAndFirstRange_ButKeepsAForbiddenZone()
        {
            var zone = new TimeZone
            {
                TimeZoneStateId = TimeZoneState.Limited,
                Time1 = new TimeRange { StartTime = TimeSpan.FromHours(8), EndTime = TimeSpan.FromHours(17) },
                Time2 = new TimeRange(),
                Time3 = new TimeRange()
            };

            // With Monday active and a first range from eight to seventeen hours, the zone stays
            // limited.
            zone.SetActive(Day.Monday, true);
            TimeZoneHelper.ResetState(zone);
            Assert.Equal(TimeZoneState.Limited, zone.TimeZoneStateId);

            // A first range spanning the minimum to the maximum time makes the zone unlimited.
            zone.Time1.StartTime = TimeRange.MinimumTime;
            zone.Time1.EndTime = TimeRange.MaximumTime;
            TimeZoneHelper.ResetState(zone);
            Assert.Equal(TimeZoneState.Unlimited, zone.TimeZoneStateId);

            // With no active day left, the state falls to inactive whatever the range is.
            zone.SetActive(Day.Monday, false);
            TimeZoneHelper.ResetState(zone);
            Assert.Equal(TimeZoneState.Inactive, zone.TimeZoneStateId);

            // A forbidden state survives ResetState even after a day is switched on.
            zone.TimeZoneStateId = TimeZoneState.Forbidden;
            zone.SetActive(Day.Free2, true);
            TimeZoneHelper.ResetState(zone);
            Assert.Equal(TimeZoneState.Forbidden, zone.TimeZoneStateId);
            // Free2 is the only active day and maps to bit 8, so the flags equal 256.
            Assert.Equal(1 << 8, TimeZoneHelper.CreateActiveDaysFlags(zone));
        }
    }
}
