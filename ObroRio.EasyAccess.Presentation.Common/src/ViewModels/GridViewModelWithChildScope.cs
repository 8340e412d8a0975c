/*
 * Extends the entity grid base only with an abstract ReloadEntity hook, which each derived grid
 * must implement to reload a given entity. The constructor passes the UI services, shell commands
 * and logger straight to the base, so all grid behaviour comes from GridViewModelBase.
 */
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Services;
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public abstract class GridViewModelWithChildScope<TViewModel, TEntity> : GridViewModelBase<TViewModel, TEntity> 
        where TViewModel : class, IEntityViewModelWithDetails<TEntity> 
        where TEntity : class, IEntity<int>
    {
        #region Constructor and Properties

        protected GridViewModelWithChildScope(IUiServicesFacade uiServices,
            IShellCommands shellCommands, ILogger logger)
            : base(uiServices, shellCommands, logger)
        {
        }

        #endregion

        #region Abstract Methods

        protected abstract void ReloadEntity(TEntity entity);
        
        #endregion
    }
}
