using System;
using System.Linq;
using Autofac;
using EasyAccess.Tests.DataAccess;
using EasyAccess.Tests.Services;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services.Transactions;
using ObroRio.EasyAccess.Data.Model.Transactions;
using Xunit;

namespace EasyAccess.Tests.Screens.People
{
    /// <summary>
    /// The transaction lists the transaction grid loads: all of the plan's transactions for users
    /// who may see them, otherwise the public list of the plan's philosophy (the grid's choice
    /// between them, and its medium/cylinder filter, sit in its view model, which needs WPF).
    /// </summary>
    public class TransactionTests
    {
        [Fact]
        public void PublicLists_LeaveOutTheMediumTransactions_AndStandardAndFocusKeepOnlyTheBatteryWarnings()
        {
            var context = ServicesContainer.Context();
            context.Transactions = new InMemoryDbSet<Transaction>(
                new Transaction { Id = 1, LockingplanId = ServicesContainer.LockingPlanId, TransactionTypeId = 1, MediumCode = 7 },
                new Transaction { Id = 2, LockingplanId = ServicesContainer.LockingPlanId, TransactionTypeId = 2 },
                new Transaction { Id = 3, LockingplanId = ServicesContainer.LockingPlanId, TransactionTypeId = 3 },
                new Transaction { Id = 4, LockingplanId = 2, TransactionTypeId = 2 });
            using (var container = ServicesContainer.Build(context, Philosophy.Standard))
            {
                var all = container.Resolve<ITransactionManager>();
                var standardAndFocus = container.Resolve<ITransactionManagerStandardAndFocus>();

                Assert.Equal(new[] { 1, 2, 3 }, all.GetAllTransactionsFullDetailsForCurrentLockingPlan().Select(t => t.Id).OrderBy(i => i));
                Assert.Equal(new[] { 2, 3 }, all.GetPublicTransactionFullDetails().Select(t => t.Id).OrderBy(i => i));
                Assert.Equal(new[] { 2 }, standardAndFocus.GetPublicTransactionFullDetailsStandardAndFocus().Select(t => t.Id));
            }
        }
    }
}
