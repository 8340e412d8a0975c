using GalaSoft.MvvmLight;
using Utility.Logging;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using System;
using System.Windows.Input;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
	/// <summary>
	/// Represents the base class for editable dialogs
	/// </summary>
	/// <typeparam name="TDto">DTO type</typeparam>
	public class EditDialogViewModel<TDto> : DtoViewModel<TDto>
		where TDto : class
	{
		/// <summary>
		/// Logger instance for the whole life time of view model
		/// </summary>
		protected readonly ILogger Logger;

		/// <summary>
		/// Gets save command instance
		/// </summary>
		public ICommand SaveCommand { get; private set; }

		/// <summary>
		/// Gets cancel command instance
		/// </summary>
		public ICommand CancelEditCommand { get; private set; }

		/// <summary>
		/// Gets infobar instance
		/// </summary>
		public IInfoBarService InfoBar { get; private set; }

		/// <summary>
		/// Gets ChangeTracker instance
		/// </summary>
		public IDtoChangeTracker ChangeTracker { get; private set; }

		/// <summary>
		/// UiServices facade for the whole life time of view model
		/// </summary>
		protected IUiServicesFacade UiServices { get; private set; }

		/// <summary>
		/// Always true here. Subclasses add conditions by overriding OnCanExecuteSaveCommand.
		/// </summary>
		private readonly bool canSave;

		/// <param name="logger">logger instance for the whole life time of view model</param>
		/// <param name="infobarService">infobar instance for the whole life time of environment</param>
		/// <param name="uiServices">UI services facade for the whole life time of a view model</param>
		public EditDialogViewModel( ILogger logger, IInfoBarService infobarService, IUiServicesFacade uiServices, IDtoChangeTracker changeTracker )
		{
			Logger = logger ?? throw new ArgumentNullException( nameof( logger ) );
			InfoBar = infobarService ?? throw new ArgumentNullException( nameof( infobarService ) );
			UiServices = uiServices ?? throw new ArgumentNullException( nameof( uiServices ) );
			ChangeTracker = changeTracker ?? throw new ArgumentNullException( nameof( changeTracker ) );
			// Save is enabled only while Dto is set and OnCanExecuteSaveCommand agrees.
			SaveCommand = new SafeRelayCommand( SaveDtoAndClose, CanExecuteSaveCommand );
			CancelEditCommand = new SafeRelayCommand( CancelChanges, Logger );

			canSave = true;
		}

		/// <summary>
		/// Initializes objects before dialog show command will be invoked
		/// </summary>
		public virtual void InitializeObjects()
		{
			//this is intentionally left empty
		}

		/// <summary>
		/// Sets custom error message to infobar
		/// </summary>
		/// <param name="message">error message</param>
		public void SetError( string message )
		{
			InfoBar.SetError( message );
		}

		/// <summary>
		/// Sets custom warning message to infobar
		/// </summary>
		/// <param name="message">warning message</param>
		public void SetWarning( string message )
		{
			InfoBar.SetWarning( message );
		}

		/// <summary>
		/// Cancels all changes done and restores original dto values
		/// </summary>
		public virtual void CancelChanges()
		{
			// Overrides that skip the base call also skip clearing, the closing hook and the close
			// message.
			InternalCancelChanges();
		}

		/// <summary>
		/// Determines if save command should be enable or disabled
		/// </summary>
		/// <returns>true if save command should be enable, false otherwise</returns>
		protected virtual bool OnCanExecuteSaveCommand()
		{
			return canSave;
		}

		/// <summary>
		/// Called when dialog is going to be closed
		/// </summary>
		protected virtual void OnDialogClosing()
		{
			//this is intentinally left empty
		}

		/// <summary>
		/// Sends close dialog message  when the dialog has been saved
		/// </summary>
		protected virtual void SendCloseMessageOnSave()
		{
			// Save sends this view model as the payload, while cancel sends null, so receivers
			// tell the outcome by the payload.
			MessengerInstance.Send<ModalDialogClosedMessage<EditDialogViewModel<TDto>>>( new ModalDialogClosedMessage<EditDialogViewModel<TDto>>( this ) );
		}

		/// <summary>
		/// Sends close dialog message what the dialog has been closed
		/// </summary>
		protected virtual void SendCloseMessageOnCancel()
		{
			MessengerInstance.Send<ModalDialogClosedMessage<EditDialogViewModel<TDto>>>( new ModalDialogClosedMessage<EditDialogViewModel<TDto>>( null ) );
		}

		#region Commands

		private void SaveDtoAndClose() //should be called with cmmmand Save
		{
			// The hook runs before the message so subclass work finishes before receivers close
			// the dialog. Nothing is persisted in this method.
			OnDialogClosing();
			SendCloseMessageOnSave();
		}

		private bool CanExecuteSaveCommand() // should be called by the 'saveCommand' to determine if a Save command is allowed
		{
			return ( Dto != null ) && OnCanExecuteSaveCommand();
		}

		/// <summary>
		/// Cancels all changes done and closes dialog
		/// </summary>
		private void InternalCancelChanges() // should be called with the command Cancel
		{
			// Order: clear the infobar, drop tracked changes, run the closing hook, then send the
			// cancel message.
			InfoBar.ClearInfoBar();

			//Cancel all changes
			ChangeTracker.CancelEdit();
			// Id stays 0 unless a subclass sets it.
			Logger.Debug( "Canceled all changes on {0} : {1}", typeof( TDto ), Id );
			OnDialogClosing();
			SendCloseMessageOnCancel();
		}

		#endregion //Commands
	}
}
