/*
 * Tests of login, four-eyes secondary login, forced password change, plan access and user
 * deletion, through the current user, user and locking plan managers. Build fills the in-memory
 * context with the given users and two active plans, 80000 and 80001, where 80001 has the
 * four-eyes rule. It mocks the editing scope so that saved log entries land in the logged list and
 * saved users reach the savedUsers mock. CurrentUserManager is a single instance, so a login made
 * through one Resolve is what later calls see. xUnit makes a new class instance for each test,
 * which gives each test its own logged list and savedUsers mock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using EasyAccess.Tests.DataAccess;
using EasyAccess.Tests.Services;
using Moq;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.LifeTimeScope;
using ObroRio.EasyAccess.Common.Licensing;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.LockingPlans;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Logging;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Security;
using ObroRio.EasyAccess.Data.Model.Licensing;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Logging;
using ObroRio.EasyAccess.Data.Model.Security;
using Xunit;

namespace EasyAccess.Tests.Screens.People
{
    /// <summary>
    /// Login, the secondary login of the four-eyes rule, the forced password change and user
    /// deletion, as the security screens reach them through the current user and user managers
    /// (the login, password and user view models need WPF). Saving runs in the manager's own
    /// working scope, whose repositories are mocks here: the in-memory context refuses EF's
    /// change tracking.
    /// </summary>
    public class SecurityTests
    {
        /// <summary>
        /// The plan id that needs a second user to sign in.
        /// </summary>
        private const int FourEyesPlanId = 2;

        private readonly Lockingplan plan = new Lockingplan { Id = ServicesContainer.LockingPlanId, PhilosophyId = 1, LockingplanNumber = "80000" };
        private readonly Lockingplan fourEyesPlan = new Lockingplan { Id = FourEyesPlanId, PhilosophyId = 1, LockingplanNumber = "80001", FourEyesRuleEnabled = true };
        private readonly Mock<IUserRepository> savedUsers = new Mock<IUserRepository>();
        private readonly List<LogEntry> logged = new List<LogEntry>();

        /// <summary>
        /// The password is the login followed by "-pw", so "anna" signs in with "anna-pw".
        /// UnblockedLockingPlans holds the plans the user may open, and the role is set both as an
        /// id and as an object.
        /// </summary>
        private static User NewUser(int id, string login, int roleId, params Lockingplan[] plans)
        {
            var user = new User { Id = id, Login = login, IsActive = true, RoleId = roleId, Role = new Role { Id = roleId }, UnblockedLockingPlans = plans.ToList() };
            PasswordHelper.EncryptPassword(user, login + "-pw");
            return user;
        }

        private IContainer Build(params User[] users)
        {
            var context = ServicesContainer.Context();
            context.Users = new InMemoryDbSet<User>(users);
            context.Lockingplans = new InMemoryDbSet<Lockingplan>(this.plan, this.fourEyesPlan);
            context.LockingPlanStates = new InMemoryDbSet<LockingPlanState>(
                new LockingPlanState { Id = ServicesContainer.LockingPlanId, Status = LockingPlanStatus.Active },
                new LockingPlanState { Id = FourEyesPlanId, Status = LockingPlanStatus.Active });
            context.Licenses = new InMemoryDbSet<License>();

            // Entries saved through the working scope are added to logged, which lets the login
            // test count the system log entries.
            var logs = new Mock<ILogEntryRepository>();
            logs.Setup(l => l.CreateNew()).Returns(() => new LogEntry());
            logs.Setup(l => l.InsertOrUpdate(It.IsAny<LogEntry>())).Callback<LogEntry>(this.logged.Add);
            var scope = new Mock<IEditingScopeProvider>();
            // The working scope is a mock disposable, so ending it does nothing. Only the
            // repositories resolved from the scope below record what was saved.
            scope.Setup(s => s.BeginWorkingScope()).Returns(new Mock<IDisposable>().Object);
            scope.Setup(s => s.Resolve<ILogEntryRepository>()).Returns(logs.Object);
            scope.Setup(s => s.Resolve<IUserRepository>()).Returns(this.savedUsers.Object);
            scope.Setup(s => s.Resolve<IUnitOfWork>()).Returns(new Mock<IUnitOfWork>().Object);

            return ServicesContainer.Build(context, ObroRio.EasyAccess.Common.Core.Philosophy.Philosophy.Standard, builder =>
            {
                // As a single instance, the login state set by one Resolve carries over. A second
                // Login replaces the current user, as in the deletion test.
                builder.RegisterType<CurrentUserManager>().As<ICurrentUserManager>().SingleInstance();
                builder.RegisterInstance(scope.Object).As<IEditingScopeProvider>();
                // Client id, license and clean-up collaborators are bare mocks that return
                // defaults.
                builder.RegisterInstance(new Mock<IClientIdStore>().Object).As<IClientIdStore>();
                builder.RegisterInstance(new Mock<ILicenseKeyProvider>().Object).As<ILicenseKeyProvider>();
                builder.RegisterInstance(new Mock<ITransactionCleanUpManager>().Object).As<ITransactionCleanUpManager>();
                builder.RegisterInstance(new Mock<IJobCleanUpManager>().Object).As<IJobCleanUpManager>();
            });
        }

        [Fact]
        public void Login_RefusesWrongCredentialsInactiveUsersAndPlansOutsideTheUsersList()
        {
            var anna = NewUser(1, "anna", Role.PersonsManager, this.plan);
            var gone = NewUser(2, "gone", Role.Administrator);
            gone.IsActive = false;
            using (var container = this.Build(anna, gone))
            {
                var users = container.Resolve<ICurrentUserManager>();

                // A wrong password and an inactive user both give FailureWrongLogin, so the result
                // does not show which check failed. A plan outside Anna's list gives
                // FailureNoPermissions, and no user is current until a login succeeds.
                Assert.Equal(LoginResult.FailureWrongLogin, users.Login("anna", "wrong", ServicesContainer.LockingPlanId));
                Assert.Equal(LoginResult.FailureWrongLogin, users.Login("gone", "gone-pw", ServicesContainer.LockingPlanId));
                Assert.Equal(LoginResult.FailureNoPermissions, users.Login("anna", "anna-pw", FourEyesPlanId));
                Assert.Equal(0, users.GetCurrentUserId());

                Assert.Equal(LoginResult.Success, users.Login("anna", "anna-pw", ServicesContainer.LockingPlanId));
                Assert.Equal(1, users.GetCurrentUserId());
                // the attempts and the login are written to the system log, which its grid lists
                Assert.Equal(3, this.logged.Count(e => e.LogTypeId == LogType.SystemLog));
                // The PersonsManager role may create persons but may not open the security group.
                Assert.True(users.CanExecute(PeopleActions.PersonManagementCreate));
                Assert.False(users.CanExecute(SecurityActions.OpenSecurityGroup));
            }
        }

        [Fact]
        public void ForcedPasswordChange_RefusesTheOldPasswordAndEndsTheResetOnSuccess()
        {
            var anna = NewUser(1, "anna", Role.PersonsManager, this.plan);
            anna.IsPasswordResetOn = true;
            using (var container = this.Build(anna))
            {
                var users = container.Resolve<ICurrentUserManager>();
                Assert.Equal(LoginResult.Success, users.Login("anna", "anna-pw", ServicesContainer.LockingPlanId));
                // what the shell asks after a login before it shows the main window
                Assert.True(container.Resolve<IUserManager>().GetUserWithDetailsById(users.GetCurrentUserId()).IsPasswordResetOn);

                // While a reset is pending, reusing the old password is refused. "short" fails the
                // format check, and a wrong old password is refused as well.
                Assert.Equal(ChangePasswordResult.FailureTheSameOldAndNewPassword, users.ChangeUserPassword("anna-pw", "anna-pw"));
                Assert.Equal(ChangePasswordResult.FailureFormatNotValid, users.ChangeUserPassword("anna-pw", "short"));
                Assert.Equal(ChangePasswordResult.FailureIncorrectOldPassword, users.ChangeUserPassword("wrong", "secret2"));
                // None of the three refused changes reached the user repository.
                this.savedUsers.Verify(r => r.InsertOrUpdate(It.IsAny<User>()), Times.Never);

                // A successful change saves Anna once, clears IsPasswordResetOn and stores the new
                // password under PasswordHelper.
                Assert.Equal(ChangePasswordResult.Success, users.ChangeUserPassword("anna-pw", "secret2"));
                this.savedUsers.Verify(r => r.InsertOrUpdate(anna), Times.Once);
                Assert.False(container.Resolve<IUserManager>().GetUserWithDetailsById(1).IsPasswordResetOn);
                Assert.True(PasswordHelper.ValidatePassword(anna, "secret2"));

                // without a pending reset the same password may be given again, and so may none
                Assert.Equal(ChangePasswordResult.Success, users.ChangeUserPassword("secret2", "secret2"));
                Assert.Equal(ChangePasswordResult.Success, users.ChangeUserPassword("secret2", string.Empty));
            }
        }

        [Fact]
        public void FourEyesPlan_OpensOnlyAfterASecondUserWithAccessSignsIn()
        {
            var anna = NewUser(1, "anna", Role.PersonsManager, this.fourEyesPlan);
            var bert = NewUser(2, "bert", Role.Reader, this.fourEyesPlan);
            var carl = NewUser(3, "carl", Role.Reader, this.plan);
            using (var container = this.Build(anna, bert, carl))
            {
                var users = container.Resolve<ICurrentUserManager>();

                Assert.Equal(LoginResult.SecondaryLoginRequired, users.Login("anna", "anna-pw", FourEyesPlanId));
                Assert.Equal(0, users.GetCurrentUserId());
                // A user can't act as his own second: Anna's own credentials give
                // FailureWrongLogin. Carl only has access to plan 80000, so he gets
                // FailureNoPermissions.
                Assert.Equal(LoginResult.FailureWrongLogin, users.SecondaryLogin("anna", "anna-pw"));
                Assert.Equal(LoginResult.FailureNoPermissions, users.SecondaryLogin("carl", "carl-pw"));

                // Once Bert, who may open plan 2, signs in, Anna becomes the current user and Bert
                // the secondary one, and plan 2 is opened.
                Assert.Equal(LoginResult.Success, users.SecondaryLogin("bert", "bert-pw"));
                Assert.Equal(1, users.GetCurrentUserId());
                Assert.Equal(2, users.GetSecondaryUserId());
                Assert.Equal(FourEyesPlanId, users.GetCurrentLockingplanId());
            }
        }

        [Fact]
        public void LockingPlanIdsAndNames_ForAUser_AreThoseOfThePlansTheUserMayOpen()
        {
            var anna = NewUser(1, "anna", Role.PersonsManager, this.plan);
            var admin = NewUser(2, "admin", Role.Administrator);
            admin.HasAllLockingPlanPermission = true;
            using (var container = this.Build(anna, admin))
            {
                var plans = container.Resolve<ILockingplanRepository>();

                // Anna gets only the plan in her list. The administrator with
                // HasAllLockingPlanPermission gets both plans although his list is empty.
                Assert.Equal(new[] { ServicesContainer.LockingPlanId }, plans.GetAvaliableLockingplanIdsAndNamesForUser(1).Keys);
                Assert.Equal(2, plans.GetAvaliableLockingplanIdsAndNamesForUser(2).Count);
            }
        }

        [Fact]
        public void AvailableLockingPlans_AreThoseTheLoggedInUserMayOpen()
        {
            var anna = NewUser(1, "anna", Role.PersonsManager, this.plan);
            using (var container = this.Build(anna))
            {
                Assert.Equal(LoginResult.Success, container.Resolve<ICurrentUserManager>().Login("anna", "anna-pw", ServicesContainer.LockingPlanId));

                var available = container.Resolve<ILockingplanManager>().GetAvailableLockingPlans();

                // Only plan 80000 is listed, because Anna's list does not include 80001.
                Assert.Equal(new[] { "80000" }, available.Select(p => p.LockingPlanNumber));
            }
        }

        [Fact]
        public void UserDeletion_RefusesTheUserHimselfAndTheLastAdministrator()
        {
            var admin = NewUser(1, "admin", Role.Administrator);
            admin.HasAllLockingPlanPermission = true;
            var reader = NewUser(2, "reader", Role.Reader, this.plan);
            using (var container = this.Build(admin, reader))
            {
                Assert.Equal(LoginResult.Success, container.Resolve<ICurrentUserManager>().Login("admin", "admin-pw", ServicesContainer.LockingPlanId));
                var userManager = container.Resolve<IUserManager>();

                // The administrator logged in may not delete himself but may delete the reader.
                Assert.False(userManager.CanDeleteUser(admin).IsValid);
                Assert.True(userManager.CanDeleteUser(reader).IsValid);

                Assert.Equal(LoginResult.Success, container.Resolve<ICurrentUserManager>().Login("reader", "reader-pw", ServicesContainer.LockingPlanId));
                // With the reader logged in, the administrator still can't be deleted, because he
                // is the only administrator.
                Assert.False(userManager.CanDeleteUser(admin).IsValid);
            }
        }
    }
}
