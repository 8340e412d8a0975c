/*
 * Synchronization manager for Uiu devices. Returning false from IsVntSynchronizationManager makes
 * the base class use the Uiu interval, update UiuDevice records and work with synchronization rows
 * whose IsVnt is false.
 */
using Autofac;

using ObroRio.EasyAccess.Common.Services.Security;

namespace ObroRio.EasyAccess.Common.Services.SeaNet
{
    /// <summary>
    /// The uiu synchronization manager.
    /// </summary>
    public class UiuSynchronizationManager : SynchronizationManager, IUiuSynchronizationManager
    {
        public UiuSynchronizationManager(ILifetimeScope lifetimeScope, ICurrentUserManager currentUserManager)
            : base(lifetimeScope, currentUserManager)
        {
        }

        protected override bool IsVntSynchronizationManager => false;
    }
}
