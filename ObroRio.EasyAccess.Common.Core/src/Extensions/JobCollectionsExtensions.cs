/*
 * Extension methods that deduplicate, order and filter job transfers by job number, by the
 * component or medium they target, and by their set of change ids. Job numbers are compared as a
 * wrapping sequence: when two numbers are 32768 or more apart, the smaller one counts as newer.
 * The filters build a new list and return it read-only. Each candidate is tested against the
 * results already kept, so the cost grows with the square of the input size.
 */
namespace ObroRio.EasyAccess.Common.Core.Extensions
{
    using ObroRio.EasyAccess.Data.Model.Jobs;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;

    public static class JobCollectionsExtensions
    {
        /// <summary>
        /// Shared ordering for job numbers, built once in the static constructor.
        /// </summary>
        private static readonly Comparer<int> JobAgeComparer;

        static JobCollectionsExtensions()
        {
            JobAgeComparer = Comparer<int>.Create((a, b) =>
                {
                    // Zero always sorts first. Numbers less than 32768 apart sort numerically.
                    // Otherwise the order is reversed, so 65000 sorts before 5 because 5 is taken
                    // to have wrapped past 65000.
                    return a == b ? 0 : (a == 0 ? -1 : (b == 0 ? 1 : (Math.Abs(a - b) < 32768 ? (a > b ? 1 : -1) : (a < b ? 1 : -1))));
                });
        }

        /// <summary>
        /// Keeps the first transfer of each group that shares a job number, a target component or
        /// medium, and change ids. Device fields are not compared.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<JobTransfer> DistinctByContent(this System.Collections.Generic.IEnumerable<JobTransfer> collection)
        {
            List<JobTransfer> result = new List<JobTransfer>();
            foreach (JobTransfer pendingJobTransfer in collection)
            {
                // Each candidate is matched against the kept transfers as the reference, so only
                // the kept transfer's nullable fields decide which target mode applies.
                if (!result.Any(jt => jt.JobNumber == pendingJobTransfer.JobNumber && CompareReferences(jt, pendingJobTransfer, true) && CompareChanges(jt, pendingJobTransfer)))
                {
                    result.Add(pendingJobTransfer);
                }
            }

            return result.AsReadOnly();
        }

        /// <summary>
        /// Same as DistinctByContent, but the device also has to match. Transfers that differ only
        /// in device are both kept.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<JobTransfer> DistinctByTransferDevice(this System.Collections.Generic.IEnumerable<JobTransfer> collection)
        {
            List<JobTransfer> result = new List<JobTransfer>();
            foreach (JobTransfer pendingJobTransfer in collection)
            {
                if (!result.Any(jt => jt.JobNumber == pendingJobTransfer.JobNumber && CompareReferences(jt, pendingJobTransfer, false) && CompareChanges(jt, pendingJobTransfer)))
                {
                    result.Add(pendingJobTransfer);
                }
            }

            return result.AsReadOnly();
        }

        public static System.Collections.Generic.IEnumerable<JobTransfer> OrderByJobNumber(this System.Collections.Generic.IEnumerable<JobTransfer> collection)
        {
            // The sort is stable, so transfers with equal job numbers keep their input order.
            return collection.OrderBy(jt => jt.JobNumber, JobAgeComparer);
        }

        /// <summary>
        /// Returns transfers with the same target as jobTransfer (device ignored) whose job number
        /// is the same or older. jobTransfer itself is included if it is in the collection.
        /// </summary>
        public static IEnumerable<JobTransfer> GetOlderJobs(this IEnumerable<JobTransfer> collection, JobTransfer jobTransfer)
        {
            List<JobTransfer> result = new List<JobTransfer>();
            foreach (JobTransfer pendingJobTransfer in collection)
            {
                if (CompareReferences(jobTransfer, pendingJobTransfer, true))
                {
                    // Wrapping comparison. With reference 3 and candidate 65530 the gap is 65527,
                    // so the test becomes 3 <= 65530 and the candidate counts as older.
                    if ((Math.Abs(jobTransfer.JobNumber - pendingJobTransfer.JobNumber) < 32768 ? jobTransfer.JobNumber >= pendingJobTransfer.JobNumber : jobTransfer.JobNumber <= pendingJobTransfer.JobNumber))
                    {
                        result.Add(pendingJobTransfer);
                    }
                }
            }

            return result.AsReadOnly();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool CompareReferences(JobTransfer referenceTransfer, JobTransfer jobTransfer, bool ignoreDevice)
        {
            // There are two modes. If the reference has a component id but no medium id, the
            // component ids must match, plus either the device id or the mutation medium id. If
            // the reference has a medium id but no component id, the medium ids must match, plus
            // either the device id or the VNT device id. A reference with both ids or neither id
            // matches nothing.
            return (!referenceTransfer.MediumId.HasValue && referenceTransfer.ElectronicComponentId.HasValue
                    && referenceTransfer.ElectronicComponentId == jobTransfer.ElectronicComponentId
                    && (ignoreDevice || ((referenceTransfer.DeviceId.HasValue
                            && referenceTransfer.DeviceId == jobTransfer.DeviceId)
                            || (referenceTransfer.MutationMediumId.HasValue
                                && referenceTransfer.MutationMediumId == jobTransfer.MutationMediumId))))
                    || (!referenceTransfer.ElectronicComponentId.HasValue && referenceTransfer.MediumId.HasValue
                     && referenceTransfer.MediumId == jobTransfer.MediumId
                     && (ignoreDevice || ((referenceTransfer.DeviceId.HasValue
                            && referenceTransfer.DeviceId == jobTransfer.DeviceId)
                            || ((referenceTransfer.VntDeviceId.HasValue
                                && referenceTransfer.VntDeviceId == jobTransfer.VntDeviceId)))));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool CompareChanges(JobTransfer referenceTransfer, JobTransfer jobTransfer)
        {
            // Equal counts and every reference change id present in the other transfer. Order does
            // not matter.
            return referenceTransfer.Changes.Count == jobTransfer.Changes.Count
                   && referenceTransfer.Changes.All(ch => jobTransfer.Changes.Any(jch => jch.Id == ch.Id));
        }
    }
}
