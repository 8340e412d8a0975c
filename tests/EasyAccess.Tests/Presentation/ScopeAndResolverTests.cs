/*
 * Builds an Autofac container from the presentation CommonModule, a mocked current-user manager
 * and one FocusPro-only view model, then checks two services it provides. The philosophy component
 * resolver turns a plain service name into the registration for the current plan's philosophy. The
 * scope managers hand out a working scope after InitializeWorkingScope and clear it on
 * ReleaseWorkingScope; a child scope is disposed together with what it created.
 */
using System;
using System.ComponentModel;
using Autofac;
using Moq;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Presentation.Common;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using Xunit;

namespace EasyAccess.Tests.Presentation
{
    /// <summary>
    /// How a screen's controller works (the presentation CommonModule): it begins a working scope of
    /// its own or works in its parent's, and resolves the entity view model of its detail dialog by
    /// the philosophy of the current locking plan.
    /// </summary>
    public class ScopeAndResolverTests
    {
        public interface IDetailEntity : INotifyPropertyChanged
        {
        }

        /// <summary>
        /// The attribute ties this type to FocusPro plans, so under a Standard plan the resolver
        /// finds nothing for it.
        /// </summary>
        [PhilosophySpecific(Philosophy.FocusPro)]
        public sealed class FocusProDetailEntity : IDetailEntity, IDisposable
        {
            public event PropertyChangedEventHandler PropertyChanged;
            public bool IsDisposed { get; private set; }
            /// <summary>
            /// Dispose only records that it ran, so the scope test can tell whether the scope that
            /// created the instance disposed it.
            /// </summary>
            public void Dispose() => IsDisposed = true;
        }

        private static Autofac.IContainer Build(Philosophy plan)
        {
            var user = new Mock<ICurrentUserManager>();
            // The mock returns the plan given to Build, so containers built with different plans
            // differ only here.
            user.Setup(u => u.GetCurrentLockingPlanPhilosophy()).Returns(plan);
            var builder = new ContainerBuilder();
            builder.RegisterModule<CommonModule>();
            builder.RegisterInstance(user.Object).As<ICurrentUserManager>();
            // Registered under "MediumDetail". The tests reach it as
            // "MediumDetail.EntityViewModel" through the resolver and directly as
            // "MediumDetail.EntityViewModel.FocusPro".
            builder.RegisterEntityViewModelForService<FocusProDetailEntity, IDetailEntity>("MediumDetail");
            return builder.Build();
        }

        [Fact]
        public void DetailEntityViewModel_IsResolvedForThePlansPhilosophy_AndMissingForOthers()
        {
            using (var focusPro = Build(Philosophy.FocusPro))
            using (var standard = Build(Philosophy.Standard))
            {
                var resolved = focusPro.Resolve<IPhilosophyComponentResolver>().ResolveNamed<IDetailEntity>(focusPro, "MediumDetail.EntityViewModel");
                // Under Standard there is no match, and the exception's message names both the
                // service and the philosophy.
                var error = Assert.Throws<Exception>(() =>
                    standard.Resolve<IPhilosophyComponentResolver>().ResolveNamed<IDetailEntity>(standard, "MediumDetail.EntityViewModel"));

                Assert.IsType<FocusProDetailEntity>(resolved);
                Assert.Contains("MediumDetail.EntityViewModel", error.Message);
                Assert.Contains("Standard", error.Message);
                // The plain component resolver looks up the bare name as given, finds no
                // registration and throws even under FocusPro.
                Assert.Throws<Exception>(() => focusPro.Resolve<IComponentResolver>().ResolveNamed<IDetailEntity>(focusPro, "MediumDetail.EntityViewModel"));
            }
        }

        [Fact]
        public void ChildScope_IsDisposedOnRelease_WhileTheSameScopeIsKept()
        {
            using (var container = Build(Philosophy.FocusPro))
            {
                var child = container.Resolve<IChildScopeManager>();
                var same = container.Resolve<ISameScopeManager>();

                // WorkingScope is only set once InitializeWorkingScope has run.
                child.InitializeWorkingScope();
                same.InitializeWorkingScope();
                var inChild = (FocusProDetailEntity)child.WorkingScope.ResolveNamed<IDetailEntity>("MediumDetail.EntityViewModel.FocusPro");
                var inSame = (FocusProDetailEntity)same.WorkingScope.ResolveNamed<IDetailEntity>("MediumDetail.EntityViewModel.FocusPro");

                var root = container.Resolve<ILifetimeScope>();
                Assert.NotSame(root, child.WorkingScope);
                Assert.Same(root, same.WorkingScope);

                // Releasing the child scope disposes the instance it created. Releasing the shared
                // scope leaves the root and its instance alive, and both managers drop their
                // reference.
                child.ReleaseWorkingScope();
                same.ReleaseWorkingScope();

                Assert.True(inChild.IsDisposed);
                Assert.False(inSame.IsDisposed);
                Assert.Null(child.WorkingScope);
                Assert.Null(same.WorkingScope);
            }
        }
    }
}
