/*
 * Wraps one MechanicalComponent as a grid row, passing most properties straight through to the
 * entity. Status is the one computed property: it shows the localized name for the entity's
 * StatusId and, when set, maps a name back to an id using the components manager. Both commands
 * send an OpenViewWithFocusMessage carrying an id. SetEntityMechanicalComponent rebinds this
 * instance to a new entity, or returns a separate null-object view model when given null. The
 * details members are unsupported and throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using System.Windows.Input;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using Utility.Logging;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    public class MechanicalComponentViewModel : EntityValidatingViewModel<MechanicalComponent>, IMechanicalComponentViewModel
    {
        /// <summary>
        /// Passed to the PositionClicked command and to the null-object view model created for a
        /// null entity.
        /// </summary>
        private readonly ILogger logger;
        private SafeRelayCommand positionClickedCommand;
        private ICommand linkClickedCommand;

        protected IUiServicesFacade UiServices { get; private set; }
        protected IComponentsManager ComponentsManager { get; private set; }

        public bool IsExpanded
        {
            get { return false; }
        }

        public string Position
        {
            get
            {
                // Without a concept position the row shows an empty string.
                if (Entity.ConceptPosition == null) return string.Empty;

                return Entity.ConceptPosition.Position;
            }
        }

        public bool ExistsAlternativeArticle
        {
            get { return Entity.ExistsAlternativeArticle; }
        }

        public string AlternativeArticle
        {
            get { return Entity.AlternativeArticle; }
        }

        public int CylinderNumber
        {
            get { return Entity.CylinderNumber; }
        }

        public int Count
        {
            get { return Entity.Count; }
        }

        public int OrderNumber
        {
            get { return Entity.OrderNumber; }
        }

        public string ArticleNumber
        {
            get { return Entity.ArticleNumber; }
        }

        public string Status
        {
            get
            {
                // No StatusId gives an empty string; an id with no localization falls back to
                // CommonStrings.NotAvailable.
                if (!Entity.StatusId.HasValue) return string.Empty;

                return ComponentsManager.GetComponentStatusLocalization(Entity.StatusId.Value) ?? CommonStrings.NotAvailable;
            }
            set
            {
                // A null or empty value clears the status.
                if (string.IsNullOrEmpty(value))
                {
                    Entity.StatusId = null;
                    RaisePropertyChanged(() => Status);
                    return;
                }

                // Matches case-insensitively by lower-casing both sides, so "broken" and "Broken"
                // find the same entry; if names repeat, the first match wins.
                var valueItem = ComponentsManager.GetComponentStatusIdsAndNames(false).Where(g => g.Value.ToLower() == value.ToLower()).FirstOrDefault();
                // FirstOrDefault on KeyValuePair yields the default pair when nothing matches. For
                // an unknown name such as "Xyz", a message is shown and StatusId stays unchanged,
                // with no change notification.
                if (valueItem.Equals(default(KeyValuePair<int, string>)))
                {
                    ShowMessage(string.Format("Component status: Value {0} does not exist!", value));
                    return;
                }
                Entity.StatusId = valueItem.Key;
                RaisePropertyChanged(() => Status);
            }
        }

        public string Description1
        {
            get { return Entity.Description1; }
            // Unlike Status, this setter has no equality check, so every assignment raises a
            // notification.
            set
            {
                Entity.Description1 = value;
                RaisePropertyChanged(() => Description1);
            }
        }

        public string Description2
        {
            get { return Entity.Description2; }
            set
            {
                Entity.Description2 = value;
                RaisePropertyChanged(() => Description2);
            }
        }

        public string Note
        {
            get { return Entity.Note; }
            set
            {
                Entity.Note = value;
                RaisePropertyChanged(() => Note);
            }
        }

        public ICommand PositionClicked
        {
            get
            {
                // Created on first access and then reused.
                return positionClickedCommand ?? (positionClickedCommand = new SafeRelayCommand(PositionClickedCommand, logger));
            }
        }

        public ICommand LinkClickedCommand
        {
            // Enabled only when Id is nonzero, so an entity with Id 0 cannot be opened through the
            // link.
            get { return linkClickedCommand ?? (linkClickedCommand = new SafeRelayCommand(OnIdLinkClicked, () => Id != 0)); }
        }

        #region Construction

        public MechanicalComponentViewModel(
            IComponentsManager componentsManager,
            IUiServicesFacade uiServices,
            ILogger logger)
            : base(componentsManager.MechanicalComponentManipulator)
        {
            ComponentsManager = componentsManager;
            UiServices = uiServices;

            this.logger = logger;
        }

        #endregion

        #region MechanicalComponentViewModel implementation

        #region Details-related code

        public void RefreshExpandedDetails(Action doneCallback = null) { throw new NotSupportedException(); }

        public void ExpandDetails(RowAllowEventArgs args = null, Action doneCallback = null) { throw new NotSupportedException(); }

        public void CollapseDetails(RowAllowEventArgs args) { throw new NotSupportedException(); }

        #endregion

        public IMechanicalComponentViewModel SetEntityMechanicalComponent(MechanicalComponent mechanicalComponent)
        {
            // For null, callers get a new NullMechanicalComponentViewModel, not this instance, so
            // they must use the returned value.
            if (mechanicalComponent == null)
            {
                return new NullMechanicalComponentViewModel(
                    ComponentsManager,
                    UiServices,
                    logger);
            }

            // Reuses this instance; its properties now read from the new entity.
            SetEntity(mechanicalComponent);

            return this;
        }

        #endregion

        private void OnIdLinkClicked()
        {
            SendMessage(Id);
        }

        private void PositionClickedCommand()
        {
            // Uses Entity.Id, whereas the link command sends Id.
            SendMessage(Entity.Id);
        }

        private void SendMessage(int id)
        {
            // Asks the view registered as "MechanicalComponentsGrid" to open and focus the row
            // with this id.
            MessengerInstance.Send(new OpenViewWithFocusMessage("MechanicalComponentsGrid", id));
        }

        private void ShowMessage(string messageCode)
        {
            UiServices.MessageBoxService.ShowMessage(messageCode);
        }
    }
}
