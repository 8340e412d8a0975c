/*
 * Abstract view model base for visualization items that can be edited and saved. SaveChanges opens
 * a working scope from the scope provider and resolves a unit of work from it. It then lets the
 * subclass stage changes through the OnSaveChanges hook and commits the unit of work. The result
 * is a bool instead of an exception: a concurrency conflict shows a warning message box, and any
 * other failure is swallowed.
 */
using System;
using System.Data.Entity.Infrastructure;
using ObroRio.EasyAccess.Common.Core.LifeTimeScope;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Visualization;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.Model;

namespace ObroRio.EasyAccess.Presentation.Visualization.ViewModels.Common
{
    public abstract class EditableVisualizationItemViewModel<TEntity> : VisualizationItemViewModel<TEntity>
        where TEntity : class, IEntity<int>
    {
        protected readonly IEditingScopeProvider ScopeProvider;

        protected readonly IUiServicesFacade UiServices;

        protected EditableVisualizationItemViewModel(IEditingScopeProvider scopeProvider,
            IEntityValidator<TEntity, int> validator, IUiServicesFacade uiServices)
            : base(validator)
        {
            ScopeProvider = scopeProvider;
            UiServices = uiServices;
        }


        public bool SaveChanges()
        {
            try
            {
                // The using block disposes the working scope on every path, including return true
                // and every exception caught below, so the resolved unit of work does not outlive
                // this call.
                using (this.ScopeProvider.BeginWorkingScope())
                {
                    var unitOfWork = this.ScopeProvider.Resolve<IUnitOfWorkService>();
                    // The subclass hook must run before the commit. The unit of work comes from
                    // the new scope, so changes staged anywhere else are not part of this save.
                    this.OnSaveChanges(unitOfWork);
                    unitOfWork.SaveChanges();
                    return true;
                }
            }
            catch (DbUpdateConcurrencyException ex)
            {
                // A concurrency conflict is the only failure the user is told about, and the
                // message is a fixed localized string.
                this.UiServices.MessageBoxService.ShowMessage(VisualizationStrings.ConcurrencyWarningMessage);
                return false;
            }
            catch (Exception ex)
            {
                // Every other exception is caught and only reported as false, so callers cannot
                // tell which error happened.
                return false;
            }
        }

        /// <summary>
        /// The default does nothing, so a subclass that does not override this commits an empty
        /// unit of work.
        /// </summary>
        protected virtual void OnSaveChanges(IUnitOfWorkService unitOfWorkService)
        { }
    }
}
