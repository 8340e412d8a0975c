/*
 * Base for controllers that build a view and its view model from a working Autofac lifetime scope.
 * Initialize creates the scope, sets the unit-of-work tracking mode from NoTracking, and picks the
 * philosophy-aware or plain component resolver. It then resolves both the view and the view model
 * under ServiceName, lets subclasses prepare the view model, and binds it as DataContext. Cleanup
 * reverses this: it cleans up the view model, saves the view's layout, detaches the DataContext
 * and releases the scope. ComponentResolver and WorkingScope are usable only after Initialize has
 * run.
 */
namespace ObroRio.EasyAccess.Presentation.Common.Controllers
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using Autofac;
    using Autofac.Core;
    using Capabilities;
    using global::ObroRio.EasyAccess.Common.Core.Philosophy;
    using Data.DataLayer.Repositories;
    using GalaSoft.MvvmLight;
    using Modularity;

    public abstract class ControllerBase : IController, ICleanup
    {
        private FrameworkElement cachedView;
        private readonly IScopeManager scopeManager;

        public abstract string ServiceName { get; }

        protected abstract bool NoTracking { get; }

        protected IScopeManager ScopeManager => this.scopeManager;

        protected ILifetimeScope WorkingScope => this.scopeManager.WorkingScope;

        protected IComponentResolver ComponentResolver { get; private set; }

        public FrameworkElement View => this.cachedView;

        protected ControllerBase(IScopeManager scopeManager)
        {
            if (scopeManager == null)
            {
                throw new ArgumentNullException(nameof(scopeManager));
            }

            this.scopeManager = scopeManager;
        }

        public virtual ILifetimeScope Initialize(object initializeParameter)
        {
            // This must come first, because WorkingScope and every resolve below depend on the
            // scope it creates.
            this.ScopeManager.InitializeWorkingScope();

            this.WorkingScope.Resolve<UnitOfWorkTracking>().NoTracking = this.NoTracking;

            // A PhilosophySpecificAttribute on the concrete controller type makes names resolve as
            // ServiceName plus the current philosophy.
            if (this.IsPhilosophyDependent())
                this.ComponentResolver = this.WorkingScope.Resolve<IPhilosophyComponentResolver>();
            else
                this.ComponentResolver = this.WorkingScope.Resolve<IComponentResolver>();

            this.cachedView = this.ComponentResolver.ResolveNamed<FrameworkElement>(this.WorkingScope, this.ServiceName);

            var viewModel = this.ComponentResolver.ResolveNamed<INotifyPropertyChanged>(this.WorkingScope, this.ServiceName);
            // Both overloads run, the scope-aware one first; the base versions do nothing.
            this.PrepareViewModel(this.WorkingScope, viewModel, initializeParameter);
            this.PrepareViewModel(viewModel, initializeParameter);

            this.BindDataContext(this.cachedView, viewModel);

            return this.WorkingScope;
        }

        private bool IsPhilosophyDependent()
        {
            return this.GetType().GetCustomAttributes(true).OfType<PhilosophySpecificAttribute>().SingleOrDefault() != null;
        }

        protected virtual void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
        }

        protected virtual void PrepareViewModel(INotifyPropertyChanged viewModel, object initializeParameter)
        {
        }

        protected void BindDataContext(FrameworkElement view, INotifyPropertyChanged viewModel)
        {
            Binding dataContextBinding = new Binding { Source = viewModel };
            view.SetBinding(FrameworkElement.DataContextProperty, dataContextBinding);
        }

        public virtual void Cleanup()
        {
            (this.cachedView?.DataContext as ICleanup)?.Cleanup();

            // The layout is saved while the view still exists. Clearing DataContext means the view
            // no longer references the view model once the scope is released.
            if (this.cachedView != null)
            {
                (this.cachedView as ICanSaveMyLayout)?.SaveLayout();

                this.cachedView.DataContext = null;
                this.cachedView = null;
            }

            this.ScopeManager.ReleaseWorkingScope();
        }
    }
}
