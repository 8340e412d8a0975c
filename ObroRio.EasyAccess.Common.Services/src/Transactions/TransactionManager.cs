/*
 * Imports lock transactions and events into the current user's locking plan and reads them back
 * with their type and medium type loaded. Binary blocks are parsed by a parser chosen by the
 * plan's philosophy, dropped if older than the plan's retention window, deduplicated in memory and
 * against the database to the minute, given room and person names, and saved in batches of twenty.
 * Battery-status entries (type 2) are collected per cylinder code across all batches, keeping the
 * latest, and written onto matching electronic components once at the end. Saves that hit a
 * concurrency conflict merge battery fields and retry.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services.Manipulators;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.ModelExtensions;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Components;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Media;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Transactions;
using ObroRio.EasyAccess.Data.DataLayer.Resolvers;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Transactions;
using Utility.Logging;

namespace ObroRio.EasyAccess.Common.Services.Transactions
{
	public class TransactionManager : ITransactionManager
	{
		#region Constructors and Destructors

		public TransactionManager(IUnitOfWork unitOfWork, IRepositoryFactory repositoryFactory, ICurrentUserManager userManager, ILogger logger)
		{
			if (unitOfWork == null)
			{
				throw new ArgumentNullException("unitOfWork");
			}

			if (repositoryFactory == null)
			{
				throw new ArgumentNullException("repositoryFactory");
			}

			if (logger == null)
			{
				throw new ArgumentNullException("logger");
			}

			if (userManager == null)
			{
				throw new ArgumentNullException("userManager");
			}

			UnitOfWork = unitOfWork;
			this.repositoryFactory = repositoryFactory;
			UserManager = userManager;
			Logger = logger;

			// The philosophy is read once, here, and only the components repository is resolved
			// against it, so this instance keeps that repository even if the current user's plan
			// changes later.
			var philosophy = UserManager.GetCurrentLockingPlanPhilosophy();

			ComponentsRepository = this.repositoryFactory.Resolve<IElectronicComponentRepository>(philosophy);
			EntrypointRepository = this.repositoryFactory.Resolve<IEntryPointRepository>();
			transactionRepository = this.repositoryFactory.Resolve<ITransactionRepository>();
			MediaRepository = this.repositoryFactory.Resolve<IMediaRepository>();

			// Created last, so the manipulator is handed a manager whose repositories and services
			// are all assigned.
			TransactionManipulator = new TransactionManipulator(this);
		}
		#endregion

		#region Fields
		private readonly IRepositoryFactory repositoryFactory;
		private readonly ITransactionRepository transactionRepository;
		/// <summary>
		/// Used by ImportTransactionsOrEvents to drop a parsed entry equal to one already collected
		/// in the same batch of twenty.
		/// </summary>
		private readonly TransactionEqualityComparer transactionComparer = new TransactionEqualityComparer();

		#endregion

		#region Properties
		protected IUnitOfWork UnitOfWork { get; private set; }
		protected ILogger Logger { get; private set; }
		protected IMediaRepository MediaRepository { get; private set; }
		protected IEntryPointRepository EntrypointRepository { get; private set; }
		protected ICurrentUserManager UserManager { get; private set; }
		protected IElectronicComponentRepository ComponentsRepository { get; private set; }
		/// <summary>
		/// Cache for GetTransactionTypeIdsAndNames; null means not loaded yet or cleared by a
		/// refresh.
		/// </summary>
		protected IDictionary<int, string> PreloadedTransactionTypes { get; private set; }
		#endregion

		#region Interface Implementations

		#region Transactions
		public IEntityManipulator<Transaction, int> TransactionManipulator { get; private set; }

		public IEnumerable<Transaction> GetAllTransactionsFullDetailsForCurrentLockingPlan()
		{
			var lockingPlanId = UserManager.GetCurrentLockingplanId();
			return GetAllTransactionsFullDetailsForLockingPlan(lockingPlanId);
		}

		public IEnumerable<Transaction> GetAllTransactionsFullDetailsForLockingPlan(int lockingPlanId)
		{
			// TransactionType and MediumType are included so callers can read them without further
			// loading.
			var transactions = transactionRepository.AllForLockingplanIncluding(lockingPlanId,
				p => p.TransactionType, p => p.MediumType);
			return transactions;
		}

		public IEnumerable<Transaction> GetPublicTransactionFullDetails()
		{
			var lockingPlanId = UserManager.GetCurrentLockingplanId();
			// Same query as the current-plan full-details read, minus rows whose TransactionTypeId
			// is 1.
			return transactionRepository.AllForLockingplanIncluding(lockingPlanId,
				p => p.TransactionType, p => p.MediumType).Where(t => t.TransactionTypeId != 1);
		}

		/// <summary>
		///     Returns a dictionary of Id/LocCode pairs. For all transaction types on the server.
		/// </summary>
		public IDictionary<int, string> GetTransactionTypeIdsAndNames(bool refresh = false)
		{
			// clear the cache if we need to
			if (refresh)
			{
				// Clearing the cache makes the lazy load below query the repository again.
				PreloadedTransactionTypes = null;
			}

			// lazy-load the dictionary
			return PreloadedTransactionTypes ?? (PreloadedTransactionTypes = transactionRepository.GetAllTransactionTypes().AsNoTracking().ToDictionary(fs => fs.Id, fs => fs.LocKeyCode));
		}

		/// <summary>
		/// Item1 of each tuple is the cylinder code and Item2 the raw block; the parser only sees
		/// the bytes, so the code is copied onto the parsed transaction. FocusPro plans use the
		/// transaction-block parser, every other philosophy the Vision one.
		/// </summary>
		public void ImportTransactions(IList<Tuple<int, byte[]>> data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			if (UserManager.GetCurrentLockingPlanPhilosophy() == Philosophy.FocusPro)
			{
				ImportTransactionsOrEvents(data, item =>
				{
					var transaction = BinaryDataParser.GetDataFromTransactionBlock(item.Item2);
					transaction.CylinderCode = item.Item1;
					return transaction;
				});
			}
			else
			{
				ImportTransactionsOrEvents(data, item =>
				{
					var transaction = BinaryDataParser.GetDataFromVisionTransactionBlock(item.Item2);
					transaction.CylinderCode = item.Item1;
					return transaction;
				});
			}
		}

		/// <summary>
		/// Handles one event at a time, unlike the batch imports. The retention cut-off uses the
		/// current time, not midnight: with a 30-day window at 10:00, an event stamped 30 days and
		/// one minute earlier is ignored. The duplicate check matches the same plan, codes, medium
		/// type, result and type within the same minute, ignoring seconds.
		/// </summary>
		public void ImportSeaNetEvent(IEventMessageResponse eventMessage)
		{
			// if the LockingPlan has events retention Time and the transaction is older than the oldest allowed - don't import it
			if (UserManager.CurrentLockingEventsConservationTimeEnabled && UserManager.CurrentLockingEventsConservationTime > 0)
			{
				if (eventMessage.TimeStamp < DateTime.Now.AddDays(UserManager.CurrentLockingEventsConservationTime * -1))
				{
					return;
				}
			}

			var currentLockingplanId = UserManager.GetCurrentLockingplanId();

			var newTran = BinaryDataParser.GetDataFromSeaNetEvent(eventMessage);
			newTran.LockingplanId = currentLockingplanId;

			// because of the way SeaNet sends 'Automatic event component/key' events multiple times,
			// do a dupe search in the database to avoid massive amounts of duplicates
			if (transactionRepository.All.Any(t =>
				// we just want to make sure that we aren't looking at a duplicate
				t.LockingplanId == currentLockingplanId &&
				t.CylinderCode == newTran.CylinderCode &&
				t.MediumCode == newTran.MediumCode &&
				t.MediumTypeId == newTran.MediumTypeId &&
				t.ResultCode == newTran.ResultCode &&
				t.TransactionTypeId == newTran.TransactionTypeId &&
				t.TransactionDate.Day == newTran.TransactionDate.Day &&
				t.TransactionDate.Month == newTran.TransactionDate.Month &&
				t.TransactionDate.Year == newTran.TransactionDate.Year &&
				t.TransactionDate.Hour == newTran.TransactionDate.Hour &&
				t.TransactionDate.Minute == newTran.TransactionDate.Minute))
			{
				// this is a duplicate - do not enter into the db
				return;
			}

			// Reached only for a new event; the insert waits for the SaveChanges loop below.
			transactionRepository.InsertOrUpdate(newTran);

			// A MediumCode of 0 or less finds no medium, so PersonName becomes "N/A"; otherwise it
			// is the first full name of the first group. The name is assigned before SaveChanges,
			// so it goes into the same save.
			var mediumInfo = LoadPersonDataForTransactions(new[] { newTran }, currentLockingplanId);
			if (!mediumInfo.Any())
			{
				Logger.Warn("No media found with MediaCode - '{0}'", newTran.MediumCode);
				newTran.PersonName = "N/A";
			}
			else
			{
				newTran.PersonName = mediumInfo.First().First();
			}

			// for battery status events update the battery status of the component, if the event is more recent
			if (newTran.TransactionTypeId == 2)
			{
				// A battery event updates the component only if the event is newer than the stored
				// date; a missing date counts as DateTime.MinValue. BatteryStatusId is set to 1
				// here whatever the ResultCode.
				var comp = ComponentsRepository.AllForLockingplan(currentLockingplanId).FirstOrDefault(ec => ec.CylinderCode == newTran.CylinderCode);
				if (comp != null)
				{
					if ((comp.BatteryStatusDate ?? DateTime.MinValue) < newTran.TransactionDate)
					{
						comp.BatteryStatusDate = newTran.TransactionDate;
						comp.BatteryStatusId = 1;
					}
				}
			}

			// The loop repeats while the flag is true, and only the concurrency catch sets it, so
			// a clean save runs once and ends. On a conflict the single entry is read as an
			// ElectronicComponent. If the database has no battery date or an older one, our
			// battery fields are laid over the database values; otherwise the database values are
			// kept. Resetting OriginalValues to the database values lets the next SaveChanges pass
			// its concurrency check. Any other error is logged and rethrown.
			bool successfullySaved;
			do
			{
				successfullySaved = false;
				try
				{
					UnitOfWork.SaveChanges();
				}
				catch (DbUpdateConcurrencyException dbError)
				{
					successfullySaved = true;
					var entity = dbError.Entries.Single();
					var resolvedEntityCurrent = (ElectronicComponent)entity.CurrentValues.ToObject();
					var dbValues = entity.GetDatabaseValues();
					var resolvedEntityDb = (ElectronicComponent)dbValues.Clone().ToObject();
					if (!resolvedEntityDb.BatteryStatusDate.HasValue || resolvedEntityDb.BatteryStatusDate < resolvedEntityCurrent.BatteryStatusDate)
					{
						resolvedEntityDb.BatteryStatusId = resolvedEntityCurrent.BatteryStatusId;
						resolvedEntityDb.BatteryStatusDate = resolvedEntityCurrent.BatteryStatusDate;
						entity.OriginalValues.SetValues(dbValues);
						entity.CurrentValues.SetValues(resolvedEntityDb);
						Logger.Debug(dbError, "DbUpdateConcurrencyException happend. CylinderCode:{0}(current)/{1}(resolved). Resolved values are: BatteryStatusDate:{2}, BatteryStatusId:{3}",
							resolvedEntityCurrent.CylinderCode, resolvedEntityDb.CylinderCode, resolvedEntityDb.BatteryStatusDate, resolvedEntityDb.BatteryStatusId);
					}
					else
					{
						entity.OriginalValues.SetValues(dbValues);
						entity.CurrentValues.SetValues(dbValues);
						Logger.Debug(dbError, "DbUpdateConcurrencyException happend. BatteryStatus on ElectronicComponent was updated with more recent record in the meantime.");
					}
				}
				catch (Exception ex)
				{
					Logger.Error(ex, "SaveBatteryStatuses save error.");
					throw;
				}

			} while (successfullySaved);
		}

		/// <summary>
		/// Drives both transaction and event imports: parses each item with the given function,
		/// filters and saves batch by batch, and saves battery statuses once after all batches.
		/// </summary>
		private void ImportTransactionsOrEvents(IList<Tuple<int, byte[]>> data, Func<Tuple<int, byte[]>, Transaction> dataParseFunc)
		{
			var currentLockingplanId = UserManager.GetCurrentLockingplanId();
			Dictionary<int, Transaction> batteryStatusesCache = new Dictionary<int, Transaction>();
			// MinValue lets every date through when retention is off or not positive. With 30 days
			// on 31 March the cut-off is 1 March 00:00, since it counts from today's midnight.
			var minimalAllowedTransactionDate = DateTime.MinValue;
			if (UserManager.CurrentLockingEventsConservationTimeEnabled && UserManager.CurrentLockingEventsConservationTime > 0)
			{
				minimalAllowedTransactionDate = DateTime.Today.AddDays(UserManager.CurrentLockingEventsConservationTime * -1);
			}
			// Batches of twenty bound each round of duplicate queries, name lookups and
			// SaveChanges.
			foreach (var batch in data.GenerateBatches(20))
			{
				var batchTransactions = new List<Transaction>(batch.Count);

				foreach (var item in batch)
				{
					try
					{
						var newTran = dataParseFunc(item);

						// The comparer only catches duplicates inside this batch; the database
						// check happens later in ProcessTransactionBatch. A block that fails to
						// parse is logged and skipped, so the rest of the batch still imports.
						if (!batchTransactions.Contains(newTran, transactionComparer) && newTran.TransactionDate >= minimalAllowedTransactionDate)
						{
							batchTransactions.Add(newTran);
						}
					}
					catch (Exception ex)
					{
						Logger.Warn(ex, "Couldn't parse transaction");
					}
				}

				// process the batch
				ProcessTransactionBatch(batchTransactions, currentLockingplanId);
				// Fed the whole filtered batch, not only the rows ProcessTransactionBatch found
				// new, so battery events already in the database can still update components. The
				// cache carries across batches, so the final save sees the latest event per
				// cylinder from the whole import.
				ProcessBatteryStatuses(batchTransactions, batteryStatusesCache);
			}

			// finally save/update battery statuses for all relevant and not older cylinder codes of this lockingplan
			SaveBatteryStatuses(batteryStatusesCache, currentLockingplanId);
		}

		/// <summary>
		/// Writes each cached battery status to the component with the same cylinder code in the
		/// plan, in groups of fifteen so each Contains lookup stays small. ToDictionary throws if
		/// two components in the plan share a cylinder code.
		/// </summary>
		private void SaveBatteryStatuses(Dictionary<int, Transaction> batteryStatusesCache, int currentLockingplanId)
		{
			var batteryStatuses = batteryStatusesCache.Values.Select(v => v).ToList();
			if (!batteryStatuses.Any())
			{
				return;
			}

			var cVarBatteryDataChanged = false;
			foreach (var batch in batteryStatuses.GenerateBatches(15))
			{
				var componentIDs = batch.Select(t => t.CylinderCode).ToList();
				var cylinderCode2Component = (from c in ComponentsRepository.AllForLockingplanIncluding(currentLockingplanId)
											  where componentIDs.Contains(c.CylinderCode)
											  select c).ToDictionary(k => k.CylinderCode, v => v);

				foreach (var batStat in batch)
				{
					if (!cylinderCode2Component.ContainsKey(batStat.CylinderCode))
					{
						Logger.Debug("Battery status hasn't been set - Electr. component with CylinderCode = '{0}' hasn't been found.", batStat.CylinderCode);
						continue;
					}
					var comp = cylinderCode2Component[batStat.CylinderCode];
					// An equal or newer stored date wins, so a tie keeps the component unchanged.
					if (comp.BatteryStatusDate.HasValue)
					{
						// do not override with old battery status
						if (DateTime.Compare(comp.BatteryStatusDate.Value, batStat.TransactionDate) >= 0)
						{
							continue;
						}
					}
					cVarBatteryDataChanged = true;
					comp.BatteryStatusDate = batStat.TransactionDate;
					// The raw ResultCode is read as a BatteryWarning and mapped to the component's
					// status id.
					comp.BatteryStatusId = ((BatteryWarning)batStat.ResultCode).ToBatteryStatus();
					Logger.Info("Battery status has been set. CylinderCode:{0}, BatteryStatusDate:{1}, BatteryStatusId:{2}", 
						batStat.CylinderCode, comp.BatteryStatusDate, comp.BatteryStatusId);
				}
			}
			// Nothing changed, so no save is attempted.
			if (!cVarBatteryDataChanged)
			{
				return;
			}
			// Same retry loop as ImportSeaNetEvent, except that on a conflict our battery fields
			// always overwrite the database's, with no date comparison.
			bool successfullySaved;
			do
			{
				successfullySaved = false;
				try
				{
					UnitOfWork.SaveChanges();
				}
				catch (DbUpdateConcurrencyException dbError)
				{
					successfullySaved = true;
					var entity = dbError.Entries.Single();
					var resolvedEntityCurrent = (ElectronicComponent)entity.CurrentValues.ToObject();
					var dbValues = entity.GetDatabaseValues();
					var resolvedEntityDb = (ElectronicComponent)dbValues.Clone().ToObject();
					resolvedEntityDb.BatteryStatusId = resolvedEntityCurrent.BatteryStatusId;
					resolvedEntityDb.BatteryStatusDate = resolvedEntityCurrent.BatteryStatusDate;
					entity.OriginalValues.SetValues(dbValues);
					entity.CurrentValues.SetValues(resolvedEntityDb);
					Logger.Debug(dbError, "DbUpdateConcurrencyException happend. CylinderCode:{0}(current)/{1}(resolved). Resolved values are: BatteryStatusDate:{2}, BatteryStatusId:{3}",
						resolvedEntityCurrent.CylinderCode, resolvedEntityDb.CylinderCode, resolvedEntityDb.BatteryStatusDate, resolvedEntityDb.BatteryStatusId);
				} 
				catch (Exception ex)
				{
					Logger.Error(ex, "SaveBatteryStatuses save error.");
					throw;
				}
			} while (successfullySaved);
		}

		/// <summary>
		/// Keeps one battery entry per cylinder code, choosing the latest date; entries with
		/// CylinderCode 0 or less are skipped. For cylinder 5 at 10:00, then 9:00, then 11:00, the
		/// cache ends at 11:00. Equal dates keep the first one seen.
		/// </summary>
		private void ProcessBatteryStatuses(IEnumerable<Transaction> batchTransactions, IDictionary<int, Transaction> batteryStatusesCache)
		{
			foreach (var t in batchTransactions.Where(t => t.TransactionTypeId == 2 && t.CylinderCode > 0))
			{
				if (!batteryStatusesCache.ContainsKey(t.CylinderCode))
				{
					batteryStatusesCache.Add(t.CylinderCode, t);
				}
				else if (DateTime.Compare(batteryStatusesCache[t.CylinderCode].TransactionDate, t.TransactionDate) < 0)
				{
					batteryStatusesCache[t.CylinderCode] = t;
				}
			}
		}

		/// <summary>
		/// LockingplanId is set before the duplicate query because the match includes it. Each
		/// transaction costs one database query, and matches ignore seconds: 10:15:05 and 10:15:50
		/// with the same codes count as one, so the second is skipped.
		/// </summary>
		private void ProcessTransactionBatch(IEnumerable<Transaction> transactionsBatch, int currentLockingplanId)
		{
			var newTransactions = new List<Transaction>();

			foreach (var newTran in transactionsBatch)
			{
				newTran.LockingplanId = currentLockingplanId;
				// if the transaction or event already exists in the db skip it

				if (transactionRepository.All.Any(t =>
					// we just want to make sure that we aren't looking at a duplicate
					t.LockingplanId == currentLockingplanId &&
					t.CylinderCode == newTran.CylinderCode &&
					t.MediumCode == newTran.MediumCode &&
					t.MediumTypeId == newTran.MediumTypeId &&
					t.ResultCode == newTran.ResultCode &&
					t.TransactionTypeId == newTran.TransactionTypeId &&
					t.TransactionDate.Day == newTran.TransactionDate.Day &&
					t.TransactionDate.Month == newTran.TransactionDate.Month &&
					t.TransactionDate.Year == newTran.TransactionDate.Year &&
					t.TransactionDate.Hour == newTran.TransactionDate.Hour &&
					t.TransactionDate.Minute == newTran.TransactionDate.Minute))
				{
					continue;
				}

				// save entry into batch to be entered into the database
				newTransactions.Add(newTran);
			}

			if (!newTransactions.Any())
			{
				return;
			}

			// Room and person names are loaded once for all new transactions of the batch, not per
			// row.
			var roomInfo = LoadRoomDataForTransactions(newTransactions, currentLockingplanId);
			var mediumInfo = LoadPersonDataForTransactions(newTransactions, currentLockingplanId);

			foreach (var saveTran in newTransactions)
			{
				// RoomName is set only when a group for the cylinder code exists, and takes its
				// first room name; otherwise it stays unset and a warning is logged.
				if (saveTran.CylinderCode > 0)
				{
					var roomsForTransaction = roomInfo.Where(g => g.Key == saveTran.CylinderCode).ToList();
					if (roomsForTransaction.Count > 1)
					{
						Logger.Error("Multiple entry points with same Electronic component - CylinderCode - '{0}'", saveTran.CylinderCode);
					}
					else if (!roomsForTransaction.Any())
					{
						Logger.Warn("No entry point found with Electronic component - CylinderCode - '{0}'", saveTran.CylinderCode);
					}
					else
					{
						saveTran.RoomName = roomsForTransaction[0].First();
					}
				}

				// PersonName follows the same rule, keyed by MediumCode.
				if (saveTran.MediumCode > 0)
				{
					var mediumsForTransaction = mediumInfo.Where(g => g.Key == saveTran.MediumCode).ToList();
					if (mediumsForTransaction.Count > 1)
					{
						Logger.Error("Multiple medias with MediaCode - '{0}'", saveTran.MediumCode);
					}
					else if (!mediumsForTransaction.Any())
					{
						Logger.Warn("No media found with MediaCode - '{0}'", saveTran.MediumCode);
					}
					else
					{
						saveTran.PersonName = mediumsForTransaction[0].First();
					}
				}

				// Every row is queued first; one SaveChanges then writes the batch. A failure is
				// logged and rethrown with no retry, which aborts the remaining batches.
				transactionRepository.InsertOrUpdate(saveTran);
			}
			try
			{
				UnitOfWork.SaveChanges();
			}
			catch (Exception ex)
			{
				Logger.Error(ex, "ImportTransactions save error.");
				throw;
			}
		}

		/// <summary>
		/// Unlike ImportTransactions, the tuple's first item is not copied to CylinderCode; the
		/// parsed event is used as returned.
		/// </summary>
		public void ImportEvents(IList<Tuple<int, byte[]>> data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			if (UserManager.GetCurrentLockingPlanPhilosophy() == Philosophy.FocusPro)
			{
				ImportTransactionsOrEvents(data, item => BinaryDataParser.GetDataFromEventBlock(item.Item2));
			}
			else
			{
				ImportTransactionsOrEvents(data, item => BinaryDataParser.GetDataFromVisionEventBlock(item.Item2));
			}
		}
		#endregion
		#endregion

		#region Private Methods
		/// <summary>
		/// Collects distinct positive cylinder codes, loads the plan's entry points whose component
		/// has one of them, and groups room names by cylinder code in memory. Each group holds the
		/// room names of all entry points sharing that component.
		/// </summary>
		private List<IGrouping<int, string>> LoadRoomDataForTransactions(IEnumerable<Transaction> transactions, int currentLockingplanId)
		{
			var transactionCylinderCodes = transactions.Where(t => t.CylinderCode > 0).Select(t => t.CylinderCode).Distinct().ToArray();

			IQueryable<Data.Model.Components.EntryPoint> query = EntrypointRepository.
				AllForLockingplanIncluding(currentLockingplanId, e => e.ElectronicComponent).
				Where(e => e.ElectronicComponentId != null && transactionCylinderCodes.Contains(e.ElectronicComponent.CylinderCode)).AsNoTracking();
			return query.ToList().Select(s => new { s.ElectronicComponent.CylinderCode, s.RoomName }).GroupBy(t => t.CylinderCode, v => v.RoomName).ToList();
		}

		/// <summary>
		/// Only StandardUseElectronicMedium media are searched. Code, first and last name are
		/// fetched untracked, then formatted in memory as "first last", where a null part formats
		/// as empty, and grouped by medium code.
		/// </summary>
		private List<IGrouping<int, string>> LoadPersonDataForTransactions(IEnumerable<Transaction> transactions, int currentLockingplanId)
		{
			var transactionMediumCodes = transactions.Where(t => t.MediumCode > 0).Select(t => t.MediumCode).Distinct().ToArray();

			var query = MediaRepository.AllForLockingplanIncluding(currentLockingplanId, m => m.Person)
				.OfType<Data.Model.Media.StandardUseElectronicMedium>()
				.Where(m => transactionMediumCodes.Contains(m.MediumCode));
			return query.AsNoTracking().Select(s => new { s.MediumCode, s.Person.FirstName, s.Person.LastName }).
				ToList().Select(s => new { s.MediumCode, FullName = String.Format("{0} {1}", s.FirstName, s.LastName) }).
				GroupBy(t => t.MediumCode, v => v.FullName).ToList();
		}
		#endregion
	}
}
