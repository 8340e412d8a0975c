/*
 * Base for wizard step controllers. Initialize picks a component resolver and resolves the
 * navigation page view model named by ServiceName. It then lets subclasses prepare that view model
 * and shows the view registered under the same name. Views are resolved from the stored scope on
 * first request per name and cached. Every shown view gets its DataContext bound to the navigation
 * page. Initialize must run before ChangeView, because the cache and scope are set only there.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Autofac;
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Common.Wizard
{
    public abstract class WizardControllerBase : IWizardController
    {
        private IComponentResolver componentResolver;
        private INavigationPage navigationPage;
        private Dictionary<string, FrameworkElement> viewDictionary;
        private ILifetimeScope scope;
        private FrameworkElement cachedView;

        public abstract IEnumerable<String> ViewServiceNames { get; }
        public abstract string ServiceName { get; }        
        public IComponentResolver ComponentResolver => componentResolver;

        public INavigationPage NavigationPage
        {
            get { return navigationPage; }
            private set { navigationPage = value; }
        }

        public FrameworkElement View => cachedView;

        public void Initialize(ILifetimeScope scope)
        {
            // Subclasses marked with PhilosophySpecificAttribute get the philosophy-aware
            // resolver; all others get the plain one.
            this.componentResolver = IsPhilosophyDependent() ? scope.Resolve<IPhilosophyComponentResolver>() : scope.Resolve<IComponentResolver>();
            // On re-initialization the previous cache is emptied before a new dictionary replaces
            // it.
            CleanViews();
            this.scope = scope;
            viewDictionary = new Dictionary<string, FrameworkElement>();
            navigationPage = componentResolver.ResolveNamed<INavigationPage>(scope, ServiceName);
            PrepareViewModel(this.scope, navigationPage);
            ChangeView(ServiceName);
        }

        protected virtual void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel)
        {
        }

        public void ChangeView(string serviceName)
        {
            // The condition amounts to "name not cached yet". For example, the first call with
            // ServiceName resolves the view, and a later call with the same name reuses the cached
            // element.
            if (viewDictionary.Count == 0 || viewDictionary.Count > 0 && !viewDictionary.Keys.Contains(serviceName))
            {
                viewDictionary[serviceName] = componentResolver.ResolveNamed<FrameworkElement>(scope, serviceName);
            }

            cachedView = viewDictionary[serviceName];
            BindDataContext(cachedView, NavigationPage);
        }

        protected void BindDataContext(FrameworkElement view, INotifyPropertyChanged viewModel)
        {
            // A Binding with a Source and no Path binds DataContext to the view model object
            // itself.
            var binding = new Binding
            {
                Source = viewModel
            };

            view.SetBinding(FrameworkElement.DataContextProperty, binding);
        }

        /// <summary>
        /// The navigation page gets a chance to release its resources, then cached views are
        /// dropped. The scope itself is not disposed here.
        /// </summary>
        public void Cleanup()
        {
            (NavigationPage as ICleanup)?.Cleanup();
            CleanViews();
        }

        private bool IsPhilosophyDependent()
        {
            var theType = this.GetType();
            var attrs = theType.GetCustomAttributes(true);
            // SingleOrDefault throws if the attribute is found more than once.
            var philosophySpecific = attrs.OfType<PhilosophySpecificAttribute>().SingleOrDefault();
            return philosophySpecific != null;
        }

        private void CleanViews()
        {
            viewDictionary?.Clear();
        }
    }
}
