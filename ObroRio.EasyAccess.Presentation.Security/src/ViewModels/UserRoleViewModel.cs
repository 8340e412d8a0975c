/*
 * Runs the current user's change-password panel as an edit session. StartChangingPasswordCommand
 * turns edit mode on. Every time IsInEditMode is set, a BlockBackStageViewClosing message goes
 * out, so the backstage cannot close while the user is editing. CancelChangingPasswordCommand and
 * a successful ChangePassword both clear the three password fields, leave edit mode through
 * OnChangingPasswordFinished and then refresh the info bar. While edit mode is on, a
 * BackstageCloseMessage makes the info bar show a warning instead of clearing it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.UserRole;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Security.ViewModels
{
	public class UserRoleViewModel : ViewModelBase, IInfoBarProvider
	{
		/// <summary>
		/// A null message box service, user manager or info bar service throws
		/// ArgumentNullException. The logger is not checked and is passed on to
		/// ChangePasswordCommand.
		/// </summary>
		public UserRoleViewModel(IMessageBoxService messageBoxService, ICurrentUserManager currentUserManager, IInfoBarService infobarService, ILogger logger)
		{
			if (messageBoxService == null)
			{
				throw new ArgumentNullException("messageBoxService");
			}
			if (currentUserManager == null)
			{
				throw new ArgumentNullException("currentUserManager");
			}
			if (infobarService == null)
			{
				throw new ArgumentNullException("infobarService");
			}
			this.infoBar = infobarService;
			this.currentUserManager = currentUserManager;
			this.messageBoxService = messageBoxService;
			this.logger = logger;
			this.ChangePasswordCommand = new SafeRelayCommand(this.ChangePassword, this.logger);
			// The two can-execute predicates are exact opposites, so only one of start and cancel
			// is enabled at any time. ChangePasswordCommand is given no such predicate.
			this.StartChangingPasswordCommand = new SafeRelayCommand(this.StartChangingPassword, () => !this.isInEditMode);
			this.CancelChangingPasswordCommand = new SafeRelayCommand(this.CancelChangingPassword, () => this.isInEditMode);
			// Each BackstageCloseMessage is routed to UpdateInfoBar.
			base.MessengerInstance.Register<BackstageCloseMessage>(this, true, this.UpdateInfoBar);
			// Edit mode starts off, so the info bar starts empty.
			this.infoBar.ClearInfoBar();
		}

		public IInfoBarService InfoBar
		{
			get
			{
				return this.infoBar;
			}
		}

		public string OldPassword
		{
			get
			{
				return this.oldPassword;
			}
			set
			{
				this.oldPassword = value;
				this.RaisePropertyChanged<string>(() => OldPassword);
			}
		}

		public string NewPassword
		{
			get
			{
				return this.newPassword;
			}
			set
			{
				this.newPassword = value;
				this.RaisePropertyChanged<string>(() => NewPassword);
			}
		}

		public string ConfirmPassword
		{
			get
			{
				return this.confirmPassword;
			}
			set
			{
				this.confirmPassword = value;
				this.RaisePropertyChanged<string>(() => ConfirmPassword);
			}
		}

		public bool IsInEditMode
		{
			get
			{
				return this.isInEditMode;
			}
			// Each set broadcasts the block state, even when the value is unchanged, so the
			// backstage lock always follows edit mode.
			protected set
			{
				this.isInEditMode = value;
				this.SetBackStageBlockState(this.isInEditMode);
				this.RaisePropertyChanged<bool>(() => IsInEditMode);
			}
		}

		public bool IsChangePasswordSuccessful
		{
			get
			{
				return this.isChangePasswordSuccessful;
			}
			private set
			{
				this.isChangePasswordSuccessful = value;
				this.RaisePropertyChanged<bool>(() => IsChangePasswordSuccessful);
			}
		}

		public ICommand ChangePasswordCommand { get; }

		public ICommand StartChangingPasswordCommand { get; }

		public ICommand CancelChangingPasswordCommand { get; }

		/// <summary>
		/// Both success and cancel end the session here. An override that skips this base call
		/// leaves edit mode on and backstage closing blocked.
		/// </summary>
		protected virtual void OnChangingPasswordFinished(bool successful)
		{
			this.IsInEditMode = false;
		}

		private void ChangePassword()
		{
			// The comparison is ordinal, so "abc" and "ABC" count as different and show the
			// mismatch message before the user manager is called.
			if (!this.NewPassword.Equals(this.ConfirmPassword, StringComparison.Ordinal))
			{
				this.messageBoxService.ShowMessage(UserRoleStrings.NotMatchNewPassword, UserRoleStrings.ChangePasswordCaption, MessageBoxButton.OK);
				return;
			}
			// Confirm already equals the new password here. An empty new password needs an
			// explicit Yes; any other answer aborts and keeps the fields.
			if (this.NewPassword == string.Empty && this.messageBoxService.ShowMessage(UserRoleStrings.EmptyPasswordWarning, UserRoleStrings.ChangePasswordCaption, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
			{
				return;
			}
			// Each of the three failures below returns with the fields and edit mode unchanged, so
			// the user can correct them and retry.
			ChangePasswordResult result = this.currentUserManager.ChangeUserPassword(this.OldPassword, this.NewPassword);
			if (result == ChangePasswordResult.FailureFormatNotValid)
			{
				this.messageBoxService.ShowMessage(UserRoleStrings.FormatNotValidMessage, UserRoleStrings.ChangePasswordCaption, MessageBoxButton.OK);
				return;
			}
			if (result == ChangePasswordResult.FailureIncorrectOldPassword)
			{
				this.messageBoxService.ShowMessage(UserRoleStrings.OldPasswordIncorrect, UserRoleStrings.ChangePasswordCaption, MessageBoxButton.OK);
				return;
			}
			if (result == ChangePasswordResult.FailureTheSameOldAndNewPassword)
			{
				this.messageBoxService.ShowMessage(UserRoleStrings.TheSameOldAndNewPassword, UserRoleStrings.ChangePasswordCaption, MessageBoxButton.OK);
				return;
			}
			// Any result other than the three failures above counts as success.
			this.messageBoxService.ShowMessage(UserRoleStrings.SuccessMessage, UserRoleStrings.ChangePasswordCaption, MessageBoxButton.OK);
			this.OldPassword = string.Empty;
			this.NewPassword = string.Empty;
			this.ConfirmPassword = string.Empty;
			this.IsChangePasswordSuccessful = true;
			// Edit mode is left before UpdateInfoBar runs, so the info bar is cleared rather than
			// left showing the editing warning.
			this.OnChangingPasswordFinished(true);
			this.UpdateInfoBar(null);
		}

		private void StartChangingPassword()
		{
			// Resets the flag so a success from an earlier session does not show during the new
			// one.
			this.IsChangePasswordSuccessful = false;
			this.IsInEditMode = true;
		}

		private void CancelChangingPassword()
		{
			this.OldPassword = string.Empty;
			this.NewPassword = string.Empty;
			this.ConfirmPassword = string.Empty;
			// Same order as on success: leave edit mode first, then refresh the info bar.
			this.OnChangingPasswordFinished(false);
			this.UpdateInfoBar(null);
		}

		private void SetBackStageBlockState(bool isInEditMode)
		{
			base.MessengerInstance.Send<BlockBackStageViewClosing>(new BlockBackStageViewClosing
			{
				IsBlock = isInEditMode
			});
		}

		private void CloseInfoBar()
		{
			this.infoBar.ClearInfoBar();
		}

		/// <summary>
		/// The messenger calls this with a message and the code calls it directly with null. The
		/// message itself is never read.
		/// </summary>
		private void UpdateInfoBar(BackstageCloseMessage message = null)
		{
			if (this.isInEditMode)
			{
				this.InfoBar.SetWarning(CommonStrings.EditingModeCannotLeaveMessage);
				return;
			}
			this.InfoBar.ClearInfoBar();
		}

		private readonly IMessageBoxService messageBoxService;

		private readonly ICurrentUserManager currentUserManager;

		private readonly IInfoBarService infoBar;

		private readonly ILogger logger;

		private bool isInEditMode;

		private bool isChangePasswordSuccessful;

		/// <summary>
		/// The password fields start empty rather than null, the same value that cancel and success
		/// reset them to.
		/// </summary>
		private string oldPassword = string.Empty;

		private string newPassword = string.Empty;

		private string confirmPassword = string.Empty;
	}
}
