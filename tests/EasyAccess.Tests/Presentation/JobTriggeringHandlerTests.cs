/*
 * Drives the job bookkeeping of a detail dialog and the list-event postponer through their public
 * calls and checks what they leave behind. Each test makes its own JobTriggeringHandler, records
 * value or reference changes named by lambda paths over real entities, and reads JobModifications,
 * which keep call order; the last test counts the ListChanged events of two lists during and after
 * one postponer.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using Xunit;

namespace EasyAccess.Tests.Presentation
{
    /// <summary>
    /// The changes a detail dialog collects for the next job: one entry per entity and value, and a
    /// change that is taken back leaves nothing to transfer.
    /// </summary>
    public class JobTriggeringHandlerTests
    {
        [Fact]
        public void ValueChangedAndChangedBack_LeavesNoPendingChange()
        {
            // The time profile starts at 3, which is the value the single pending entry must keep
            // as its original through both later changes.
            var profile = new AccessProfile { Id = 9, MediumTimeProfileId = 3 };
            var handler = new JobTriggeringHandler();

            // As the access profile detail sets its time profile: record first, then change the entity.
            handler.SetJobValueModification(profile, p => p.MediumTimeProfileId, 5);
            profile.MediumTimeProfileId = 5;
            // A second change to the same entity and path merges into the first entry, so its
            // original stays 3 and only the new value moves from 5 to 7.
            handler.SetJobValueModification(profile, p => p.MediumTimeProfileId, 7);
            profile.MediumTimeProfileId = 7;

            var pending = Assert.Single(handler.JobModifications);
            Assert.Equal(ModifiedEntityType.AccessProfile, pending.ModifiedEntityType);
            Assert.Equal(9, pending.ModificationEntityId);
            Assert.Equal("MediumTimeProfileId", pending.Path);
            Assert.Equal(3, pending.OriginalValue);
            Assert.Equal(7, pending.NewValue);

            // Going back to the original value 3 leaves nothing to transfer, so the entry is
            // removed rather than kept as a change from 3 to 3.
            handler.SetJobValueModification(profile, p => p.MediumTimeProfileId, 3);

            Assert.Empty(handler.JobModifications);
        }

        [Fact]
        public void DoorGroupChange_IsRecordedForTheDoorGroup_WithItsDottedPath()
        {
            var doorGroup = new DoorGroup { Id = 4, Name = "Lobby" };
            var profile = new AccessProfile { Id = 9 };
            var handler = new JobTriggeringHandler();

            handler.SetJobValueModification(doorGroup, g => g.Name, "Hall");
            // A nested member path is recorded with its segments joined by a dot.
            handler.SetJobValueModification(profile, p => p.StartDate.Date, new System.DateTime(2030, 1, 1));

            Assert.Equal(new[] { ModifiedEntityType.DoorGroup, ModifiedEntityType.AccessProfile }, handler.JobModifications.Select(m => m.ModifiedEntityType).ToArray());
            Assert.Equal("StartDate.Date", handler.JobModifications.Last().Path);
        }

        [Fact]
        public void ReferenceAddedThenRemoved_AndRemovedThenAdded_CancelOut()
        {
            var profile = new AccessProfile { Id = 9 };
            var handler = new JobTriggeringHandler();

            // Each call that opens a new entry returns true. An addition carries the id as its new
            // value, and a removal carries it as its original value.
            Assert.True(handler.AddJobReferenceModification(profile, p => p.AllowedDoorGroups, 5));
            Assert.True(handler.RemoveJobReferenceModification(profile, p => p.AllowedDoorGroups, 6));
            Assert.Equal(2, handler.JobModifications.Count);

            // Undoing a recorded addition or removal returns false and drops the entry instead of
            // recording the opposite change.
            Assert.False(handler.RemoveJobReferenceModification(profile, p => p.AllowedDoorGroups, 5));
            Assert.False(handler.AddJobReferenceModification(profile, p => p.AllowedDoorGroups, 6));
            Assert.Empty(handler.JobModifications);

            // Lists: removing 1 and 2, then adding 2 twice, cancels one removal and adds 2 once more.
            handler.RemoveJobReferenceModifications(profile, p => p.AllowedDoorGroups, new[] { 1, 2 });
            handler.AddJobReferenceModifications(profile, p => p.AllowedDoorGroups, new[] { 2, 2 });

            // The removal of 1 stays first. The first added 2 cancelled the removal of 2, and the
            // second one opened a fresh addition after it.
            Assert.Equal(new object[] { 1, null }, handler.JobModifications.Select(m => m.OriginalValue));
            Assert.Equal(new object[] { null, 2 }, handler.JobModifications.Select(m => m.NewValue));
        }

        [Fact]
        public void PostponedLists_RaiseOneResetWhenReleased()
        {
            var assigned = new BindingList<int> { 1 };
            var unassigned = new BindingList<int> { 2 };
            var events = new List<ListChangedType>();
            assigned.ListChanged += (s, e) => events.Add(e.ListChangedType);
            unassigned.ListChanged += (s, e) => events.Add(e.ListChangedType);

            // As the job transfer dialog moves jobs between its two lists.
            using (new BindingListEventsPostponer<int>(assigned, unassigned))
            {
                // The item is copied before RemoveAt, since afterwards index 0 of the assigned
                // list no longer holds it.
                unassigned.Add(assigned[0]);
                assigned.RemoveAt(0);
                Assert.Empty(events);
            }

            // Disposing the postponer gives one Reset per list in place of the single add and
            // remove, and switches event raising back on.
            Assert.Equal(new[] { ListChangedType.Reset, ListChangedType.Reset }, events.ToArray());
            Assert.True(assigned.RaiseListChangedEvents && unassigned.RaiseListChangedEvents);
        }
    }
}
