using ObroRio.EasyAccess.Communication.Job.CommandResponses;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Communication.Job.JobErrors
{
	/// <summary>
	/// Interface for error report on a job
	/// </summary>
	public interface IJobErrorReport
	{
		/// <summary>
		/// Start report on a job for given medium
		/// </summary>
		/// <param name="jobNumber">Job number</param>
		/// <param name="medium">Medium handled in a job</param>
		void StartJobReport(int jobNumber, ElectronicMediumBase medium);

		/// <summary>
		/// Start report on a job for given component
		/// </summary>
		/// <param name="jobNumber">Job number</param>
		/// <param name="component">Component handled in a job</param>
		void StartJobReport(int jobNumber, ElectronicComponent component);

		/// <summary>
		/// Mark a job result
		/// </summary>
		/// <param name="jobResult">Job result</param>
		void AddJobResult(JobResult jobResult);

		/// <summary>
		/// Add an error description for a 3rd party error occured during a job
		/// </summary>
		/// <param name="errorDescription">Error description</param>
		void AddErrorString(string errorDescription);

		/// <summary>
		/// Add an error for offline job media to be written
		/// </summary>
		/// <param name="msg">Error message</param>
		void AddOfflineJobMsg(string msg);

		/// <summary>
		/// Gets the content of the current log.
		/// </summary>
		string GetLogMessage();

		/// <summary>
		/// Finishes the job report.
		/// </summary>
		void WriteToFile();

		/// <summary>
		/// Clears the job report.
		/// </summary>
		void Clear();
	}
}
