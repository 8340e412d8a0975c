/*
 * Unit tests for two JobTransfer sequence extensions: ordering by job number, and dropping jobs
 * whose content is equal. A helper builds jobs with only the fields these extensions are seen to
 * compare.
 */
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Extensions;
using ObroRio.EasyAccess.Data.Model.Jobs;
using Xunit;

namespace EasyAccess.Tests.Foundation
{
    public class JobCollectionsTests
    {
        /// <summary>
        /// Builds a job whose changes carry only the given ids. The defaults give component 7 on
        /// device 1 with no changes.
        /// </summary>
        private static JobTransfer Job(int jobNumber, int? componentId = 7, int? deviceId = 1, params int[] changeIds)
        {
            return new JobTransfer
            {
                JobNumber = jobNumber,
                ElectronicComponentId = componentId,
                DeviceId = deviceId,
                Changes = changeIds.Select(id => new EntityChange { Id = id }).ToList()
            };
        }

        [Fact]
        public void OrderByJobNumber_PutsZeroFirstAndWrapsAroundTheSixteenBitRange()
        {
            var jobs = new[] { 5, 0, 65530, 3 }.Select(n => Job(n)).ToList();

            var order = jobs.OrderByJobNumber().Select(j => j.JobNumber).ToArray();

            // 0 comes first, and 65530 comes ahead of 3 and 5, so a number near the top of the
            // 16-bit range sorts before small ones.
            Assert.Equal(new[] { 0, 65530, 3, 5 }, order);
        }

        [Fact]
        public void DistinctByContent_KeepsOneJobPerNumberComponentAndChanges_WhateverTheDevice()
        {
            var first = Job(4, 7, 1, 10, 11);
            // Same number and component, but the changes are listed in reverse order and the
            // device differs. It must be dropped as a duplicate of first, so neither change order
            // nor device counts.
            var sameOnOtherDevice = Job(4, 7, 2, 11, 10);
            var otherChanges = Job(4, 7, 1, 10);
            var otherComponent = Job(4, 8, 1, 10, 11);

            var distinct = new[] { first, sameOnOtherDevice, otherChanges, otherComponent }.DistinctByContent().ToList();

            // The first job of each content group is kept, and input order is preserved.
            Assert.Equal(new List<JobTransfer> { first, otherChanges, otherComponent }, distinct);
        }
    }
}
