/*
 * Starts and runs the WPF desktop application: it applies the DevExpress theme and UI culture,
 * shows a splash screen, checks that the database matches the data model, reads license info,
 * builds the Autofac container and then logs in from command-line arguments or shows the login
 * window. After that it acts only on messenger messages (login, logout, restart, settings reset,
 * password change, secondary login, license registration), which swap the window that is the
 * application's MainWindow. Each swap that starts a fresh session disposes and recreates the two
 * tagged child lifetime scopes, while the root container lives until exit. Because ShutdownMode is
 * OnMainWindowClose, every swap assigns the new MainWindow before closing the old one. Unhandled
 * exceptions are logged and reported, and the application then shuts down with exit code -1.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Threading;
using Autofac;
using Autofac.Configuration;
using CommandLine;
using DevExpress.Xpf.Core;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Core.WindowsRegistry;
using ObroRio.EasyAccess.Common.Licensing;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.Login;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Splash;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Infrastructure;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Common.Services.Settings;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Data.DataLayer.Contexts;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Security;
using ObroRio.EasyAccess.Data.Model.UserPreferences;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Lockingplan.ViewModels;
using ObroRio.EasyAccess.Presentation.Main.ViewModels;
using ObroRio.EasyAccess.Presentation.Main.Views;
using ObroRio.EasyAccess.Presentation.Security.ViewModels;
using ObroRio.EasyAccess.Presentation.Security.Views;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Main
{
    public partial class App : Application
    {
        /// <summary>
        /// Windows hidden, not closed, by a secondary login that asks to preserve the last window.
        /// RestoreLastWindow pops the top one and shows it again when the user logs in or the
        /// secondary login window closes.
        /// </summary>
        private readonly Stack<Window> lastWindowStack = new Stack<Window>();
        /// <summary>
        /// Child scope tagged "MainWindow", created and disposed together with the login, main and
        /// password windows. It is null between a destroy and the next create, and before the first
        /// logout or reset.
        /// </summary>
        private ILifetimeScope mainWindowContainer;
        /// <summary>
        /// Root container, built once in InitContainer and disposed in OnExit. It is null before
        /// InitContainer runs, which SetApplicationCultureInfo and HandleUnhandledException check
        /// for.
        /// </summary>
        private ILifetimeScope appContainer;
        /// <summary>
        /// Child scope tagged "VisualizationWindow", always destroyed and recreated alongside
        /// mainWindowContainer.
        /// </summary>
        private ILifetimeScope visualizationLifetimeScope;
        /// <summary>
        /// Resolved again from visualizationLifetimeScope each time that scope is created.
        /// </summary>
        private IVisualizationWindowContainer visualizationWindowContainer;
        /// <summary>
        /// The culture in effect at startup, captured before SetApplicationCultureInfo overwrites
        /// the thread culture, so the French/German fallback always looks at the original system
        /// culture.
        /// </summary>
        private CultureInfo defaultCultureInfo;

        /// <summary>
        /// Builds the root container from the modules listed in the "seamodules" configuration
        /// section, plus logging, the messenger, exception handling, version checks and the
        /// visualization window container. OnStartup calls it only after the database and license
        /// checks have passed and the messenger handlers are registered.
        /// </summary>
        private void InitContainer()
        {
            var builder = new ContainerBuilder();

            builder.RegisterModule(new ConfigurationSettingsReader("seamodules"));
            // The program's loggers: "sea" here, the import/export and device modules name their own.
            builder.RegisterType<NLogLoggerFactory>().As<ILoggerFactory>().SingleInstance();
            builder.Register(c => c.Resolve<ILoggerFactory>().GetLogger("sea")).As<ILogger>().SingleInstance();
            // Registering Messenger.Default as an instance means components that take an injected
            // messenger share the same one App subscribes to in OnStartup, so their messages reach
            // these handlers.
            builder.RegisterInstance(Messenger.Default).AsImplementedInterfaces().SingleInstance();
            // A new ExceptionHandler per lifetime scope; callers in this class open a short scope,
            // use the handler and dispose the scope.
            builder.RegisterType<ExceptionHandler>().As<IExceptionHandler>().InstancePerLifetimeScope();
            builder.RegisterType<VersionManager>().As<IVersionManager>();
            builder.RegisterType<VisualizationWindowContainer>().As<IVisualizationWindowContainer>().SingleInstance();
            appContainer = builder.Build();
        }

        /// <summary>
        /// Logs the application start and initializes the database through DatabaseHelper. Any
        /// exception here is fatal: its message is shown over the splash screen, the splash screen
        /// is closed and the process exits with code 0.
        /// </summary>
        private void InitDatabase()
        {
            try
            {
                IComponentContext context = appContainer;
                // TryResolve leaves logger null if no ILogger can be resolved, so the start
                // message is skipped rather than failing.
                context.TryResolve(out ILogger logger);
                if (logger != null)
                {
                    logger.Info("Starting GarveDex Access application {0}", SeaSystemInfo.GetApplicationVersion());
                }

                DatabaseHelper.Initialize(logger);
            }
            catch (Exception e)
            {
                ShowStartupError(e.Message);
                if (DXSplashScreen.IsActive)
                {
                    DXSplashScreen.Close();
                }

                Environment.Exit(0);
            }
        }

        /// <summary>
        /// The order matters here. The theme is registered before any window exists, the culture is
        /// set before the splash screen shows, and the database and license checks run before the
        /// container is built, so a failure stops without touching it. The exception handlers are
        /// attached only once the container can log and report.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            Theme seaTheme = new Theme(
                "SeaTheme",
                "DevExpress.Xpf.Themes.SeaTheme.v17.2",
                "Standard Themes",
                null)
            {
                AssemblyName = "DevExpress.Xpf.Themes.SeaTheme.v17.2"
            };
            Theme.RegisterTheme(seaTheme);
            ApplicationThemeHelper.ApplicationThemeName = seaTheme.Name;

            // Captured before base.OnStartup and SetApplicationCultureInfo, so it still holds the
            // original system culture.
            defaultCultureInfo = CultureInfo.CurrentCulture;
            ClearAutomationEventsHelper.IsEnabled = false;
            base.OnStartup(e);
            // appContainer is still null at this point, so only the registry setting or the
            // system-culture fallback decides the language.
            SetApplicationCultureInfo();

            DXSplashScreen.Show<SplashScreen>();

            ILicenseInfo licenseInfo = null;

            // Holds a localized message when startup must stop; it stays null when the schema
            // matches and the license info was read.
            string splashScreenError = null;
            try
            {
                using (SoltaTra dbContext = new SoltaTra("GarveDexAccess"))
                {
                    // With true, CompatibleWithModel throws when no model metadata is stored; that
                    // lands in the catch below and is reported as a failed connection rather than
                    // a wrong version.
                    if (!dbContext.Database.CompatibleWithModel(true))
                    {
                        splashScreenError = SplashStrings.DbConnectionWrongVersionMsg;
                    }
                }

                if (splashScreenError == null)
                {
                    // Read only when the schema check passed; an exception while reading it is
                    // also reported as a failed connection.
                    licenseInfo = SeaLicenseInfoHelper.GetCurrentLicenseInfo();
                }
            }
            catch (Exception)
            {
                splashScreenError = SplashStrings.DbConnectionFailedMsg;
            }

            if (splashScreenError != null)
            {
                ShowStartupError(splashScreenError);

                // Shutdown is requested first, then the splash screen is closed and OnStartup
                // returns before any container, handler or window is created.
                Current.Shutdown();

                if (DXSplashScreen.IsActive)
                {
                    DXSplashScreen.Close();
                }

                return;
            }

            // Hands the license info read above to the splash screen.
            DXSplashScreen.CallSplashScreenMethod<SplashScreen>(
                screen =>
                    {
                        screen.SetLicenseInfo(licenseInfo);
                    });

            // From here on, closing whichever window is currently MainWindow ends the application,
            // which is why every window swap below assigns the new MainWindow before closing the
            // old one.
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            // Application-level navigation is driven only by these messages; each message type
            // maps to one handler below.
            Messenger.Default.Register<SettingsResetMessage>(this, ResetMainView);
            Messenger.Default.Register<LoginMessage>(this, _ => Login());
            Messenger.Default.Register<LogoutMessage>(this, _ => Logout());
            Messenger.Default.Register<RestartMessage>(this, Restart);
            Messenger.Default.Register<CloseChangePasswordMessage>(this, CloseChangePasswordWindow);
            Messenger.Default.Register<SecondaryLoginMessage>(this, SecondaryLogin);
            Messenger.Default.Register<CloseSecondaryLoginMessage>(this, CloseSecondaryLoginWindow);
            Messenger.Default.Register<RegisterLicenseMessage>(this, RegisterLicense);

            InitContainer();
            // Attached after InitContainer so the handlers can log and report through the
            // container.
            AppDomain.CurrentDomain.UnhandledException += AppDomainOnUnhandledException;
            Current.DispatcherUnhandledException += ApplicationOnDispatcherUnhandledException;

            InitDatabase();

            // Closed once the database is initialized; later resets show a splash screen of their
            // own.
            if (DXSplashScreen.IsActive)
            {
                DXSplashScreen.Close();
            }

            // Read-only access
            appContainer.Resolve<UnitOfWorkTracking>().NoTracking = true;
            // Transfers exceptions kept in a file through IExceptionHandler and cleans up logs,
            // both before any window opens.
            UploadErrorLog();
            CleanUpLogs();

            // With valid arguments, LoginFromCommandLine either logs in or prepares the login
            // window and returns true; it returns false when no locking plan matches. Unparsable
            // arguments also give false, and in both false cases the plain login window is shown.
            if (!Parser.Default.ParseArguments<CommandLineOptions>(e.Args)
                    .MapResult(
                        (CommandLineOptions options) => LoginFromCommandLine(options),
                        _ => false))
            {
                Logout();
            }
        }

        /// <summary>
        /// Shows a startup error as a modal box and blocks until it is dismissed. Without an active
        /// splash screen a plain MessageBox is enough.
        /// </summary>
        private void ShowStartupError(string errorMessage)
        {
            if (!DXSplashScreen.IsActive)
            {
                // before the SplashScreen was shown, no dependencies to other windows
                MessageBox.Show(
                    errorMessage,
                    SplashStrings.DbConnectionFailedTitle,
                    MessageBoxButton.OK);
                return;
            }

            // after the SplashScreen was shown, necessary to show the MessageBox before the SplashScreen due to a modality-dependency of both windows
            AutoResetEvent waiter = new AutoResetEvent(false);
            DXSplashScreen.CallSplashScreenMethod<SplashScreen>(
                screen =>
                    {
                        screen.ShowInTaskbar = true;
                        MessageBox.Show(
                            screen,
                            errorMessage,
                            SplashStrings.DbConnectionFailedTitle,
                            MessageBoxButton.OK);
                        waiter.Set();
                    });

            waiter.WaitOne();
        }

        /// <summary>
        /// Logs in with the user name, password and locking plan given on the command line. The
        /// plan matches its number or its name, ignoring case, so "lp-7" finds a plan numbered
        /// "LP-7". Returns false only when no plan matches; every login result, success or failure,
        /// returns true.
        /// </summary>
        private bool LoginFromCommandLine(CommandLineOptions options)
        {
            LockingPlanInfoViewModel selectedLockingPlan;
            // A throwaway scope is used only to read the locking plan list from a login view
            // model; after disposal, only the Id of the match is used.
            using (ILifetimeScope scope = appContainer.BeginLifetimeScope())
            {
                LoginViewModel viewModel = scope.ResolveNamed<LoginViewModel>("LoginWindow");
                selectedLockingPlan = viewModel.LockingPlans.FirstOrDefault(
                    lp => lp.LockingPlanNumber.Equals(options.LockingPlan, StringComparison.OrdinalIgnoreCase) ||
                          lp.Name.Equals(options.LockingPlan, StringComparison.OrdinalIgnoreCase));
                if (selectedLockingPlan == null)
                {
                    return false;
                }
            }

            ICurrentUserManager userManager = appContainer.Resolve<ICurrentUserManager>();
            LoginResult result = userManager.Login(options.UserName, options.Password, selectedLockingPlan.Id);

            string errorMsg;
            switch (result)
            {
                case LoginResult.Success:
                    // Login restores a preserved window or builds the main window.
                    Login();
                    return true;
                case LoginResult.SecondaryLoginRequired:
                    errorMsg = LoginStrings.LockingplanNeedsEligiblePersonMessage;
                    break;
                case LoginResult.FailureWrongLogin:
                    errorMsg = LoginStrings.LoginFailedIncorrectLoginMessage;
                    break;
                case LoginResult.FailureNoPermissions:
                    errorMsg = LoginStrings.LoginFailedNoPermissionsMessage;
                    break;
                case LoginResult.FailureLockingPlanIsDisabled:
                    errorMsg = LoginStrings.LoginFailedLockingPlanDisabled;
                    break;
                default:
                    errorMsg = LoginStrings.LoginFailedUnknownReasonMessage;
                    break;
            }

            // On failure the login window is shown prefilled with the given credentials and plan,
            // plus the message chosen above, so the user can correct them and retry.
            LoginViewModel loginViewModel = Logout();
            loginViewModel.LoginName = options.UserName;
            loginViewModel.Password = options.Password;
            loginViewModel.SelectedLockingPlanId = selectedLockingPlan.Id;
            loginViewModel.ErrorMessage = errorMsg;
            return true;
        }

        /// <summary>
        /// Opens a short scope because IExceptionHandler is per lifetime scope; disposing the scope
        /// releases the handler right after the transfer.
        /// </summary>
        private void UploadErrorLog()
        {
            using (ILifetimeScope lifetimeScope = appContainer.BeginLifetimeScope())
            {
                lifetimeScope.Resolve<IExceptionHandler>().TransferExceptionsFromFile();
            }
        }

        private void CleanUpLogs()
        {
            appContainer.Resolve<ILogCleanUpManager>().CleanUpLogs();
        }

        /// <summary>
        /// Disposes the child scopes before the root container they were begun from. The null
        /// checks let this run even when startup stopped before the container existed.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            DestroyMainWindowLifitimeScope();
            DestroyVisualizationLifetimeScope();
            if (appContainer != null)
            {
                appContainer.Dispose();
                appContainer = null;
            }

            base.OnExit(e);
        }

        /// <summary>
        /// Runs after a successful login. A window preserved by a secondary login comes back;
        /// otherwise ResetMainView builds the whole main view without a settings message.
        /// </summary>
        private void Login()
        {
            if (lastWindowStack.Any())
            {
                RestoreLastWindow();
            }
            else
            {
                ResetMainView(null);
            }
        }

        /// <summary>
        /// Starts a fresh, logged-out session. Both child scopes are disposed and recreated, the
        /// culture is reapplied, and a new login window bound to a new LoginViewModel becomes
        /// MainWindow. Returns that view model so LoginFromCommandLine can prefill it.
        /// </summary>
        private LoginViewModel Logout()
        {
            // destroy old environment
            DestroyMainWindowLifitimeScope();
            DestroyVisualizationLifetimeScope();

            // create new LifetimesScopes / environment
            CreateMainWindowLifetimeScope();
            CreateVisualizationWindowLifetimeScope();

            SetApplicationCultureInfo();

            Window oldMainWindow = MainWindow;

            LoginWindowView loginWindowView = mainWindowContainer.ResolveNamed<LoginWindowView>("LoginWindow");
            LoginViewModel loginViewModel = mainWindowContainer.ResolveNamed<LoginViewModel>("LoginWindow");

            // The window and its view model are resolved separately under the same name; this
            // binding joins them by making the view model the DataContext.
            loginWindowView.SetBinding(
                FrameworkElement.DataContextProperty,
                new Binding(".")
            {
                Source = loginViewModel,
                Mode = BindingMode.TwoWay
            });

            MainWindow = loginWindowView;
            UpdateMainWindowLanguage();

            // The old window is closed only after MainWindow points to the new one; otherwise
            // closing it would end the application under OnMainWindowClose.
            if (oldMainWindow != null && oldMainWindow != MainWindow)
            {
                oldMainWindow.Close();
            }

            MainWindow.Show();
            MainWindow.Activate();
            return loginViewModel;
        }

        /// <summary>
        /// Requests shutdown, then launches a new process from the ResourceAssembly location. The
        /// cast requires the main window's DataContext to be a MainWindowViewModel.
        /// </summary>
        private void Restart(RestartMessage message)
        {
            ((MainWindowViewModel)MainWindow.DataContext).IsRestartActive = true;

            //Shutdown the current instance 
            Current.Shutdown(0);

            //start new instance of the application
            Process.Start(ResourceAssembly.Location);
        }

        /// <summary>
        /// Rebuilds the session after login, a settings reset or a successful password change.
        /// Under a splash screen the old window is hidden, the scopes are recreated, and then
        /// either a password change window or a new main window becomes MainWindow. A null message
        /// means no settings reset, so grid layouts are kept.
        /// </summary>
        private void ResetMainView(SettingsResetMessage message)
        {
            Window oldMainWindow = MainWindow;
            DXSplashScreen.Show<SplashScreen>();
            // License info is read before the old window is hidden and then passed to the new
            // splash screen.
            ILicenseInfo licenseInfo = SeaLicenseInfoHelper.GetCurrentLicenseInfo();
            oldMainWindow?.Hide();
            DXSplashScreen.CallSplashScreenMethod<SplashScreen>(
                screen =>
                    {
                        screen.SetLicenseInfo(licenseInfo);
                    });

            // destroy old environment
            DestroyMainWindowLifitimeScope();
            DestroyVisualizationLifetimeScope();

            // create new LifetimesScopes / environment
            CreateMainWindowLifetimeScope();
            CreateVisualizationWindowLifetimeScope();

            // Layouts are removed through the freshly created main-window scope, before the new
            // main window is created.
            if (message != null && message.DeleteGridLayouts)
            {
                IGridLayoutPersister gridLayoutPersister = mainWindowContainer.Resolve<IGridLayoutPersister>();
                gridLayoutPersister.RemoveAllLayouts();
            }

            // A user flagged for a password reset gets only the change-password window; the main
            // window is built later, through CloseChangePasswordWindow, after a successful change.
            if (IsCurrentUserPasswordResetOn())
            {
                // user has to change password before a new main window may be shown, otherwise application shuts down
                if (oldMainWindow is MainWindowView)
                {
                    MainWindowViewModel viewModel = oldMainWindow.DataContext as MainWindowViewModel;
                    if (viewModel != null)
                    {
                        // Marks the old main view model as restarting before
                        // CreateAndShowChangePasswordWindow closes that window.
                        viewModel.IsRestartActive = true;
                    }
                }

                CreateAndShowChangePasswordWindow();
            }
            else
            {
                //if a new main window has to be shown, the old MainWindow is closed
                Window mainWindow = CreateNewMainWindow();

                MainWindow = mainWindow;
                UpdateMainWindowLanguage();

                if (oldMainWindow != null && oldMainWindow != MainWindow)
                {
                    if (oldMainWindow is MainWindowView)
                    {
                        MainWindowViewModel viewModel = oldMainWindow.DataContext as MainWindowViewModel;
                        if (viewModel != null)
                        {
                            viewModel.IsRestartActive = true;
                        }
                    }

                    oldMainWindow.Close();
                }

                // Device discovery starts through the new scope's IPelriRel before the window is
                // shown.
                mainWindowContainer.Resolve<IPelriRel>().StartDeviceDiscovery();

                mainWindow.Show();
                mainWindow.Activate();

                // All three are scheduled asynchronously; ResetMainView does not wait for them and
                // closes the splash screen right away.
                CheckForNewInstallerVersion();
                CheckLastBackup();
                ExecuteRegisterLicense();
            }

            DXSplashScreen.Close();
        }

        private void RegisterLicense(RegisterLicenseMessage message)
        {
            ExecuteRegisterLicense();
        }

        /// <summary>
        /// True only when a user is logged in, meaning the current user id is not 0, and that
        /// user's record has the password reset flag set. An id of 0 means nobody is logged in and
        /// gives false.
        /// </summary>
        private bool IsCurrentUserPasswordResetOn()
        {
            using (ILifetimeScope lifetimeScope = appContainer.BeginLifetimeScope())
            {
                var currentUserManager = lifetimeScope.Resolve<ICurrentUserManager>();
                var userManager = lifetimeScope.Resolve<IUserManager>();
                int currentUserId = currentUserManager?.GetCurrentUserId() ?? 0;

                if (currentUserId != 0)
                {
                    User user = userManager.GetUserWithDetailsById(currentUserId);
                    return user.IsPasswordResetOn;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks for a newer installer in the background and shows a notification dialog when one
        /// is found. The outer scope only supplies the dispatcher service; the work opens its own
        /// scope from appContainer because it may run after the outer scope is disposed. Errors are
        /// ignored.
        /// </summary>
        private void CheckForNewInstallerVersion()
        {
            using (ILifetimeScope lifetimeScope = appContainer.BeginLifetimeScope())
            {
                var dispatcherService = lifetimeScope.Resolve<IDispatcherService>();
                dispatcherService.RunAsyncAndContinue(
                    () =>
                        {
                            using (ILifetimeScope scope = appContainer.BeginLifetimeScope())
                            {
                                IVersionManager versionManager = scope.Resolve<IVersionManager>();
                                return versionManager.CheckForNewInstallerVersion(false);
                            }
                        },
                    newInstallerInformation =>
                        {
                            if (newInstallerInformation != null)
                            {
                                var newVersionNotificationWindow = CreateLatestVersionDownloadWindow(newInstallerInformation);
                                if (!newVersionNotificationWindow.DialogResult.HasValue)
                                {
                                    newVersionNotificationWindow.ShowDialog();
                                }
                            }
                        },
                    e =>
                        {
                            // do nothing when an error occurs
                        });
            }
        }

        /// <summary>
        /// Warns when the last backup is too old. numberOfDays is captured by both lambdas: the
        /// background work sets it and the continuation reads it. For example, 12 days with
        /// IsBackupToOld true shows the formatted warning with 12, while a count above 3650 days
        /// shows the no-backup message instead.
        /// </summary>
        private void CheckLastBackup()
        {
            using (ILifetimeScope lifetimeScope = appContainer.BeginLifetimeScope())
            {
                var dispatcherService = lifetimeScope.Resolve<IDispatcherService>();
                int numberOfDays = 0;
                dispatcherService.RunAsyncAndContinue(
                    () =>
                        {
                            using (ILifetimeScope scope = appContainer.BeginLifetimeScope())
                            {
                                IBackupNotificationManager backupNotificationManager = scope.Resolve<IBackupNotificationManager>();
                                numberOfDays = backupNotificationManager.DaysSinceLastBackup();
                                return backupNotificationManager.IsBackupToOld();
                            }
                        },
                    isOld =>
                        {
                            if (isOld)
                            {
                                using (ILifetimeScope scope = appContainer.BeginLifetimeScope())
                                {
                                    IMessageBoxService messageBoxService = scope.Resolve<IMessageBoxService>();
                                    var message = numberOfDays > 3650 ? CommonStrings.BackupWarningMessageNoBackup : string.Format(CommonStrings.BackupWarningMessage, numberOfDays);
                                    messageBoxService.ShowMessage(
                                        message,
                                        CommonStrings.BackupWarningCaption,
                                        MessageBoxButton.OK);
                                }
                            }
                        },
                    e =>
                        {
                            // do nothing when an error occurs
                        });
            }
        }

        /// <summary>
        /// Acts only while the change-password window is MainWindow. A successful change rebuilds
        /// the main view; anything else returns to the login window.
        /// </summary>
        private void CloseChangePasswordWindow(CloseChangePasswordMessage message)
        {
            UserChangePasswordViewModel viewModel = MainWindow.DataContext as UserChangePasswordViewModel;
            if (viewModel != null)
            {
                if (viewModel.IsChangePasswordSuccessful)
                {
                    ResetMainView(null);
                }
                else
                {
                    Logout();
                }
            }
        }

        /// <summary>
        /// Makes the secondary login window MainWindow. With PreserveLastWindow, the scopes are
        /// kept and the current window is hidden and pushed onto lastWindowStack so it can be
        /// restored intact. Otherwise the session is rebuilt as on logout and the old window is
        /// closed.
        /// </summary>
        private void SecondaryLogin(SecondaryLoginMessage message)
        {
            Window oldMainWindow = MainWindow;
            if (!message.PreserveLastWindow)
            {
                //do not preserve last window, destroy LifetimeScopes
                // destroy old environment
                DestroyMainWindowLifitimeScope();
                DestroyVisualizationLifetimeScope();

                // create new LifetimesScopes / environment
                CreateMainWindowLifetimeScope();
                CreateVisualizationWindowLifetimeScope();

                SetApplicationCultureInfo();
            }

            MainWindow = CreateSecondaryLoginWindow(message);
            UpdateMainWindowLanguage();

            if (oldMainWindow != null && oldMainWindow != MainWindow)
            {
                if (!message.PreserveLastWindow)
                {
                    oldMainWindow.Close();
                }
                else
                {
                    lastWindowStack.Push(oldMainWindow);
                    oldMainWindow.Hide();
                }
            }

            MainWindow.Show();
            MainWindow.Activate();
        }

        /// <summary>
        /// Acts only while the secondary login window is MainWindow. The preserved window comes
        /// back if there is one; otherwise the user lands on the login window.
        /// </summary>
        private void CloseSecondaryLoginWindow(CloseSecondaryLoginMessage message)
        {
            if (MainWindow.DataContext is SecondaryLoginViewModel)
            {
                if (lastWindowStack.Any())
                {
                    RestoreLastWindow();
                }
                else
                {
                    Logout();
                }
            }
        }

        /// <summary>
        /// The exception is logged and reported only when the runtime says the process is
        /// terminating, but shutdown is requested in every case.
        /// </summary>
        private void AppDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (e.IsTerminating)
            {
                Exception exception = e.ExceptionObject as Exception;
                HandleUnhandledException(exception);
            }

            ForceApplicationShutDown();
        }

        /// <summary>
        /// Marking it handled stops WPF from treating it as unhandled; the application then shuts
        /// down with exit code -1.
        /// </summary>
        private void ApplicationOnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            HandleUnhandledException(e.Exception);
            e.Handled = true;
            ForceApplicationShutDown();
        }

        /// <summary>
        /// Does nothing for a null exception. Otherwise, when the container exists, the exception
        /// is logged as fatal and passed to an IExceptionHandler in a short scope, and in every
        /// case the user is told.
        /// </summary>
        private void HandleUnhandledException(Exception exception)
        {
            if (exception != null)
            {
                if (appContainer != null)
                {
                    if (appContainer.TryResolve(out ILogger logger))
                    {
                        logger.Fatal(exception, "UnhandledException");
                    }

                    using (ILifetimeScope lifetimeScope = appContainer.BeginLifetimeScope())
                    {
                        lifetimeScope.Resolve<IExceptionHandler>().HandleException(exception);
                    }
                }

                // this notification stays as a last resort before shutting down to ensure no additional source of exceptions
                // will lead to crashing the application
                MessageBox.Show(
                    MainWindowStrings.UnhandledExceptionMessage,
                    MainWindowStrings.UnhandledExceptionWindowTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Marks the current main view model as restarting, when MainWindow holds one, then shuts
        /// down with exit code -1.
        /// </summary>
        private void ForceApplicationShutDown()
        {
            var viewModel = MainWindow?.DataContext as MainWindowViewModel;
            if (viewModel != null)
            {
                viewModel.IsRestartActive = true;
            }
            Current?.Shutdown(-1);
        }

        /// <summary>
        /// Builds the main window through the controller named "MainWindow" in the main-window
        /// scope, after reapplying the culture so the new view uses the current language.
        /// </summary>
        private Window CreateNewMainWindow()
        {
            SetApplicationCultureInfo();

            IController controller = mainWindowContainer.ResolveNamed<IController>("MainWindow");
            if (controller.View != null)
            {
                // as Initialize only creates a new VM clean up is necessary here before creating a new view - e.g. after language change
                controller.Cleanup();
            }

            controller.Initialize(null);

            return (Window)controller.View;
        }

        /// <summary>
        /// Resolves the view and its view model under the same name from the main-window scope,
        /// hands the message to the view model and binds it as DataContext; the caller shows the
        /// window.
        /// </summary>
        private Window CreateSecondaryLoginWindow(SecondaryLoginMessage msg)
        {
            var loginWindow = mainWindowContainer.ResolveNamed<SecondaryLoginWindowView>("SecondaryLoginWindow");
            var loginViewModel = mainWindowContainer.ResolveNamed<SecondaryLoginViewModel>("SecondaryLoginWindow");

            loginViewModel.SetRequestMsg(msg);

            loginWindow.SetBinding(
                FrameworkElement.DataContextProperty,
                new Binding(".")
                {
                    Source = loginViewModel,
                    Mode = BindingMode.TwoWay
                });

            return loginWindow;
        }

        /// <summary>
        /// Resolved from the root container, not the main-window scope, so it does not depend on
        /// the session scopes; the caller shows it as a dialog.
        /// </summary>
        private Window CreateLatestVersionDownloadWindow(NewInstallerInformation newInstallerInformation)
        {
            var latestVersionDownloadWindow = appContainer.ResolveNamed<NewVersionNotificationWindowView>("NewVersionNotificationWindow");
            var latestVersionNotificationViewModel = appContainer.ResolveNamed<NewVersionNotificationViewModel>("NewVersionNotificationWindow");

            latestVersionNotificationViewModel.LoadNewInstallerInformation(newInstallerInformation);

            latestVersionDownloadWindow.SetBinding(
                FrameworkElement.DataContextProperty,
                new Binding(".")
                {
                    Source = latestVersionNotificationViewModel,
                    Mode = BindingMode.TwoWay
                });

            return latestVersionDownloadWindow;
        }

        /// <summary>
        /// Replaces MainWindow with the view of the "UserChangePassword" controller; a
        /// CloseChangePasswordMessage later decides what follows it.
        /// </summary>
        private void CreateAndShowChangePasswordWindow()
        {
            SetApplicationCultureInfo();

            Window oldMainWindow = MainWindow;

            IController controller = mainWindowContainer.ResolveNamed<IController>("UserChangePassword");
            controller.Initialize(null);
            Window newMainWindow = (Window)controller.View;

            MainWindow = newMainWindow;
            UpdateMainWindowLanguage();

            if (oldMainWindow != null && oldMainWindow != MainWindow)
            {
                oldMainWindow.Close();
            }

            newMainWindow.Show();
            newMainWindow.Activate();
        }

        /// <summary>
        /// Needs appContainer to exist; every caller pairs it with CreateMainWindowLifetimeScope
        /// after the matching destroy calls.
        /// </summary>
        private void CreateVisualizationWindowLifetimeScope()
        {
            visualizationLifetimeScope = appContainer.BeginLifetimeScope("VisualizationWindow");
            visualizationWindowContainer = visualizationLifetimeScope.Resolve<IVisualizationWindowContainer>();
        }

        private void CreateMainWindowLifetimeScope()
        {
            mainWindowContainer = appContainer.BeginLifetimeScope("MainWindow");
        }

        /// <summary>
        /// The null check lets callers destroy the scope unconditionally; disposing it also
        /// disposes the components it owns.
        /// </summary>
        private void DestroyMainWindowLifitimeScope()
        {
            if (mainWindowContainer != null)
            {
                mainWindowContainer.Dispose();
                mainWindowContainer = null;
            }
        }

        private void DestroyVisualizationLifetimeScope()
        {
            if (visualizationLifetimeScope != null)
            {
                visualizationLifetimeScope.Dispose();
                visualizationLifetimeScope = null;
            }
        }

        /// <summary>
        /// Needs a non-empty lastWindowStack, which both callers check first. The popped window
        /// becomes MainWindow before the current one is closed.
        /// </summary>
        private void RestoreLastWindow()
        {
            Window oldMainWindow = MainWindow;
            MainWindow = lastWindowStack.Pop();
            UpdateMainWindowLanguage();

            if (oldMainWindow != null && oldMainWindow != MainWindow)
            {
                oldMainWindow.Close();
            }

            MainWindow.Show();
            MainWindow.Activate();
        }

        /// <summary>
        /// Picks the UI culture in this order: the logged-in user's stored setting unless it is
        /// Invariant, then the registry setting unless it is System or Invariant, then French if
        /// the startup culture's neutral culture is "fr", else German. With no settings, a startup
        /// culture of fr-CH gives "fr" and en-US gives "de". The result is applied to the thread,
        /// the main window and the merged resources.
        /// </summary>
        private void SetApplicationCultureInfo()
        {
            IComponentContext context = appContainer;
            UserApplicationSettings userApplicationSettings = null;
            // The container is null before InitContainer, so then only the registry setting and
            // the fallback apply.
            if (context != null)
            {
                using (ILifetimeScope lifeTimeScope = appContainer.BeginLifetimeScope())
                {
                    userApplicationSettings = lifeTimeScope.Resolve<ICurrentUserManager>().GetCurrentUserApplicationSettings();
                }
            }

            CultureInfo cultureInfo;
            var applicationSettings = new LanguageSettings();
            //load application language setup from registry (already existing behavior before login)
            int cultureId = applicationSettings.LoadLanguageFromRegistry();
            //override language setup in windows registry by language setup in db (if language setup in db is specified)
            if (userApplicationSettings != null && userApplicationSettings.CultureId != (int)CultureInfoID.Invariant)
            {
                cultureId = userApplicationSettings.CultureId;
                cultureInfo = applicationSettings.GetCultureInfoFromId(cultureId);
            }
            else if (cultureId != (int)CultureInfoID.System && cultureId != (int)CultureInfoID.Invariant)
            {
                cultureInfo = applicationSettings.GetCultureInfoFromId(cultureId);
            }
            else //no language specified: French if the system culture is French, otherwise German
            {
                var neutralCulture = CultureInfoHelper.GetNeutralCulture(defaultCultureInfo);
                var defaultCulture = neutralCulture.Name;
                if (defaultCulture == "fr")
                {
                    cultureInfo = CultureInfo.GetCultureInfoByIetfLanguageTag(defaultCulture);
                }
                else
                {
                    cultureInfo = CultureInfo.GetCultureInfoByIetfLanguageTag("de");
                }
            }

            // A CultureInfo built from the LCID is writable, unlike the cached instance from
            // GetCultureInfoByIetfLanguageTag, so its calendar can be changed. With
            // TwoDigitYearMax 2099, a two-digit year such as 30 parses as 2030 instead of 1930.
            var culture = new CultureInfo(cultureInfo.LCID);
            culture.Calendar.TwoDigitYearMax = 2099;
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;

            UpdateMainWindowLanguage();
            // Reloads the merged resource dictionaries after the culture change.
            RefreshResources(Resources.MergedDictionaries);
        }

        /// <summary>
        /// Walks the merged dictionaries recursively and moves any dictionary whose Source contains
        /// "SwitchGeneric.xaml" to the end of its collection as a newly created dictionary. For
        /// example, [A, Switch, B] becomes [A, B, new Switch].
        /// </summary>
        private void RefreshResources(Collection<ResourceDictionary> mergedDictionary)
        {
            Uri switchSource = null;

            for (int i = 0; i < mergedDictionary.Count; i++)
            {
                var dictionary = mergedDictionary[i];
                RefreshResources(dictionary.MergedDictionaries);

                // Workaround for exception after all windows are closed, happens when "SwitchGeneric.xaml" is set dynamically
                if (dictionary.Source != null && dictionary.Source.ToString().Contains("SwitchGeneric.xaml"))
                {
                    switchSource = dictionary.Source;
                    mergedDictionary.RemoveAt(i);
                    // Stepping back one index makes the loop revisit the element that shifted into
                    // the removed slot.
                    i--;
                }
            }

            // If several matching dictionaries sit in one collection, all of them are removed but
            // only the last Source is added back.
            if (switchSource != null)
            {
                var resourceDictionary = new ResourceDictionary
                {
                    Source = switchSource,
                };
                mergedDictionary.Add(resourceDictionary);
            }
        }

        /// <summary>
        /// Sets the window's Language so WPF bindings format numbers and dates with the current
        /// culture; it does nothing before a MainWindow exists.
        /// </summary>
        private void UpdateMainWindowLanguage()
        {
            if (MainWindow != null)
            {
                MainWindow.Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.Name);
            }
        }

        /// <summary>
        /// Registers the license in the background; failures are ignored at every level, and
        /// nothing runs on completion.
        /// </summary>
        private void ExecuteRegisterLicense()
        {
            using (ILifetimeScope lifetimeScope = appContainer.BeginLifetimeScope())
            {
                var dispatcherService = lifetimeScope.Resolve<IDispatcherService>();
                dispatcherService.RunAsyncAndContinue(
                    () =>
                        {
                            try
                            {
                                using (ILifetimeScope scope = appContainer.BeginLifetimeScope())
                                {
                                    ILicensingManager licensingManager = scope.Resolve<ILicensingManager>();
                                    licensingManager.RegisterLicense();
                                }
                            }
                            catch (Exception)
                            {
                                // do nothing on error
                            }
                        },
                    () =>
                        {
                            // do nothing on success
                        },
                    e =>
                        {
                            // do nothing when an error occurs
                        });
            }
        }
    }
}
