/*
 * Deletes old jobs of a locking plan when that plan has job conservation turned on, handing the
 * plan id and a cutoff time to a repository delete command. The id overload looks the plan up
 * first and then follows the same path as the entity overload.
 */
using System;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Jobs;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.LockingPlans;
using ObroRio.EasyAccess.Data.Model.LockingPlans;

namespace ObroRio.EasyAccess.Common.Services
{
	public class JobCleanUpManager : IJobCleanUpManager
	{
		private readonly IJobTransferRepository jobRepository;

		private readonly ILockingplanRepository lockingPlanRepository;

		public JobCleanUpManager(IJobTransferRepository jobRepository, ILockingplanRepository lockingPlanRepository)
		{
			if (jobRepository == null)
			{
				throw new ArgumentNullException("jobRepository");
			}

			this.jobRepository = jobRepository;
			this.lockingPlanRepository = lockingPlanRepository;
		}

		public void CleanUpJobs(int lockingplanId)
		{
			Lockingplan lockingplan = this.lockingPlanRepository.Find(lockingplanId);
			this.CleanUpJobs(lockingplan);
		}

		public void CleanUpJobs(Lockingplan lockingplan)
		{
			// Nothing is deleted when conservation is disabled or the period is zero or negative.
			if (!lockingplan.JobsConservationTimeEnabled || lockingplan.JobsConservationTime <= 0)
			{
				return;
			}

			// The cutoff is local time minus the period in days; for example, a period of 30 gives
			// the current time minus 30 days.
			DateTime timeLimit = DateTime.Now.AddDays(-lockingplan.JobsConservationTime);

			this.jobRepository.DeleteByExecuteSqlCommand(lockingplan.Id, timeLimit);
		}
	}
}
