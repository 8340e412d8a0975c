/*
 * Lists all users in a grid and binds user actions to the shell's shared commands. The constructor
 * registers handlers for new, modify, delete and assign-locking-plan, each with its own
 * can-execute rule, and Cleanup unregisters them. New, modify and locking plan assignment only
 * send open-dialog messages. When the locking plan dialog reports that it has closed, the affected
 * row is refreshed. Delete is carried out here: it validates, deletes and saves through the user
 * manager and unit of work, then removes the rows from the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Users;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Security;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Security.ViewModels
{
	public class UsersGridViewModel : GridViewModelBase<UserViewModel, User>
	{
		public UsersGridViewModel(IUserManager userManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices, IShellCommands shellCommands, Utility.Logging.ILogger logger)
			: base(uiServices, shellCommands, logger)
		{
			if (userManager == null)
			{
				throw new ArgumentNullException("userManager");
			}
			if (unitOfWork == null)
			{
				throw new ArgumentNullException("unitOfWork");
			}
			this.userManager = userManager;
			this.unitOfWork = unitOfWork;
			this.shellCommands = shellCommands;
			// These handlers stay attached to the shared shell commands, and so to this instance,
			// until Cleanup unregisters them.
			this.shellCommands.NewUserCommand.RegisterCommand(new SafeRelayCommand(this.NewUser, this.CanExecute));
			this.shellCommands.ModifyUserCommand.RegisterCommand(new SafeRelayCommand(this.ModifyUser, this.CanExecuteForSingleSelectedItem));
			this.shellCommands.DeleteUserCommand.RegisterCommand(new SafeRelayCommand(this.DeleteUser, this.CanExecuteForAllSelectedItems));
			this.shellCommands.AssignLockingPlanToUserCommand.RegisterCommand(new SafeRelayCommand(this.AssignLockingPlan, this.CanAssignLockingPlan));
			// The closing message of the locking plan dialog triggers a refresh of that row.
			base.MessengerInstance.Register<ModalDialogClosedMessage<UserAssignLockingplansViewModel>>(this, this.LockingplansAssignDetailClosed);
		}

		/// <summary>
		/// A double-click reuses ModifyUserCommand, so it follows the same can-execute rule and
		/// opens the same detail dialog.
		/// </summary>
		public override ICommand LeftMouseDoubleClickCommand
		{
			get
			{
				return this.shellCommands.ModifyUserCommand;
			}
		}

		/// <summary>
		/// Each user from GetAllUsers becomes a view model built the same way as a new one and then
		/// filled by SetEntity. The list keeps the order the manager returns.
		/// </summary>
		protected override IList<UserViewModel> LoadData()
		{
			List<UserViewModel> viewModels = new List<UserViewModel>();
			Enumerable.ToList<User>(this.userManager.GetAllUsers()).ForEach(delegate(User profile)
			{
				UserViewModel item = this.CreateEmptyViewModel();
				item.SetEntity(profile);
				viewModels.Add(item);
			});
			return viewModels;
		}

		/// <summary>
		/// A failed load gets no handling here; the exception and the id to focus are ignored.
		/// </summary>
		protected override void OnDataLoadFailed(Exception e, int? idToFocus)
		{
		}

		protected override UserViewModel CreateEmptyViewModel()
		{
			return new UserViewModel(this.userManager.UserManipulator, this.unitOfWork, base.UiServices, this.userManager, null);
		}

		protected override User GetEntity(int id)
		{
			return this.userManager.GetUserWithDetailsById(id);
		}

		/// <summary>
		/// Base cleanup runs first, then the four handlers are removed from the shared shell
		/// commands.
		/// </summary>
		public override void Cleanup()
		{
			base.Cleanup();
			this.shellCommands.NewUserCommand.UnregisterCommand();
			this.shellCommands.ModifyUserCommand.UnregisterCommand();
			this.shellCommands.DeleteUserCommand.UnregisterCommand();
			this.shellCommands.AssignLockingPlanToUserCommand.UnregisterCommand();
		}

		private void DeleteUser()
		{
			if (base.UiServices.MessageBoxService.ShowMessage(UsersStrings.UserDeleteConfirmation, UsersStrings.UserDeleteConfirmationHeader, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
			{
				return;
			}
			// The selection is copied into a list because SelectedItems is cleared later, while
			// this list still drives the revert and the row removal.
			List<UserViewModel> usersToDelete = Enumerable.ToList<UserViewModel>(this.SelectedItems);
			foreach (UserViewModel user in usersToDelete)
			{
				// Every user is validated before any is deleted. The first failure shows its
				// errors joined by newlines and aborts the whole delete, so nothing is removed.
				ValidationResult<User> validation = this.userManager.CanDeleteUser(user.Entity);
				if (!validation.IsValid)
				{
					string errors = string.Join(Environment.NewLine, validation.EntityValidationErrors);
					base.UiServices.MessageBoxService.ShowMessage(errors);
					return;
				}
			}
			try
			{
				usersToDelete.ForEach(delegate(UserViewModel u)
				{
					this.userManager.DeleteUser(u.Id);
				});
				// All deletions are saved in one SaveChanges. If any delete or the save throws,
				// each selected user's entity is reverted and the grid rows stay as they were.
				this.unitOfWork.SaveChanges();
			}
			catch
			{
				usersToDelete.ForEach(delegate(UserViewModel u)
				{
					this.userManager.RevertChanges(u.Entity);
				});
				base.UiServices.MessageBoxService.ShowMessage(UsersStrings.UserDeleteFailed);
				return;
			}
			// The selection is cleared before the deleted rows are removed from Data.
			base.SelectedItems.Clear();
			using (base.Data.PostponeEvents<UserViewModel>())
			{
				foreach (UserViewModel user in usersToDelete)
				{
					base.Data.Remove(user);
				}
			}
			base.UiServices.MessageBoxService.ShowMessage(UsersStrings.UserDeleteSuccess);
		}

		private bool CanAssignLockingPlan()
		{
			// Because && short-circuits, Single is only reached after the single-selection check
			// passes. Users with the Administrator role cannot be assigned locking plans.
			return base.CanExecuteForSingleSelectedItem() && Enumerable.Single<UserViewModel>(this.SelectedItems).RoleId != Role.Administrator;
		}

		private void AssignLockingPlan()
		{
			// The dialog key picks the locking plan assignment view, which opens for the one
			// selected user.
			base.MessengerInstance.Send<OpenModalDialogMessage<UserViewModel>>(new OpenModalDialogMessage<UserViewModel>("UserAssignLockingplansDetail", Enumerable.Single<UserViewModel>(this.SelectedItems)));
		}

		private void LockingplansAssignDetailClosed(ModalDialogClosedMessage<UserAssignLockingplansViewModel> closedMessage)
		{
			base.RefreshRow(closedMessage);
		}

		private void NewUser()
		{
			// The detail dialog gets a view model without SetEntity, for creating a user. Modify
			// passes the selected row instead.
			base.MessengerInstance.Send<OpenModalDialogMessage<UserViewModel>>(new OpenModalDialogMessage<UserViewModel>("UserDetail", this.CreateEmptyViewModel()));
		}

		private void ModifyUser()
		{
			base.MessengerInstance.Send<OpenModalDialogMessage<UserViewModel>>(new OpenModalDialogMessage<UserViewModel>("UserDetail", Enumerable.Single<UserViewModel>(this.SelectedItems)));
		}

		private readonly IUserManager userManager;

		private readonly IUnitOfWorkService unitOfWork;

		private readonly IShellCommands shellCommands;
	}
}
