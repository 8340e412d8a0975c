/*
 * Manages the licence row stored for this client: reading it, activating a new key, deleting it,
 * and reporting the machine's MAC address to a registration service. Activation compares the key
 * with every stored licence to decide between success, a refusal, or replacing another client's
 * licence when override is requested. When the client moves from no licence or a demo licence to a
 * non-demo one, the demo admin is flagged for a password reset. Inside a transaction, demo jobs,
 * people and logs are then wiped, unless a non-demo plan or another client's non-demo licence
 * already exists. Changes are persisted through the shared unit of work.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using ObroRio.EasyAccess.Common.Core;
using ObroRio.EasyAccess.Common.Licensing;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Jobs;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Licensing;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Security;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Licensing;
using ObroRio.EasyAccess.Data.Model.Logging;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.People;
using Utility.Logging;
using System.Transactions;
using ObroRio.EasyAccess.Common.Localization.Services;

namespace ObroRio.EasyAccess.Common.Services
{
	public class LicensingManager : ILicensingManager
	{
		/// <summary>
		/// The licence server's registration address, from the appSetting "LicenseRegistrationUrl";
		/// unset, it points at this machine.
		/// </summary>
		private static string SendMacAddressUrl => ConfigurationManager.AppSettings["LicenseRegistrationUrl"] ?? "http://127.0.0.1/RegisterLicense.ashx?LicenseKey={0}&MAC={1}";
		private readonly ILogger logger;
		private readonly ILicenseRepository licenseRepository;
		private readonly IPeopleManager peopleManager;
		private readonly IMediaManager mediaManager;
		private readonly IJobManager jobManager;
		private readonly ILicenseKeyProvider licenseKeyProvider;
		private readonly IMacAddressProvider macAddressProvider;
		private readonly IUnitOfWork unitOfWork;
		private readonly IClientIdStore clientIdStore;
		private readonly ILoggingManager loggingManager;
		private readonly ILockingplanManager lockingPlanManager;
		private readonly IUserRepository userRepository;

		/// <summary>
		/// Only logger, clientIdStore, licenseRepository, licenseKeyProvider and unitOfWork are
		/// checked for null; the other dependencies are stored as given.
		/// </summary>
		public LicensingManager(ILogger logger, IUnitOfWork unitOfWork, ILicenseRepository licenseRepository, IClientIdStore clientIdStore, IJobManager jobManager,
			IPeopleManager peopleManager, IMediaManager mediaManager, ILoggingManager loggingManager, ILockingplanManager lockingPlanManager,
			ILicenseKeyProvider licenseKeyProvider, IMacAddressProvider macAddressProvider, IUserRepository userRepository)
        {
			if (logger == null)
			{
				throw new ArgumentNullException("logger");
			}

			if (clientIdStore == null)
			{
				throw new ArgumentNullException("clientIdStore");
			}

			if (licenseRepository == null)
			{
				throw new ArgumentNullException("licenseRepository");
			}

			if (licenseKeyProvider == null)
			{
				throw new ArgumentNullException("licenseKeyProvider");
			}

			if (unitOfWork == null)
			{
				throw new ArgumentNullException("unitOfWork");
			}

			this.logger = logger;
			this.unitOfWork = unitOfWork;
			this.licenseRepository = licenseRepository;
			this.licenseKeyProvider = licenseKeyProvider;
			this.macAddressProvider = macAddressProvider;
			this.unitOfWork = unitOfWork;
			this.clientIdStore = clientIdStore;
			this.jobManager = jobManager;
			this.peopleManager = peopleManager;
			this.mediaManager = mediaManager;
			this.loggingManager = loggingManager;
			this.lockingPlanManager = lockingPlanManager;
			this.userRepository = userRepository;
		}

		/// <summary>
		/// Returns null when no licence row exists for this client; otherwise the stored key is
		/// turned into licence info by the key provider.
		/// </summary>
		public ILicenseInfo GetCurrentLicense()
		{
			Guid clientId = this.clientIdStore.GetClientId();
			License license = this.licenseRepository.GetLicenseByClientId(clientId);

			if (license == null)
			{
				return null;
			}

			return this.licenseKeyProvider.GetLicenseInfo(license.LicenseKey);
		}

		/// <summary>
		/// Keys are compared case-insensitively against all stored licences. Example: key K is
		/// already stored for another client; without override the result is AlreadyInUse, and with
		/// override that row is deleted and K is saved for this client.
		/// </summary>
		public ActivationResult ActivateLicense(string licenseKey, bool overrideLicense = false)
		{
			if (string.IsNullOrWhiteSpace(licenseKey))
			{
				return ActivationResult.InvalidLicenceKey;
			}

			LicenseInfo licenseInfo = this.licenseKeyProvider.GetLicenseInfo(licenseKey);

			if (licenseInfo == null)
			{
				return ActivationResult.InvalidLicenceKey;
			}

			Guid clientId = this.clientIdStore.GetClientId();
			string clientName = this.macAddressProvider.GetClientName();
			List<License> existingLicenses = this.licenseRepository.All.ToList();

			// The same key already stored for this client counts as already active, so nothing is
			// saved or logged.
			if (existingLicenses.FirstOrDefault(l => string.Equals(l.LicenseKey, licenseKey, StringComparison.OrdinalIgnoreCase) && l.ClientId == clientId) != null == true)
			{
				return ActivationResult.LicenseAlreadyActive;
			}

			License licenseToOverride = null;

			// A multi-user key is refused only when some other client holds a single-user licence.
			if (licenseInfo.IsMultiUser)
			{
				if (existingLicenses.Any(l => l.ClientId != clientId && l.IsMultiUser == false) == true)
				{
					return ActivationResult.CannotChange;
				}
			}
			else
			{
				// For a single-user key, another client's licence with a different key blocks
				// activation. A multi-user one always blocks it; a single-user one blocks it
				// unless override is set, in which case that licence is marked for deletion.
				License singleLicense = existingLicenses.FirstOrDefault(l => l.ClientId != clientId && string.Equals(l.LicenseKey, licenseKey, StringComparison.OrdinalIgnoreCase) == false);

				if (singleLicense != null)
				{
					if (singleLicense.IsMultiUser)
					{
						return ActivationResult.Other;
					}

					if (overrideLicense)
					{
						licenseToOverride = singleLicense;
					}
					else
					{
						return ActivationResult.AlreadyInUse;
					}
				}

				// This client's own stored licence blocks a single-user activation when that
				// stored licence is multi-user.
				License multiLicense = existingLicenses.FirstOrDefault(l => l.ClientId == clientId);

				if (multiLicense != null && multiLicense.IsMultiUser)
				{
					return ActivationResult.Other;
				}
			}

			// Another client already holding this very key is handled the same way for both
			// licence kinds. With override, it replaces any licence chosen above, so at most one
			// row is deleted.
			License upgradedLicense = existingLicenses.FirstOrDefault(l => string.Equals(l.LicenseKey, licenseKey, StringComparison.OrdinalIgnoreCase) && l.ClientId != clientId);

			if (upgradedLicense != null)
			{
				if (overrideLicense)
				{
					licenseToOverride = upgradedLicense;
				}
				else
				{
					return ActivationResult.AlreadyInUse;
				}
			}

			if (licenseToOverride != null)
			{
				this.licenseRepository.Delete(licenseToOverride.Id);
			}

			// SaveLicense returns the info of the key this client had before, or null if it had
			// none.
			LicenseInfo previousLicenseInfo = this.SaveLicense(licenseInfo, clientId, clientName);

			// Example: no previous licence (null) and a full key means the demo clean-up runs; a
			// previous full key means it is skipped.
			if (previousLicenseInfo == null || previousLicenseInfo.IsDemo == true)
			{
				if (licenseInfo.IsDemo == false)
				{	// upgrading from demo
					this.TryToResetDemoAdminPassword();
					this.AfterUpgradingFromDemoMode();
				}
			}

			this.loggingManager.CreateNewSystemLog(LogEvent.LicensingChanges, string.Format(SystemLogMessage.LicensingChanges, clientName), true);

			return ActivationResult.Success;
		}

		/// <summary>
		/// Runs in an ambient transaction with a 30-minute timeout. The early returns leave the
		/// scope without Complete, but they come before any deletion.
		/// </summary>
		private void AfterUpgradingFromDemoMode()
		{
			using (TransactionScope scope = new TransactionScope(TransactionScopeOption.Required, TimeSpan.FromMinutes(30)))
			{
				// wenn es jetzt Pläne gibt die nicht auf Demo sind, dann kann man gleich aufhören
				if (this.lockingPlanManager.GetAllLockingPlans().Where(lp => lp.IsDemoPlan == false).Any() == true)
				{
					return;
				}

				// Another client still holding a non-demo licence also stops the clean-up; keys
				// the provider cannot read are ignored.
				Guid clientId = this.clientIdStore.GetClientId();
				List<License> licensesToDeactivate = this.licenseRepository.All.Where(l => l.ClientId != clientId).ToList();

				foreach (License licenseToDeactivate in licensesToDeactivate)
				{
					LicenseInfo licenseInfo = this.licenseKeyProvider.GetLicenseInfo(licenseToDeactivate.LicenseKey);
					if (licenseInfo != null && licenseInfo.IsDemo == false)
					{
						return;
					}
				}

				// Jobs, then people, then logs are removed, each saved before the next step;
				// Complete is reached only after all three steps and their saves succeed.
				this.DeleteExistingJobs();
				this.unitOfWork.SaveChanges();

				this.DeletePersonalData();
				this.unitOfWork.SaveChanges();

				this.DeleteLogEntries();
				this.unitOfWork.SaveChanges();

				scope.Complete();
			}
		}

		/// <summary>
		/// Only plans flagged as demo plans are emptied of jobs.
		/// </summary>
		private void DeleteExistingJobs()
		{
			// delete all jobs (as there was just a demo in the database)
			List<Lockingplan> lockingPlans = this.lockingPlanManager.GetAllLockingPlans().Where(lp => lp.IsDemoPlan == true).ToList();
			foreach (var lockingPlan in lockingPlans)
			{
				this.jobManager.DeleteAllJobsInLockingPlan(lockingPlan.Id);
			}
		}

		private void DeletePersonalData()
		{
			// unassign all people from media in demo locking plan
			List<Lockingplan> demoLockingPlans = this.lockingPlanManager.GetAllLockingPlans().Where(lp => lp.IsDemoPlan == true).ToList();
			// People are gathered before their media assignments are cleared, and no one is
			// deleted until every demo plan has been processed.
			List<Person> removablePeople = new List<Person>();

			foreach (Lockingplan demoLockingPlan in demoLockingPlans)
			{
				List<Person> people = this.peopleManager.GetAllPeopleFromLockingPlan(demoLockingPlan.Id).ToList();
				removablePeople.AddRange(people);

				this.mediaManager.UnassignPeopleFromMediaInLockingPlan(demoLockingPlan.Id);
				this.unitOfWork.SaveChanges();
			}

			// delete all people assigned to this locking plan
			IEqualityComparer<Person> entityIdComparer = new EntityIdComparer<Person>();
			foreach (Person person in removablePeople.Distinct(entityIdComparer))
			{
				this.peopleManager.DeletePerson(person.Id);
			}
			this.unitOfWork.SaveChanges();
		}
		
		/// <summary>
		/// Every error log and every system and management log entry is removed, not only those
		/// tied to demo plans.
		/// </summary>
		private void DeleteLogEntries()
		{
			this.loggingManager.DeleteAllErrorLogs();
			this.loggingManager.DeleteAllSystemAndManagementLogEntries();
		}

		/// <summary>
		/// Creates the licence row for this client if missing, otherwise reloads it before editing.
		/// The old key is read before it is overwritten so the caller can check whether it was a
		/// demo.
		/// </summary>
		private LicenseInfo SaveLicense(LicenseInfo licenseInfo, Guid clientId, string clientName)
		{
			License license = this.licenseRepository.GetLicenseByClientId(clientId);

			if (license == null)
			{
				license = this.licenseRepository.CreateNew();
				license.ClientId = clientId;
				license.ClientName = clientName;
			}
			else
			{
				//'Cause of ClientName equal null
				this.licenseRepository.Reload(license);
			}

			LicenseInfo previousLicenseInfo = null;
			// An empty or missing key leaves the previous info null, which the caller treats like
			// a demo.
			if (!string.IsNullOrEmpty(license.LicenseKey))
			{
				previousLicenseInfo = this.licenseKeyProvider.GetLicenseInfo(license.LicenseKey);
			}

			license.LicenseKey = licenseInfo.LicenseKey;
			license.IsMultiUser = licenseInfo.IsMultiUser;
			this.licenseRepository.InsertOrUpdate(license);

			this.unitOfWork.SaveChanges();

			return previousLicenseInfo;
		}

		/// <summary>
		/// Matches users with role id 5 and login "sea" whose demo reset flag is still off. Setting
		/// both flags marks each user once, so a later upgrade finds none to change.
		/// </summary>
		private void TryToResetDemoAdminPassword()
		{
			var admins = this.userRepository.GetAllUsersWithDetails()
				.Where(u => u.RoleId == 5 && u.Login == "sea" && u.IsDemoPasswordResetOn == false)
				.ToList();

			admins.ForEach(u =>
			{
				u.IsPasswordResetOn = true;
				u.IsDemoPasswordResetOn = true;
			});

			this.unitOfWork.SaveChanges();
		}

		/// <summary>
		/// Defaults to this client's id. The row is reloaded before deletion, and a missing row
		/// yields NoLicenseFound rather than an exception.
		/// </summary>
		public DeactivationResult DeactivateLicense(Guid? clientId = null)
		{
			if (clientId == null)
			{
				clientId = this.clientIdStore.GetClientId();
			}

			License license = this.licenseRepository.GetLicenseByClientId(clientId.Value);

			if (license != null)
			{
				this.licenseRepository.Reload(license);
				this.licenseRepository.Delete(license.Id);

				this.unitOfWork.SaveChanges();
				
				return DeactivationResult.Success;
			}

			return DeactivationResult.NoLicenseFound;
		}

		/// <summary>
		/// Sends the MAC only when the licence asks for it, a key is stored, a MAC is found and it
		/// differs (ignoring case) from the stored one. The address is saved only after the server
		/// answers OK, and any exception during sending or saving returns false.
		/// </summary>
		public bool RegisterLicense()
		{
			ILicenseInfo license = this.GetCurrentLicense();
			if (license == null || !license.ShouldSendMacAddress)
			{
				return false;
			}

			Guid clientId = this.clientIdStore.GetClientId();

			License existingLicense = this.licenseRepository.GetLicenseByClientId(clientId);
			if (existingLicense == null || string.IsNullOrEmpty(existingLicense.LicenseKey))
			{
				return false;
			}

			string macAddress = this.macAddressProvider.GetFirstNetPhysicalAddress();
			if (string.IsNullOrEmpty(macAddress) || string.Equals(existingLicense.MacAddress, macAddress, StringComparison.OrdinalIgnoreCase) == true)
			{
				return false;
			}

			try
			{
				if (this.SendMacAddressOnLink(this.GetCurrentLicense(), macAddress))
				{
					existingLicense.MacAddress = macAddress;
					this.licenseRepository.InsertOrUpdate(existingLicense);
					this.unitOfWork.SaveChanges();
					return true;
				}
			}
			catch
			{
				return false;
			}

			return false;
		}
		
		/// <summary>
		/// Builds the URL by putting the key into {0} and the MAC into {1} of the configured
		/// template. Any status other than OK returns false, and any failure of the request is
		/// logged at info level and also returns false.
		/// </summary>
		private bool SendMacAddressOnLink(ILicenseInfo license, string macAddress)
		{
			HttpWebRequest request = (HttpWebRequest) WebRequest.Create(string.Format(LicensingManager.SendMacAddressUrl, license.LicenseKey, macAddress));

			try
			{
				HttpWebResponse response = (HttpWebResponse) request.GetResponse();

				return response.StatusCode == HttpStatusCode.OK;
			}
			catch
			{
				this.logger.Info("Service not available");
			}
			
			return false;
		}

		/// <summary>
		/// Materialises all stored licences, of every client, into a list.
		/// </summary>
		public IEnumerable<License> GetAllLicenses()
		{
			return this.licenseRepository.All.ToList();
		}
	}
}
