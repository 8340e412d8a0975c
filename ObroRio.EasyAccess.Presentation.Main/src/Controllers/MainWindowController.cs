/*
 * Builds the main window. Preparing it turns change tracking on, shows a blank main view, collects
 * ribbon pages and navigation groups from one factory per NavigationGroups value, and fills the
 * backstage with tabs whose panes come from controllers resolved by name. Some tabs appear only
 * when the current user may run the matching GlobalActions permission. Cleanup cleans the view
 * model, detaches the data contexts of the backstage panes and then cleans the navigator. Dispose
 * runs Cleanup once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Automation;
using Autofac;
using Autofac.Features.Indexed;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Ribbon;
using GalaSoft.MvvmLight.Command;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Presentation.Common;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Common.Navigation;
using ObroRio.EasyAccess.Presentation.Common.Ribbon;
using ObroRio.EasyAccess.Presentation.Common.Services;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Main.Navigation;
using ObroRio.EasyAccess.Presentation.Main.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Main.Controllers
{
  public class MainWindowController : ControllerBaseWithTheSameScope, IDisposable
  {
    private readonly INavigator navigator;
    private readonly ICurrentUserManager currentUserManager;
    /// <summary>
    /// Factories keyed by navigation group. PrepareNavigation reads one factory for every
    /// NavigationGroups value, so each value needs an entry.
    /// </summary>
    private readonly IIndex<NavigationGroups, INavigationItemsFactory> navigationItemFactories;
    /// <summary>
    /// Set by Dispose(bool), so repeated Dispose calls run Cleanup only once.
    /// </summary>
    private bool disposed;

    public MainWindowController(ILifetimeScope lifetimeScope, INavigator navigator,
      ICurrentUserManager currentUserManager,
      IIndex<NavigationGroups, INavigationItemsFactory> navigationItemFactories)
      : base(lifetimeScope)
    {
      // lifetimeScope has already been passed to the base constructor by the time this check runs.
      if (lifetimeScope == null)
        throw new ArgumentNullException("lifetimeScope");
      if (navigator == null)
        throw new ArgumentNullException("navigator");
      if (currentUserManager == null)
        throw new ArgumentNullException("currentUserManager");
      if (navigationItemFactories == null) 
        throw new ArgumentNullException("navigationItemFactories");

      this.navigator = navigator;
      this.currentUserManager = currentUserManager;
      this.navigationItemFactories = navigationItemFactories;
    }

    protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
    {
      var unitOfWorkTracking = WorkingScope.Resolve<UnitOfWorkTracking>();
      unitOfWorkTracking.NoTracking = false;//This is our main screen... Don't know where the user ends or starts so we activate tracking.
      // The cast throws InvalidCastException if the view model is not a MainWindowViewModel.
      var vm = (MainWindowViewModel)viewModel;

      //Clear out current view to avoid weird transitions
      var emptyController = lifetimeScope.ResolveNamed<IController>("Empty");
      emptyController.Initialize(null);
      vm.CurrentMainView = emptyController.View;

      PrepareNavigation(vm);

      //Prepare the backstage view controllers
      IController settingsController = lifetimeScope.ResolveNamed<IController>("Settings");
      // Every backstage controller is resolved and initialized with null here, including those
      // whose tab a permission check below leaves out.
      settingsController.Initialize(null);

      IController importExportController = lifetimeScope.ResolveNamed<IController>("ImportExport");
      importExportController.Initialize(null);

      IController backupRestoreController = lifetimeScope.ResolveNamed<IController>("BackupRestore");
      backupRestoreController.Initialize(null);

      IController lockingPlanSettingsController = lifetimeScope.ResolveNamed<IController>("LockingPlanSettings");
      lockingPlanSettingsController.Initialize(null);

      IController remoteHalpController = lifetimeScope.ResolveNamed<IController>("RemoteHelp");
      remoteHalpController.Initialize(null);

      IController loginController = lifetimeScope.ResolveNamed<IController>("UserBackstage");
      loginController.Initialize(null);

      IController templateController = lifetimeScope.ResolveNamed<IController>("Template");
      templateController.Initialize(null);

      IController infoController = lifetimeScope.ResolveNamed<IController>("Info");
      infoController.Initialize(null);

      // A fresh collection each time, so preparing again replaces the tabs rather than appending
      // to them. The order of the Add calls is the tab order: Settings, Import/Export,
      // Backup/Restore, Locking Plan, Remote Help, User Role, Templates, Info.
      vm.BackstageItems = new System.Collections.ObjectModel.ObservableCollection<object>();
      if (currentUserManager.CanExecute(GlobalActions.OpenSettingsTab))
      {
        vm.BackstageItems.Add(new BackstageTabItem
        {
          Content = BackstageStrings.SettingsTab,
          ControlPane = settingsController.View
        });
      }

      if (currentUserManager.CanExecute(GlobalActions.OpenImportExportTab))
      {
        var backstageTabItem = new BackstageTabItem { Content = BackstageStrings.ImportExportTab, ControlPane = importExportController.View };
        // Automation ids are set only on the Import/Export, Backup/Restore and Locking Plan tabs.
        AutomationProperties.SetAutomationId(backstageTabItem, "ImportExportTab");
        vm.BackstageItems.Add(backstageTabItem);
      }

      if (currentUserManager.CanExecute(GlobalActions.OpenBackupRestoreTab))
      {
        var backstageTabItem = new BackstageTabItem { Content = BackstageStrings.BackupRestoreTab, ControlPane = backupRestoreController.View };
        AutomationProperties.SetAutomationId(backstageTabItem, "BackupRestoreTab");
        vm.BackstageItems.Add(backstageTabItem);
      }

      {
        // Added for every user; the surrounding braces only limit the scope of backstageTabItem.
        var backstageTabItem = new BackstageTabItem { Content = BackstageStrings.LockingPlanTab, ControlPane = lockingPlanSettingsController.View };
        AutomationProperties.SetAutomationId(backstageTabItem, "LockingPlanTab");
        vm.BackstageItems.Add(backstageTabItem);
      }

      vm.BackstageItems.Add(new BackstageTabItem { Content = BackstageStrings.RemoteHelpTab, ControlPane = remoteHalpController.View });

      vm.BackstageItems.Add(new BackstageTabItem { Content = BackstageStrings.UserRoleTab, ControlPane = loginController.View });

      if (currentUserManager.CanExecute(GlobalActions.OpenTemplatesTab))
      {
        vm.BackstageItems.Add(new BackstageTabItem { Content = BackstageStrings.TemplatesTab, ControlPane = templateController.View });
      }

      vm.BackstageItems.Add(new BackstageTabItem { Content = BackstageStrings.InfoTab, ControlPane = infoController.View });

      // Null when the view does not implement IActivateWindow.
      vm.ActivatableWindow = View as IActivateWindow;
    }

    
    private void PrepareNavigation(MainWindowViewModel vm)
    {
      var pages = new List<RibbonPageViewModel>();
      var navigationItems = new List<NavigationItemViewModel>();
      // Enum.GetValues returns values in ascending order of their underlying value, so pages and
      // groups follow that order. For example, the factory under value 0 contributes its pages
      // before the one under value 1.
      foreach (NavigationGroups rt in Enum.GetValues(typeof(NavigationGroups)).OfType<NavigationGroups>())
      {
        var factory = navigationItemFactories[rt];
        pages.AddRange(factory.CreateRibbonPages());
        var navigationGroup = factory.CreateNavigationGroup();
        // A factory may return null to hide its group, as SecurityNavigationItemsFactory does when
        // the user lacks OpenSecurityGroup. That factory's ribbon pages are still added.
        if (navigationGroup != null)
          navigationItems.Add(navigationGroup);
      }

      vm.InitializeNavigation(pages, navigationItems);
    }


    public override string ServiceName
    {
      get { return "MainWindow"; }
    }

    public override void Cleanup()
    {

      if (View.DataContext is GalaSoft.MvvmLight.ICleanup)
      {
        ((GalaSoft.MvvmLight.ICleanup)View.DataContext).Cleanup();
      }

      var viewModel = View.DataContext as MainWindowViewModel;
      if (viewModel != null && viewModel.BackstageItems != null)
      {
        foreach (var backstageItem in viewModel.BackstageItems.OfType<BackstageTabItem>())
        {
          // Only panes that are FrameworkElements have their DataContext cleared; other pane types
          // are left as they are.
          if (backstageItem.ControlPane is System.Windows.FrameworkElement)
          {
            var frameworkElement = backstageItem.ControlPane as System.Windows.FrameworkElement;
            frameworkElement.DataContext = null;
          }
        }
    }

      // Navigator cleanup comes last, after the view model and the backstage panes.
      navigator.Cleanup();
    }

    /// <summary>
    /// In this class only Dispose() calls this, always with true. The disposed flag makes later
    /// calls do nothing, though Cleanup can still be called directly.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (!disposed)
      {
        if (disposing)
        {
          Cleanup();
        }
        disposed = true;
      }
    }
    public void Dispose()
    {
      Dispose(true);
    }

  }
}
