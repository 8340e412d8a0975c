/*
 * A base view model that is both the view container and the button host of a wizard navigator.
 * InitializeWizardNavigator hands it to the navigator in both roles. The Save, Next and Previous
 * commands only send NavigateWizardCommandMessage with a command name, and the navigator reacts to
 * it. When the navigator sets CurrentView, the button visibility flags are refreshed. They are
 * read from whether the current step offers each command name. Busy-indicator messages update the
 * busy header and state, and Cleanup also cleans up the navigator.
 */
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Common.Wizard
{
	public abstract class WizardViewModelBase : ViewModelBase, IWizardStepView, IWizardHost
	{
		private readonly ILogger logger;

		protected WizardViewModelBase(ILogger logger)
			: base()
		{
			this.logger = logger;

			// Each command is wrapped with the logger passed to SafeRelayCommand.
			SaveCommand = new SafeRelayCommand(OnSaveCommand, logger);
			NextCommand = new SafeRelayCommand(OnNextCommand, logger);
			PreviousCommand = new SafeRelayCommand(OnPreviousCommand, logger);
			CloseCommand = new SafeRelayCommand(OnCloseCommand, logger);

			MessengerInstance.Register<UpdateBusyIndicatorState>(this, OnUpdateBusyIndicator);
		}

		private bool saveEnabled;

		public bool PreviousEnabled
		{
			get { return previousEnabled; }
			set
			{
				previousEnabled = value;
				RaisePropertyChanged(() => PreviousEnabled);
			}
		}

		private bool nextEnabled;

		public bool NextEnabled
		{
			get { return nextEnabled; }
			set
			{
				nextEnabled = value;
				RaisePropertyChanged(() => NextEnabled);
			}
		}

		public bool SaveEnabled
		{
			get { return saveEnabled; }
			set
			{
				saveEnabled = value;
				RaisePropertyChanged(() => SaveEnabled);
			}
		}

		public IWizardNavigator Navigator { get; private set; }

		private FrameworkElement currentView;
		private bool previousEnabled;

		public FrameworkElement CurrentView
		{
			get { return currentView; }
			set
			{
				// The subclass hook runs first, and the visibility flags are re-raised before the
				// CurrentView notification.
				currentView = value;
				OnCurrentViewChanged();
				UpdateButtonVisibility();
				RaisePropertyChanged(() => CurrentView);
			}
		}

		public bool IsNextVisible
		{
			// These command names must match the strings sent by OnNextCommand, OnPreviousCommand
			// and OnSaveCommand.
			get { return Navigator.WizardContext.CurrentStep.ContainsStepCommand("Next"); }
		}

		public bool IsPreviousVisible
		{
			get
			{
				return Navigator.WizardContext.CurrentStep.ContainsStepCommand("Previous");
			}
		}

		public bool IsSaveVisible
		{
			get { return Navigator.WizardContext.CurrentStep.ContainsStepCommand("Save"); }
		}

		public ICommand SaveCommand { get; private set; }

		public ICommand NextCommand { get; private set; }

		public ICommand PreviousCommand { get; private set; }

		public ICommand CloseCommand { get; private set; }

		/// <summary>
		/// Raises notifications only, so bindings pull fresh values from the getters, which read
		/// the navigator's current step.
		/// </summary>
		private void UpdateButtonVisibility()
		{
			RaisePropertyChanged("IsNextVisible");
			RaisePropertyChanged("IsPreviousVisible");
			RaisePropertyChanged("IsSaveVisible");
			RaisePropertyChanged("IsCreateVisible");
		}

		private void OnUpdateBusyIndicator(UpdateBusyIndicatorState message)
		{
			BusyService.SetCustomHeader(message.HeaderText);
			IsBusy = message.IsBusy;
		}

		public void InitializeWizardNavigator(IWizardNavigator wizardNavigator)
		{
			Navigator = wizardNavigator;
			// The view is set up first because it reads the current step. The host is set up
			// second because that call also resets the buttons and runs NavigatingTo on the
			// initial step.
			Navigator.InitializeWizardStepView(this);
			Navigator.InitializeWizardModalViewModel(this);
		}

		public override void Cleanup()
		{
			(Navigator as ViewModelBase)?.Cleanup();
			// Cleaning up the navigator first disposes all of its step scopes and stops its
			// message handling.
			base.Cleanup();
		}

		protected virtual void OnCurrentViewChanged()
		{
		}

		public virtual void OnCloseCommand()
		{
			MessengerInstance.Send(new ModalDialogClosedMessage());
		}

		protected virtual void OnSaveCommand()
		{
			MessengerInstance.Send(new NavigateWizardCommandMessage("Save"));
		}

		protected virtual void OnPreviousCommand()
		{
			MessengerInstance.Send(new NavigateWizardCommandMessage("Previous"));
		}

		protected virtual void OnNextCommand()
		{
			MessengerInstance.Send(new NavigateWizardCommandMessage("Next"));
		}

		/// <summary>
		/// Called by the navigator once its last level is popped, and it goes through
		/// OnCloseCommand so subclass overrides also apply.
		/// </summary>
		public void OnWizardFinished()
		{
			OnCloseCommand();
		}
	}
}
