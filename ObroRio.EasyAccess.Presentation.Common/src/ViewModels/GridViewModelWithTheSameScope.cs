using Utility.Logging;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Presentation.Common.Commands;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>
    /// This adds no members of its own. It only passes its dependencies to GridViewModelBase, so
    /// all grid behaviour comes from the base class.
    /// </summary>
    public abstract class GridViewModelWithTheSameScope<TViewModel, TEntity> : GridViewModelBase<TViewModel, TEntity>
        where TViewModel : class, IEntityViewModelWithDetails<TEntity>
        where TEntity : class, IEntity<int>
    {
        /// <summary>
        /// Initializes a new instance of the GridViewModelWithTheSameScope class.
        /// </summary>
        /// <param name="uiServices">The ui services.</param>
        /// <param name="shellCommands">The shell commands.</param>
        /// <param name="logger">The logger.</param>
        protected GridViewModelWithTheSameScope(IUiServicesFacade uiServices, IShellCommands shellCommands, ILogger logger)
            : base(uiServices, shellCommands, logger)
        {
        }
    }
}
