/*
 * Tests three jobs against the ids the program stores: a Standard plan import that must give an
 * electronic medium its own access profile, the free zones of a new component time profile, and a
 * FocusPro transaction import. The import test writes a medium with the program's own serializer,
 * runs ImportProcess on it with mocked registers, then reads the result back through the media
 * manager; the other two use the shared services container with in-memory sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Autofac;
using EasyAccess.Tests.DataAccess;
using EasyAccess.Tests.ImportExport;
using EasyAccess.Tests.Services;
using GalleTec.Protocols.Utility;
using Moq;
using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Media;
using ObroRio.EasyAccess.Common.Services.Transactions;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Transactions;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Helpers;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.Model.Transactions;
using ObroRio.EasyAccess.ImportExport.Common.EtlProcess;
using ObroRio.EasyAccess.ImportExport.Common.Operations;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Media;
using Utility.Logging;
using Xunit;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace EasyAccess.Tests.StoredIds
{
    /// <summary>
    /// Jobs whose branches compare with a name other versions gave a stored id: each must see the id
    /// the program stores (a medium's own profile, a free time zone, a FocusPro plan).
    /// </summary>
    public class StoredIdTests
    {
        /// <summary>
        /// XML namespace of the plan file elements the import reads.
        /// </summary>
        private const string Ns = "http://www.sea.ch/EasyAccess";

        [Fact]
        public void StandardPlanImport_GivesEachElectronicMediumItsOwnProfile_AsTheMediumScreenReadsIt()
        {
            var plan = new Lockingplan { Id = ServicesContainer.LockingPlanId, LockingplanNumber = "4711", PhilosophyId = 1, State = new LockingPlanState { Id = ServicesContainer.LockingPlanId } };
            // Designation 3 has SeaId 30, which the key's DesignationId below refers to.
            var context = ImportExportContainer.Context(plan, plan.State, new Designation { Id = 3, SeaId = 30, LockingplanId = plan.Id });
            using (var container = ImportExportContainer.Build(context, Philosophy.Standard))
            {
                var serializers = container.Resolve<IXmlSerializerFactory>();
                // A key with medium code 1234; the profile name checked below is built from that
                // code.
                var key = new StandardFocusElectronicMedium
                {
                    SeaId = 500, DesignationId = 30, Amount = 1, MediumTypeId = MediumType.Key, MediumCode = 1234,
                    Article = new ManufacturedArticle { BowColor = "red/blue", KeyTypeId = 1, ServiceFunctionId = ServiceFunction.None, MultiApplicationId = MultiApplication.Leer },
                    MediumCapacity = new MediumCapacity { BlockCount = 4 }, StartDate = new ActivableDate(), EndDate = new ActivableDate()
                };
                var medium = serializers.Resolve<IMediumXmlSerializer>(Philosophy.Standard).WriteEntity(key);
                // The plan files carry the medium's code, which marks it electronic.
                medium.SetElementValue(XName.Get("KE_KeyCode", Ns), 1234);

                var failures = new List<Exception>();
                // DefaultValue.Mock lets the register's other members return mocks instead of
                // null; only failures are recorded.
                var register = new Mock<IOperationRegister> { DefaultValue = DefaultValue.Mock };
                register.Setup(r => r.OnFailure(It.IsAny<Exception>())).Callback<Exception>(failures.Add);
                // Every operation type gets the same register, so a failure in any of them lands
                // in failures.
                var registers = Enum.GetValues(typeof(OperationType)).Cast<OperationType>().ToDictionary(t => t, t => register.Object);
                var process = new ImportProcess(registers, Mock.Of<IChangeTracker>(), container.Resolve<ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.IUnitOfWorkFactory>(), serializers,
                    container.Resolve<IComponentsFirmware>(), new SharedContext(null));

                // Only the Medium operation runs; the plan element holds just the serialized
                // medium.
                process.RunImport(plan, new XElement(XName.Get("LockingPlan", Ns), medium), null,
                    new[] { new OperationDefinition { Type = OperationType.Medium, ProgressDone = 100 } }, false, false);

                Assert.Empty(failures);
                // Exactly one electronic medium must come out of the import.
                var imported = Assert.Single(context.Media.OfType<StandardUseElectronicMedium>());
                var profile = container.Resolve<IMediaManagerStandardAndFocus>().GetMediumAccessProfileWithStandardAndFocusDetails(imported.Id);
                // The profile is named after the medium code, 1234 giving MediumAP_1234, and the
                // imported medium is its only assigned medium.
                Assert.Equal("MediumAP_1234", profile.Name);
                Assert.Same(imported, Assert.Single(profile.AssignedMedia));
            }
        }

        /// <summary>
        /// The time profile editor (062) cannot be made here: its base class names a grid event type
        /// of WPF. Its spare row rests on this rule: it lists the zones that are not Undefined, opens
        /// the next spare row from the first Undefined zone and stores a closed spare as Undefined.
        /// </summary>
        [Fact]
        public void TimeProfileSpareRows_AreTheStoredFreeZones_AndAClosedSpareKeepsAStoredState()
        {
            var context = ServicesContainer.Context();
            context.TimeZones = new InMemoryDbSet<TimeZone>();
            context.ComponentTimeProfiles = new InMemoryDbSet<ComponentTimeProfile>();
            using (var container = ServicesContainer.Build(context, Philosophy.Standard))
            {
                var profile = container.Resolve<IComponentsManager>().CreateNewComponentTimeProfile();

                var free = profile.TimeZones.Where(z => z.TimeZoneStateId == TimeZoneState.Undefined).ToList();
                // All zones but two are free; the other two come as ToBeDefined, then Forbidden,
                // in that order.
                Assert.Equal(profile.TimeZonesCountMax - 2, free.Count);
                Assert.Equal(new[] { TimeZoneState.ToBeDefined, TimeZoneState.Forbidden }, profile.TimeZones.Except(free).Select(z => z.TimeZoneStateId));
                // Undefined is the state whose stored name is Inactive, so the state counted as
                // free is the one shown as inactive.
                Assert.Equal("Inactive", StaticTableHelper.GetTableIdToNameMapping(typeof(TimeZoneState))[TimeZoneState.Undefined]);
            }
        }

        /// <summary>
        /// Replaces the repository's own insert with a plain add to the context's in-memory set.
        /// </summary>
        private sealed class InMemoryTransactions : TransactionRepository
        {
            public InMemoryTransactions(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger) { }

            /// <summary>
            /// Context is the unit of work's context, the one the test fills, so inserted
            /// transactions show up in context.Transactions.
            /// </summary>
            public override void InsertOrUpdate(Transaction entity) => Context.Transactions.Add(entity);
        }

        [Fact]
        public void FocusProTransactionImport_ReadsTheBlocksAsFocusProTransactions()
        {
            // 15.06.2024 08:30, result 3, medium 70000, in the FocusPro block layout.
            var writer = new CommandWriter();
            // The same widths as the transaction block: day 5, month 4, year 7, minute 6, hour 5,
            // result 5, medium code 17, medium type 3, transaction type 4; no cylinder field is
            // written.
            foreach (var field in new[] { Tuple.Create(15, 5), Tuple.Create(6, 4), Tuple.Create(24, 7), Tuple.Create(30, 6), Tuple.Create(8, 5),
                Tuple.Create(3, 5), Tuple.Create(70000, 17), Tuple.Create(1, 3), Tuple.Create(1, 4) })
            {
                writer.Write(field.Item1, field.Item2);
            }
            writer.WriteCheckSum();

            var context = ServicesContainer.Context();
            // Empty sets for media, entry points and components: the transaction is still stored
            // with none of them found.
            context.Transactions = new InMemoryDbSet<Transaction>();
            context.Media = new InMemoryDbSet<Medium>();
            context.EntryPoints = new InMemoryDbSet<EntryPoint>();
            context.ElectronicComponents = new InMemoryDbSet<ElectronicComponent>();
            using (var container = ServicesContainer.Build(context, Philosophy.FocusPro,
                b => b.RegisterType<InMemoryTransactions>().As<ITransactionRepository>().InstancePerLifetimeScope()))
            {
                // Each tuple pairs a cylinder code with a block, so 1234 here is read back as the
                // transaction's CylinderCode.
                container.Resolve<ITransactionManager>().ImportTransactions(new[] { Tuple.Create(1234, writer.GetBinaryData()) });

                var transaction = Assert.Single(context.Transactions);
                Assert.Equal(new DateTime(2024, 6, 15, 8, 30, 0), transaction.TransactionDate);
                // The plan id comes from the mocked user, LockingPlanId, not from the block.
                Assert.Equal(new[] { 3, 70000, 1234, ServicesContainer.LockingPlanId },
                    new[] { transaction.ResultCode, transaction.MediumCode, transaction.CylinderCode, transaction.LockingplanId });
            }
        }
    }
}
