/*
 * Tests of the people and person-group rules through managers resolved from a container built over
 * an in-memory context. Build sorts a mixed array of entities by type into the person, group,
 * medium and template-text sets, and a test can pass registrations that replace services with
 * mocks. The Medium helper makes mechanical media in ServicesContainer.LockingPlanId with a chosen
 * status and holder. Results are checked on the entity objects the test holds, on mock
 * verifications, or on the report file the report manager writes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using EasyAccess.Tests.DataAccess;
using EasyAccess.Tests.Services;
using Moq;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.People;
using ObroRio.EasyAccess.Data.Model.Common;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.Data.Model.Reports;
using ObroRio.EasyAccess.Data.Model.UserPreferences;
using ObroRio.EasyAccess.Reporting.Services;
using Xunit;

namespace EasyAccess.Tests.Screens.People
{
    /// <summary>
    /// The rules the people and person-group screens rest on, through the people manager and the
    /// report manager they call (their view models need WPF).
    /// </summary>
    public class PeopleTests
    {
        /// <summary>
        /// Each entity goes only into the set of its own type, so one array can mix people, groups,
        /// media and template texts; objects of any other type are ignored. The register callback
        /// is handed on unchanged, and a null callback adds nothing of its own here.
        /// </summary>
        private static IContainer Build(object[] entities, System.Action<ContainerBuilder> register = null)
        {
            var context = ServicesContainer.Context();
            context.People = new InMemoryDbSet<Person>(entities.OfType<Person>().ToArray());
            context.Groups = new InMemoryDbSet<PersonGroup>(entities.OfType<PersonGroup>().ToArray());
            context.Media = new InMemoryDbSet<Medium>(entities.OfType<Medium>().ToArray());
            context.ReportTemplatesTexts = new InMemoryDbSet<ReportTemplateText>(entities.OfType<ReportTemplateText>().ToArray());
            return ServicesContainer.Build(context, Philosophy.Standard, register);
        }

        /// <summary>
        /// Both the Person navigation and PersonId are set, so a null person leaves PersonId null
        /// as well. The designation comes from the id: Medium(10, ...) gets code "K10" and name
        /// "Key 10", which is the row the key receipt test looks for as "K10\tKey 10".
        /// </summary>
        private static MechanicalMedium Medium(int id, int status, Person person = null)
        {
            return new MechanicalMedium
            {
                Id = id,
                LockingplanId = ServicesContainer.LockingPlanId,
                MediumManagementStatusId = status,
                Person = person,
                PersonId = person?.Id,
                Designation = new Designation { Code = "K" + id, Name = "Key " + id }
            };
        }

        [Fact]
        public void AssigningMedia_HandsThemOverAndReturningPutsThemInTheDepot()
        {
            var anna = new Person { Id = 1, FirstName = "Anna" };
            var bert = new Person { Id = 2, FirstName = "Bert" };
            // Five media cover each case: one in a depot with a place, one held by Bert, one held
            // by Anna, one unheld with Lost status, and one unheld medium in another plan (14).
            var fromDepot = Medium(10, MediaManagementStatus.Depot);
            fromDepot.DepotId = 4;
            fromDepot.DepotPlace = "Shelf 2";
            var fromBert = Medium(11, MediaManagementStatus.HandedOver, bert);
            var returned = Medium(12, MediaManagementStatus.HandedOver, anna);
            var lost = Medium(13, MediaManagementStatus.Lost);
            var otherPlan = Medium(14, MediaManagementStatus.Delivered);
            otherPlan.LockingplanId = 2;

            using (var container = Build(new object[] { anna, bert, fromDepot, fromBert, returned, lost, otherPlan }))
            {
                var manager = container.Resolve<IPeopleManager>();

                // the assign dialog offers the media of the plan that nobody holds
                Assert.Equal(new[] { 10, 13 }, manager.GetMediaWithDetailsInCurrentLockingPlanForPerson(null).Select(m => m.Id).OrderBy(i => i));

                // Anna receives 10 and 11 and gives back 12. The assertions expect the new holder
                // to be set with HandedOver status, the old depot and place copied into OldDepotId
                // and OldDepotPlace with DepotId cleared, and the previous holder kept in
                // OldPersonId, so 11 gets 2 and 12 gets 1. A returned medium loses its holder and
                // goes to Depot status.
                manager.ResolveMediaAssignment(anna, new Medium[] { fromDepot, fromBert }, new Medium[] { returned });

                Assert.Equal(1, fromDepot.PersonId);
                Assert.Equal(MediaManagementStatus.HandedOver, fromDepot.MediumManagementStatusId);
                Assert.Null(fromDepot.DepotId);
                Assert.Equal(4, fromDepot.OldDepotId);
                Assert.Equal("Shelf 2", fromDepot.OldDepotPlace);
                Assert.Equal(1, fromBert.PersonId);
                Assert.Equal(2, fromBert.OldPersonId);
                Assert.Null(returned.PersonId);
                Assert.Equal(1, returned.OldPersonId);
                Assert.Equal(MediaManagementStatus.Depot, returned.MediumManagementStatusId);
            }
        }

        [Fact]
        public void PersonWithMediaOrPlans_AndGroupWithMembers_CannotBeDeleted()
        {
            // The holder holds medium 10 and the planned person is tied to a locking plan; each is
            // expected to give exactly one validation error. The free person has neither and may
            // be deleted.
            var holder = new Person { Id = 1, LockingPlans = new List<Lockingplan>() };
            var planned = new Person { Id = 2, LockingPlans = new List<Lockingplan> { new Lockingplan { Id = 1 } }, GroupId = 5 };
            var free = new Person { Id = 3, LockingPlans = new List<Lockingplan>() };
            var staff = new PersonGroup { Id = 5, Name = "Staff" };
            var empty = new PersonGroup { Id = 6, Name = "Guests" };
            using (var container = Build(new object[] { holder, planned, free, staff, empty, Medium(10, MediaManagementStatus.HandedOver, holder) }))
            {
                var manager = container.Resolve<IPeopleManager>();

                Assert.Single(manager.CanDeletePerson(holder).EntityValidationErrors);
                Assert.Single(manager.CanDeletePerson(planned).EntityValidationErrors);
                Assert.True(manager.CanDeletePerson(free).IsValid);
                // Staff is refused because the planned person has GroupId 5, while Guests has no
                // members.
                Assert.False(manager.CanDeletePersonGroup(staff).IsValid);
                Assert.True(manager.CanDeletePersonGroup(empty).IsValid);
                // A null group lists the people without a group: 1 and 3, not 2, who is in Staff.
                Assert.Equal(new[] { 1, 3 }, manager.GetPeopleForPersonGroup(null).Select(p => p.Id));
            }
        }

        [Fact]
        public void StatusChange_ToAStatusAddedAfterTheStatusesWereRead_IsLogged()
        {
            var anna = new Person { Id = 1, FirstName = "Anna", LastName = "Muster", StatusId = 2 };
            var people = new Mock<IPersonRepository>();
            people.Setup(p => p.GetOriginalEntity(anna)).Returns(new Person { Id = 1, StatusId = 1 });
            var statuses = new Mock<IPersonStatusRepository>();
            // The status names are read twice. The first dictionary lacks id 2; only the second
            // names "Visitor".
            statuses.SetupSequence(s => s.GetIdsAndNamesDictionary())
                .Returns(new Dictionary<int, string> { { 1, "Staff" } })
                .Returns(new Dictionary<int, string> { { 1, "Staff" }, { 2, "Visitor" } });
            var log = new Mock<ILoggingManager>();

            using (var container = Build(new object[0], builder =>
            {
                builder.RegisterInstance(people.Object).As<IPersonRepository>();
                builder.RegisterInstance(statuses.Object).As<IPersonStatusRepository>();
                builder.RegisterInstance(log.Object).As<ILoggingManager>();
            }))
            {
                var manager = container.Resolve<IPeopleManager>();
                // This call uses up the first dictionary. EndEdit can only write "Visitor" into
                // the log if it reads the names again once it meets status id 2.
                manager.GetStatusIdsAndNames();

                // The repository returns an original with StatusId 1, while Anna now has 2, so
                // EndEdit sees a status change from Staff to Visitor.
                manager.EndEdit(anna);

                log.Verify(l => l.CreateNewManagementLog(It.Is<string>(m => m.Contains("Staff") && m.Contains("Visitor"))));
            }
        }

        [Fact]
        public void ReceiptTemplateOfAName_IsTheTemplateHoldingThatNamesTexts()
        {
            var keyReceipt = new ReportTemplate { Id = 1 };
            // The template's own id is 1, and the name appears only on its text part. The lookup
            // therefore goes through the parts' TemplateId, and MediumRucknahme resolves to
            // template 2.
            keyReceipt.Parts.Add(new ReportTemplateText { Id = 1, TemplateId = ReportTemplateName.SchlusselQuitung });
            var returnReceipt = new ReportTemplate { Id = 2 };
            returnReceipt.Parts.Add(new ReportTemplateText { Id = 2, TemplateId = ReportTemplateName.MediumRucknahme });
            var context = ServicesContainer.Context();
            context.ReportTemplates = new InMemoryDbSet<ReportTemplate>(keyReceipt, returnReceipt);

            using (var container = ServicesContainer.Build(context, Philosophy.Standard))
            {
                Assert.Equal(2, container.Resolve<IReportTemplateManager>().GetReportTemplateIdFromNameId(ReportTemplateName.MediumRucknahme));
            }
        }

        [Fact]
        public void KeyReceipt_ListsThePersonsMediaWithTheTextsOfTheUsersLanguageAndVersion()
        {
            var anna = new Person { Id = 1, FirstName = "Anna", LastName = "Muster" };
            anna.AssignedMedia = new List<Medium> { Medium(10, MediaManagementStatus.HandedOver, anna) };
            var texts = new object[]
            {
                new ReportTemplateText { Id = 1, TemplateId = ReportTemplateName.SchlusselQuitung, TextType = (int)ReportTemplateTextType.Title, LanguageOptionId = LanguageOption.French, TextVersionId = ReportTemplateTextVersion.TypeB, Value = "Quittance" },
                new ReportTemplateText { Id = 2, TemplateId = ReportTemplateName.SchlusselQuitung, TextType = (int)ReportTemplateTextType.Title, LanguageOptionId = LanguageOption.German, TextVersionId = ReportTemplateTextVersion.TypeB, Value = "Quittung" },
                new ReportTemplateText { Id = 3, TemplateId = ReportTemplateName.MediumRucknahme, TextType = (int)ReportTemplateTextType.Title, LanguageOptionId = LanguageOption.French, TextVersionId = ReportTemplateTextVersion.TypeB, Value = "Retour" },
            };
            // French, TypeB and AskBeforePrint pick the French title and set ShouldAskUser. The
            // same object stays behind the user mock, so the later change to NeverPrint is seen by
            // the next report.
            var settings = new UserApplicationSettings
            {
                DefaultTemplateLanguageOptionId = LanguageOption.French,
                DefaultTemplateTextVersionId = ReportTemplateTextVersion.TypeB,
                DefaultTemplatePrintOperationId = PrintOperation.AskBeforePrint
            };
            var user = new Mock<ICurrentUserManager>();
            user.Setup(u => u.GetCurrentUserApplicationSettings()).Returns(settings);

            using (var container = Build(texts.Concat(new object[] { anna }).ToArray(), builder =>
            {
                builder.RegisterModule<ReportingServicesModule>();
                builder.RegisterInstance(user.Object).As<ICurrentUserManager>();
            }))
            {
                var reports = container.Resolve<IPersonReportManager>();

                // A person without media gets no receipt at all, so the result is null.
                Assert.Null(reports.LoadKeyReceiptReport(null, new Person { Id = 2, AssignedMedia = new List<Medium>() }));
                var receipt = reports.LoadKeyReceiptReport(null, anna);
                Assert.True(receipt.ShouldAskUser);
                Assert.Equal(LanguageOption.French, receipt.Language);

                // CreateReport returns the path of the file it wrote. The first line is the French
                // title, not the German one, which is the same template and version in the other
                // language. The file also has a row for each medium and the holder's full name.
                var file = receipt.CreateReport();
                try
                {
                    var lines = File.ReadAllLines(file);
                    Assert.Equal("Quittance", lines[0]);
                    Assert.Contains(lines, l => l.StartsWith("K10\tKey 10"));
                    Assert.Contains("Anna Muster", lines);
                }
                finally
                {
                    File.Delete(file);
                }

                settings.DefaultTemplatePrintOperationId = PrintOperation.NeverPrint;
                // Under NeverPrint the return report is expected to create no file and return
                // null.
                Assert.Null(reports.LoadReturnKeyReport(anna.AssignedMedia).CreateReport());
            }
        }
    }
}
