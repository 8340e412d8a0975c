/*
 * WiX managed bootstrapper application that hosts the installer's WPF window. At startup it
 * subscribes to language-reset messages. Run creates the view model and window, then starts
 * detection; after a reboot it first restores the earlier choices and plans an install straight
 * away. It then runs the WPF dispatcher loop on the calling thread until the window closes, and
 * finally quits the engine with code 0. The dispatcher is kept in BootstrapperDispatcher so the
 * view model can move work from engine callbacks onto the UI thread.
 */
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ObroRio.EasyAccess.Bootstrapper.Application.Messaging;
using ObroRio.EasyAccess.Bootstrapper.Application.ViewModel;
using System;
using System.Windows;
using System.Windows.Threading;

namespace ObroRio.EasyAccess.Bootstrapper.Application
{
    public class SeaBootstrapper : BootstrapperApplication
    {
        public Dispatcher BootstrapperDispatcher { get; private set; }
        private MainView MainWindow;

        protected override void OnStartup(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.StartupEventArgs args)
        {
            Messenger.Default.Register<LocalizationResetMessage>(this, ResetLocalization);
            base.OnStartup(args);
        }

        protected override void Run()
        {
            try
            {
                // This must be set before the view model is created, because its event handlers
                // and language setter use it.
                BootstrapperDispatcher = Dispatcher.CurrentDispatcher;
                var mainModel = new MainViewModel(this);
                MainWindow = new MainView();
                MainWindow.DataContext = mainModel;
                // Closing the window shuts the dispatcher down, which ends the loop below and lets
                // Run reach Engine.Quit.
                MainWindow.Closed += InvokeBootstrapperShutdown;

                if (Command.Resume == ResumeType.Reboot) // run the execute action of the the bootstrapper
                {
                    mainModel.Resume();
                    this.Engine.Detect();
                    this.Engine.Plan(LaunchAction.Install);
                }
                else
                {
                    this.Engine.Detect();
                }

                MainWindow.Show();
                // Blocks here until the dispatcher is shut down.
                Dispatcher.Run();

                this.Engine.Quit(0);
            }
            catch (Exception ex)
            {
                // On any failure the exception text is shown, the dispatcher is shut down and the
                // thread is aborted, so Engine.Quit is not reached.
                MessageBox.Show($"Error: {ex}");
                BootstrapperDispatcher.InvokeShutdown();
                System.Threading.Thread.CurrentThread.Abort();
            }
        }

        private void InvokeBootstrapperShutdown(object sender, EventArgs e)
        {
            Dispatcher.CurrentDispatcher.InvokeShutdown();
        }

        /// <summary>
        /// Builds a fresh MainView so its texts are read again in the new culture. The view model
        /// and the close handler move to the new window. The handler is taken off the hidden old
        /// window, so only closing the new window ends the dispatcher loop.
        /// </summary>
        private void ResetLocalization(LocalizationResetMessage message)
        {
            var oldWindow = MainWindow;
            if (oldWindow is not null)
            {
                oldWindow.Hide();
            }
            var newWindow = new MainView();
            MainWindow = newWindow;
            if (oldWindow is not null && oldWindow != MainWindow)
            {
                if (oldWindow is not null && oldWindow.DataContext is MainViewModel mainModel)
                {
                    newWindow.DataContext = mainModel;
                    newWindow.Closed += InvokeBootstrapperShutdown;
                }
                oldWindow.Closed -= InvokeBootstrapperShutdown;
            }
            newWindow.Show();
            newWindow.Activate();
        }
    }
}
