/*
 * Wraps an entry point's position on a floor plan for display: it exposes the icon coordinates and
 * bounds, a highlight flag, and five commands that ask other views or dialogs to open on the
 * linked entry point, electronic component or component time profile. Ids are read through
 * null-conditional chains on the entity, with 0 standing for a missing link. Each command's
 * CanExecute check disables it when its id is 0. Two of the commands are also disabled when the
 * philosophy passed to the constructor is Standard or Focus.
 */
using System.Windows;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model.Visualization;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Components.ViewModels;
using ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels;
using GalaSoft.MvvmLight.Messaging;

namespace ObroRio.EasyAccess.Presentation.Visualization.ViewModels
{
    public class EntryPointMapPositionItem : EntityViewModel<EntryPointMapPosition>
    {
        #region Private Fields

        private readonly ICommand showAllowedMediaCommand;
        private readonly ICommand showAccessProfilesCommand;
        private readonly ICommand showComponentTimeProfileCommand;
        private readonly ICommand blockUnblockMediaCommand;
        private readonly ICommand assignDoorGroupCommand;
        /// <summary>
        /// Read only by the access profile and door group checks; it is set once in the
        /// constructor, so a different philosophy needs a new item.
        /// </summary>
        private readonly Philosophy currentPhilosophy;

        /// <summary>
        /// Kept on the item rather than on the entity, so it is not part of the stored position and
        /// starts false for each new item.
        /// </summary>
        private bool isHighlighted;

        #endregion

        #region Properties

        public int ComponentTimeProfileId
        {
            get {
                // 0 means no component time profile; CanExecuteShowComponentTimeProfile uses it to
                // disable the command.
                return this.Entity?.EntryPoint?.ElectronicComponent?.ComponentTimeProfileId ?? 0;
            }
        }

        public int EntryPointId
        {
            // Missing entity or link gives 0, which the CanExecute checks treat as nothing to
            // open.
            get { return this.Entity?.EntryPointId ?? 0; }
        }

        public int ElectronicComponentId
        {
            // Read from the entry point's id field, so it does not need the ElectronicComponent
            // navigation to be set; 0 when the entity or entry point is missing.
            get{
                return this.Entity?.EntryPoint?.ElectronicComponentId ?? 0;
            }
        }

        public double X {
            get { return this.Entity?.X ?? 0; }
            set
            {
                // Unlike the getter, the setter assumes an entity is set.
                this.Entity.X = value;
                this.RaisePropertyChanged(() => this.X);
            }
        }

        public double Y
        {
            get { return this.Entity?.Y ?? 0; }
            set
            {
                // OccupiedRect is computed from X and Y on every read; no change notification is
                // raised for it here.
                this.Entity.Y = value;
                this.RaisePropertyChanged(() => this.Y);
            }
        }
        
        public bool IsHighlighted
        {
            get { return this.isHighlighted; }
            set
            {
                // The equality check avoids a notification when the same value is set again.
                if (this.isHighlighted != value)
                {
                    this.isHighlighted = value;
                    this.RaisePropertyChanged(() => this.IsHighlighted);
                }
            }
        }

        public ICommand ShowAllowedMediaCommand
        {
            get { return this.showAllowedMediaCommand; }
        }
        
        public ICommand ShowAccessProfilesCommand
        {
            get { return this.showAccessProfilesCommand; }
        }

        public ICommand ShowComponentTimeProfileCommand
        {
            get { return this.showComponentTimeProfileCommand; }
        }

        public ICommand BlockUnblockMediaCommand
        {
            get { return this.blockUnblockMediaCommand; }
        }

        public ICommand AssignDoorGroupCommand
        {
            get { return this.assignDoorGroupCommand; }
        }

        /// <summary>
        /// Icon bounds on the floor plan with X,Y as the top-left corner; for example X 100, Y 40
        /// with a 32 by 32 icon covers 100 to 132 horizontally.
        /// </summary>
        public Rect OccupiedRect
        {
            get
            {
                return new Rect(this.X, this.Y, ViewPropertyValues.EntryPointIconWidth, ViewPropertyValues.EntryPointIconHeight);
            }
        }

        #endregion

        #region Constructors
        
        public EntryPointMapPositionItem(EntryPointMapPosition entity, Philosophy currentPhilosophy)
        {
            // The entity is set before the commands are built, though the command lambdas read the
            // ids only when they execute.
            this.SetEntity(entity);
            this.currentPhilosophy = currentPhilosophy;

            // Each command sends a message naming the target view or dialog, the id to focus and
            // the section to expand; the receiver handles the navigation.
            this.showAccessProfilesCommand = new SafeRelayCommand(
              () => this.MessengerInstance.Send(new OpenViewWithFocusAndExpandMessage("EntryPointsGrid", this.EntryPointId, "AccessProfiles")),
              this.CanExecuteShowAccessProfiles);

            this.showAllowedMediaCommand = new SafeRelayCommand(
                () => this.MessengerInstance.Send(new OpenViewWithFocusAndExpandMessage("ElectronicComponentsGrid", this.ElectronicComponentId, "AllowedMedia")),
                this.CanExecuteShowAllowedMedia);

            // Opens a modal dialog rather than a view, and passes the component time profile id,
            // not the entry point or component id.
            this.showComponentTimeProfileCommand = new SafeRelayCommand(
                () => this.MessengerInstance.Send(new OpenModalDialogWithFocusMessage<ComponentTimeProfileViewModel>("ComponentTimeProfileDetail", this.ComponentTimeProfileId, "ComponentTimeProfile")),
                this.CanExecuteShowComponentTimeProfile);

            // Block/unblock and door group assignment open the same detail dialog for the
            // electronic component and differ only in the section to expand, BlockedMedia or
            // DoorGroup.
            this.blockUnblockMediaCommand = new SafeRelayCommand(
                () => this.MessengerInstance.Send(new OpenModalDialogWithFocusMessage<ElectronicComponentViewModelForDetailBase>("ElectronicComponentsDetail", this.ElectronicComponentId, "BlockedMedia")),
                this.CanExecuteBlockUnblockMedia);

            this.assignDoorGroupCommand = new SafeRelayCommand(
                () => this.MessengerInstance.Send(new OpenModalDialogWithFocusMessage<ElectronicComponentViewModelForDetailBase>("ElectronicComponentsDetail", this.ElectronicComponentId, "DoorGroup")),
                this.CanExecuteAssignDoorGroup);
        }
        
        #endregion        
        #region Private Methods

        private bool CanExecuteShowComponentTimeProfile()
        {
            // For example, an entry point with no electronic component makes the chain yield null,
            // ComponentTimeProfileId becomes 0 and this returns false.
            return this.ComponentTimeProfileId != 0;
        }

        private bool CanExecuteShowAllowedMedia()
        {
            return this.ElectronicComponentId != 0;
        }

        private bool CanExecuteShowAccessProfiles()
        {
            // Reads Entity directly, so unlike EntryPointId this throws when no entity is set.
            return this.Entity.EntryPointId != 0 &&
                this.currentPhilosophy != Philosophy.Standard &&
                this.currentPhilosophy != Philosophy.Focus;
        }

        private bool CanExecuteBlockUnblockMedia()
        {
            return this.ElectronicComponentId != 0;
        }

        private bool CanExecuteAssignDoorGroup()
        {
            // For example, component id 5 with philosophy Standard gives false; the same id with
            // any other philosophy gives true, and id 0 gives false whatever the philosophy.
            return this.ElectronicComponentId != 0 &&
                this.currentPhilosophy != Philosophy.Standard &&
                this.currentPhilosophy != Philosophy.Focus;
        }

        #endregion
    }
}
