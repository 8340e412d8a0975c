/*
 * Wraps one AccessProfile as a display row and exposes its fields read-only. The start and end
 * dates show only when their IsActive flag is true. Clicking the Id asks, through the messenger,
 * for the AccessProfilesGrid view to open with this profile's Id focused.
 */
using System;
using GalaSoft.MvvmLight.CommandWpf;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using System.Windows.Input;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    ///<summary>
    /// Access Profile Item used for LinkClicked
    ///</summary>
    public class AccessProfileItem : ViewModelBase, IClickableId
    {
        private readonly AccessProfile accessProfile;

        private SafeRelayCommand idLinkClickedCommand;

        public AccessProfileItem(AccessProfile accessProfile)
        {
            // Because null is rejected here, Id, BlockSize and MediumTimeProfile can read the
            // profile directly.
            if (accessProfile == null)
            {
                throw new ArgumentNullException(nameof(accessProfile));
            }

            this.accessProfile = accessProfile;
        }

        public AccessProfile AccessProfile => this.accessProfile;

        public int Id => this.accessProfile.Id;

        public string Name => this.accessProfile?.Name;

        public string Description => this.accessProfile?.Description;

        /// <summary>
        /// A start date that is missing or has IsActive false yields null, so the column stays
        /// blank. EndDate follows the same rule.
        /// </summary>
        public DateTime? StartDate => this.accessProfile?.StartDate?.IsActive == true ? this.accessProfile?.StartDate?.Date : null;

        public DateTime? EndDate => this.accessProfile?.EndDate?.IsActive == true ? this.accessProfile?.EndDate?.Date : null;

        public int BlockSize => this.accessProfile.BlockSize;

        public string MediumTimeProfile => this.accessProfile.MediumTimeProfile?.Name;

        /// <summary>
        /// The command is created on first access and then reused. It can execute only while Id is
        /// not 0.
        /// </summary>
        public ICommand IdLinkClicked => this.idLinkClickedCommand ??
                                         (this.idLinkClickedCommand = new SafeRelayCommand(this.OnIdLinkClicked, () => this.Id != 0));

        private void OnIdLinkClicked()
        {
            this.MessengerInstance.Send(new OpenViewWithFocusMessage("AccessProfilesGrid", Id));
        }
    }
}
