/*
 * Wraps an Autofac lifetime scope so that each job operation can open a child scope holding only
 * the managers its kind of work needs. The public constructor stores the parent scope with mode
 * NotSpecified and resolves nothing. BeginLifetime begins a nested lifetime scope and hands it to
 * the private constructor, which builds a unit-of-work service and resolves the managers for the
 * requested kind. Disposing a scope disposes its Autofac scope and clears every manager property,
 * so each scope returned by BeginLifetime should be disposed when its work ends.
 */
using System;
using Autofac;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.SeaNet;
using ObroRio.EasyAccess.Common.Services.Transactions;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Formatters;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Helpers
{
    public class JobTransactionScope : IJobTransactionScope, IDisposable
    {
        /// <summary>
        /// Owned Autofac scope; it is set to null on disposal, so later Dispose calls return early.
        /// </summary>
        private ILifetimeScope scope;

        public IUnitOfWorkService UnitOfWork { get; private set; }
        public IJobManager JobManager { get; private set; }
        public IComponentsManager ComponentsManager { get; private set; }
        public IMediaManager MediaManager { get; private set; }
        public ITransactionManager TransactionManager { get; private set; }
        public IFormattersManager FormattersManager { get; private set; }
        public JobRevertManager JobRevertManager { get; private set; }
        public IUiuManager UiuManager { get; private set; }
        public IVntManager VntManager { get; private set; }
        public TransactionScopeKind Mode { get; private set; }

        /// <summary>
        /// Creates the parent wrapper, and a null scope throws. Its manager properties all stay
        /// null; callers get usable managers through BeginLifetime.
        /// </summary>
        public JobTransactionScope(ILifetimeScope scope)
        {
            if (scope == null)
                throw new ArgumentNullException("scope");

            this.scope = scope;
            this.Mode = TransactionScopeKind.NotSpecified;
        }

        /// <summary>
        /// Takes ownership of a freshly begun child scope. UnitOfWork is built for every mode, even
        /// NotSpecified.
        /// </summary>
        private JobTransactionScope(ILifetimeScope scope, TransactionScopeKind scopeMode)
        {
            this.scope = scope;
            this.Mode = scopeMode;

            // Be sure that standard context is used
            scope.Resolve<UnitOfWorkTracking>().NoTracking = false;

            var unitOfWork = scope.Resolve<IUnitOfWork>();
            var currentUserManager = scope.Resolve<ICurrentUserManager>();
            this.UnitOfWork = new UnitOfWorkService(unitOfWork, currentUserManager);
            // Only the managers for the chosen kind are resolved, and the rest stay null. For
            // example, a Transactions scope has TransactionManager set while JobManager is null.
            // NotSpecified and unlisted values leave only UnitOfWork set.
            switch (scopeMode)
            {
                case TransactionScopeKind.Transactions:
                    TransactionManager = scope.Resolve<ITransactionManager>();
                    break;
                case TransactionScopeKind.Components:
                    JobManager = scope.Resolve<IJobManager>();
                    ComponentsManager = scope.Resolve<IComponentsManager>();
                    FormattersManager = scope.Resolve<IFormattersManager>();
                    break;
                case TransactionScopeKind.Media:
                    JobManager = scope.Resolve<IJobManager>();
                    MediaManager = scope.Resolve<IMediaManager>();
                    FormattersManager = scope.Resolve<IFormattersManager>();
                    break;
                case TransactionScopeKind.RevertOperation:
                    var jobManager = scope.Resolve<IJobManager>();
                    var currentUser = scope.Resolve<ICurrentUserManager>();
                    var mediaManager = scope.Resolve<IMediaManager>();
                    var technicalJobManager = scope.Resolve<IAccessProfileManager>();
                    var componentsManager = scope.Resolve<IComponentsManager>();
                    // JobRevertManager is built directly from five services resolved from the
                    // child scope, not resolved from the container itself.
                    JobRevertManager = new JobRevertManager(jobManager, currentUser, mediaManager, technicalJobManager, componentsManager);
                    break;
                case TransactionScopeKind.Uiu:
                    FormattersManager = scope.Resolve<IFormattersManager>();
                    ComponentsManager = scope.Resolve<IComponentsManager>();
                    JobManager = scope.Resolve<IJobManager>();
                    UiuManager = scope.Resolve<IUiuManager>();
                    // In Uiu mode the TransactionManager property holds the
                    // ITransactionManagerStandardAndFocus registration, not the
                    // ITransactionManager one used in Transactions mode.
                    TransactionManager = scope.Resolve<ITransactionManagerStandardAndFocus>();
                    break;
                case TransactionScopeKind.Vnt:
                    FormattersManager = scope.Resolve<IFormattersManager>();
                    JobManager = scope.Resolve<IJobManager>();
                    VntManager = scope.Resolve<IVntManager>();
                    MediaManager = scope.Resolve<IMediaManager>();
                    break;
                case TransactionScopeKind.NotSpecified:
                    break;
                default:
                    break;
            }
        }

        public IJobTransactionScope BeginLifetime(TransactionScopeKind transactionModule)
        {
            // The returned object owns the new child scope, and disposing it leaves this parent
            // scope alive.
            return new JobTransactionScope(scope.BeginLifetimeScope(), transactionModule);
        }

        /// <summary>
        /// With managed false, nothing is released. The null check below makes repeated calls
        /// return early.
        /// </summary>
        protected virtual void Dispose(bool managed)
        {
            if (!managed)
                return;

            if (scope == null)
                return;

            scope.Dispose();
            scope = null;

            // Managers are cleared after the scope is disposed, so the properties no longer expose
            // components whose lifetime scope has ended.
            CleanUpManagers();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void CleanUpManagers()
        {
            JobManager = null;
            ComponentsManager = null;
            MediaManager = null;
            UnitOfWork = null;
            TransactionManager = null;
            FormattersManager = null;
            JobRevertManager = null;
            UiuManager = null;
            VntManager = null;
        }
    }
}
