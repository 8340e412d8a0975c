/*
 * Backs the detail panel of a medium time profile. It allows saving only when the user's
 * permission check passes, warns on edits to a profile that access profiles depend on, and reports
 * validation errors in the info bar. ReloadEntityIncludingDetails refreshes the dependency flag
 * before loading details, and OnEditValueChanging reads that flag to choose a warning that depends
 * on the locking plan philosophy.
 */
namespace ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Input;

    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Time.TimeProfiles;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Data.Model.TimeProfiles;
    using ObroRio.EasyAccess.Presentation.Common.Commands;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    using Utility.Logging;

    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus, Philosophy.FocusPro, Philosophy.Foreign)]
    public class MediumTimeProfileDetailViewModel : DetailViewModel<MediumTimeProfileViewModel, MediumTimeProfile>
    {
        private readonly IMediaManager mediaManager;
        private readonly ICurrentUserManager currentUserManager;

        /// <summary>
        /// Set only by CheckAccessProfileAssignment. It stays false until the first reload of an
        /// existing entity.
        /// </summary>
        private bool hasAccessProfileAssigned;

        private bool isEditEnabled;

        public MediumTimeProfileDetailViewModel(IMediaManager mediaManager, ILogger logger, IInfoBarService infobarService, ICurrentUserManager currentUserManager, IUiServicesFacade uiServices) : 
            base(logger, infobarService, uiServices)
        {
            if (mediaManager == null)
            {
                throw new ArgumentNullException("mediaManager");
            }

            this.mediaManager = mediaManager;
            this.EditValueChangingCommand = new SafeRelayCommand(this.OnEditValueChanging, this.Logger);
            
            this.currentUserManager = currentUserManager;
            // The permission is read once at construction. The IsEditEnabled setter can change the
            // result later, and OnSaveCommandCanExecute reads it.
            this.isEditEnabled = this.currentUserManager.CanExecute(6003);
        }

        public bool IsEditEnabled
        {
            get
            {
                return this.isEditEnabled;
            }

            set
            {
                this.isEditEnabled = value;
                this.RaisePropertyChanged(() => this.IsEditEnabled);
            }
        }

        /// <summary>
        /// Saving needs both the base condition and edit permission.
        /// </summary>
        protected override bool OnSaveCommandCanExecute()
        {
            return base.OnSaveCommandCanExecute() && this.isEditEnabled;
        }

        public ICommand EditValueChangingCommand { get; private set; }

        #region Methods
        /// <summary>
        /// Clears the info bar first so a warning from an earlier entity does not linger, then sets
        /// the flag when any access profile references this profile.
        /// </summary>
        private void CheckAccessProfileAssignment()
        {
            this.ClearInfoBar();
            this.hasAccessProfileAssigned = false;

            var dependingAccessProfiles = this.mediaManager.GetTimeProfileAccessProfiles(this.EntityViewModel.Id);

            if (dependingAccessProfiles.Any())
            {
                this.hasAccessProfileAssigned = true;
            }
        }

        /// <summary>
        /// Warns only for entities that already exist and that have at least one dependent access
        /// profile, as found by the last reload.
        /// </summary>
        private void OnEditValueChanging()
        {
            if (this.EntityViewModel.IsNew == false && this.hasAccessProfileAssigned)
            {
                // FocusPro reports access profile size; Standard and Focus report media size;
                // other philosophies get no warning.
                switch (this.currentUserManager.GetCurrentLockingPlanPhilosophy())
                {
                    case Philosophy.FocusPro:
                        this.SetWarning(TimeProfilesStrings.EditingAffectsAccessProfileSize);
                        break;
                    case Philosophy.Standard:
                    case Philosophy.Focus:
                        this.SetWarning(TimeProfilesStrings.EditingAffectsMediaSize);
                        break;
                }
            }
        }

        /// <summary>
        /// New entities return early, so the dependency flag keeps whatever value it last had.
        /// </summary>
        public void ReloadEntityIncludingDetails()
        {
            if (this.EntityViewModel.IsNew)
            {
                return;
            }

            this.CheckAccessProfileAssignment();
            this.EntityViewModel.LoadDetails();
        }

        /// <summary>
        /// A valid result clears the info bar. An invalid result shows the entity view model's
        /// IDataErrorInfo.Error text as an error.
        /// </summary>
        public override bool Validate()
        {
            var isvalid = base.Validate();

            if (isvalid)
            {
                this.ClearInfoBar();
            }
            else
            {
                this.SetError(((IDataErrorInfo)this.EntityViewModel).Error);
            }
          
            return isvalid;
        }
        #endregion
    }
}
