using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation;
using ObroRio.EasyAccess.Common.Localization.Presentation.Time.TimeProfiles;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels
{
	/// <summary>
	/// View model for the component time profile detail view.
	/// </summary>
	[PhilosophySpecific(Philosophy.Focus, Philosophy.FocusPro, Philosophy.Standard, Philosophy.Foreign)]
	public class ComponentTimeProfileDetailViewModel : DetailViewModel<ComponentTimeProfileViewModel, ComponentTimeProfile>
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ComponentTimeProfileDetailViewModel"/> class.
		/// </summary>
		/// <param name="componentsManager">The components manager.</param>
		/// <param name="logger">The logger.</param>
		/// <param name="infobarService">The info bar service.</param>
		/// <param name="currentUserManager">The current user manager.</param>
		/// <param name="uiServices">The ui services.</param>
		/// <exception cref="System.ArgumentNullException">
		/// componentsManager is null
		/// </exception>
		public ComponentTimeProfileDetailViewModel(IComponentsManager componentsManager, ILogger logger, IInfoBarService infobarService, ICurrentUserManager currentUserManager, IUiServicesFacade uiServices)
			: base(logger, infobarService, uiServices)
		{
			// currentUserManager gets no null check here, yet line 56 dereferences it, so a null
			// user manager surfaces as a NullReferenceException rather than an
			// ArgumentNullException.
			if (componentsManager == null)
			{
				throw new ArgumentNullException("componentsManager");
			}

			this.componentsManager = componentsManager;

			this.EditValueChangingCommand = new SafeRelayCommand(this.OnEditValueChanging, Logger);

		    this.currentUserManager = currentUserManager;
            // Permission is evaluated once at construction; a later change to the user's rights is
            // not seen until IsEditEnabled is set or a new instance is created.
            isEditEnabled = this.currentUserManager.CanExecute(WorkWithComponentTimeProfilesPermission);
		}
        
	    #endregion

		#region Methods: Overrides

		/// <summary>
		/// Reloads the details of the entity and checks whether the time profile is assigned to electronic components.
		/// </summary>
		public void ReloadEntityIncludingDetails()
		{
			// A new profile has no stored details or assignments, so loading is skipped and
			// hasAssignment keeps its previous value.
			if (this.EntityViewModel.IsNew)
			{
				return;
			}

			this.EntityViewModel.LoadDetails();
			// Must run after LoadDetails so the assignment flag reflects the freshly reloaded
			// entity before any edit warning is raised.
			this.CheckAssignment();
		}

		/// <summary>
		/// Validates the model.
		/// </summary>
		/// <returns>
		/// True if the model is valid, false otherwise.
		/// </returns>
		public override bool Validate()
		{
			var valid = base.Validate();

			if (valid)
			{
				this.ClearInfoBar();
				return valid;
			}

			// The entity view model's aggregated IDataErrorInfo.Error text becomes the info bar
			// error when base validation fails.
			this.SetError(((IDataErrorInfo)this.EntityViewModel).Error);
			return valid;
		}
        #endregion

        #region Commands

        /// <summary>
        ///     Gets the command executed when an edit value of the time profile is changing.
        /// </summary>
        /// <value>
        ///     The command executed when an edit value of the time profile is changing.
        /// </value>
        public ICommand EditValueChangingCommand { get; private set; }

		#endregion

		#region Methods: Implementation

		/// <summary>
		/// Checks the assignment.
		/// </summary>
		private void CheckAssignment()
		{
			// Clearing first removes any stale warning from a previous load before the flag is
			// recomputed.
			this.ClearInfoBar();

			this.hasAssignment = false;
            // Any returned lock counts as an assignment; an empty result leaves the flag false so
            // no warning appears on edit.
            if (this.componentsManager.GetAllElectronicComponentsWithEntryPointsForComponentTimeProfile(this.EntityViewModel.Id).Any())
            {
                this.hasAssignment = true;
			}
		}

		/// <summary>
		/// Called when the editing of the time profile is starting.
		/// </summary>
		private void OnEditValueChanging()
		{
			// Warns only for persisted profiles already used by locks, because edits to those
			// change behaviour at existing doors.
			if (!this.EntityViewModel.IsNew && this.hasAssignment)
			{
				SetWarning(TimeProfilesStrings.EditingAffectsElectronicComponents);
			}
		}

	    protected override bool OnSaveCommandCanExecute()
	    {
	        // Saving needs both the base conditions and the edit permission; either being false
	        // disables the save command.
	        return base.OnSaveCommandCanExecute() && this.isEditEnabled;
	    }

		#endregion

		#region Fields: End

		/// <summary>
		/// Permission identifier passed to CanExecute; it must match the id the security service
		/// uses for working with component time profiles.
		/// </summary>
		private const int WorkWithComponentTimeProfilesPermission = 6009;

		private readonly IComponentsManager componentsManager;
	    private ICurrentUserManager currentUserManager;
		private bool hasAssignment;

	    private bool isEditEnabled;

	    public bool IsEditEnabled
	    {
	        get { return this.isEditEnabled; }
	        set
	        {
	            this.isEditEnabled = value;
                RaisePropertyChanged(() => this.IsEditEnabled);
	        }
	    }

	    #endregion
	}
}
