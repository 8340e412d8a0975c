/*
 * Prepares the view model for the medium management status assignment dialog, handling two kinds
 * of open message. An OpenModalDialogMessage carrying a MediumViewModel is passed to the base
 * assignment-detail handling. A give-out message instead gets a nested view model resolved by name
 * from the working scope, reset to the medium being given out, initialised and set to the
 * handed-over status. That nested view model is then placed on the detail view model.
 */
using System.ComponentModel;
using Autofac;
using Autofac.Core;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Localization.Presentation.Media;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Media.Messages;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Media.ViewModels.Common;

namespace ObroRio.EasyAccess.Presentation.Media.Controllers
{
    [PhilosophySpecific()]
    public class MediumManagementStatusAssignmentDetailController :
        AssignmentDetailControllerBase<MediumManagementStatusAssignmentViewModel, MediumViewModel, Medium>
    {
        public MediumManagementStatusAssignmentDetailController(IChildScopeManager scopeManager) : base(scopeManager)
        {
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            // A normal open with a MediumViewModel goes through the base handling. The give-out
            // path below is used only for MediumGiveOutOpenMessage.
            var initMessageType = initializeParameter as OpenModalDialogMessage<MediumViewModel>;
            if (initMessageType != null)
            {
                base.PrepareViewModel(lifetimeScope, viewModel, initializeParameter);
                return;
            }

            var giveOutMessage = initializeParameter as OpenModalDialogMessage<MediumGiveOutOpenMessage>;

            // Any other parameter type is rejected with an exception.
            if (giveOutMessage == null)
            {
                throw new System.ArgumentException(nameof(initializeParameter));
            }

            // The cast result is used only at the end, and the check below ensures it is non-null
            // there, so a view model of another type fails with InvalidOperationException rather
            // than a null dereference.
            var vm = viewModel as MediumManagementStatusAssignmentDetailViewModel;
            if (!(viewModel is MediumManagementStatusAssignmentDetailViewModel))
            {
                throw new System.InvalidOperationException();
            }

            // The nested view model is told that it owns its unit of work.
            Parameter ownsUnitOfWork = new TypedParameter(typeof(ViewModelParameters), new ViewModelParameters { OwnsUnitOfWork = true });

            vm.EntityViewModel = CreateNewViewModel(giveOutMessage, ownsUnitOfWork);
        }

        private MediumManagementStatusAssignmentViewModel CreateNewViewModel(
            OpenModalDialogMessage<MediumGiveOutOpenMessage> message, Parameter ownsUnitOfWork)
        {

            // The nested view model is looked up by a name built from ServiceName, and the typed
            // parameter supplies its ViewModelParameters constructor argument. A view model that
            // does not implement IResetEntity is not reset to the medium id.
            var entity = ComponentResolver.ResolveNamed<MediumManagementStatusAssignmentViewModel>(
                WorkingScope, $"{ServiceName}.EntityViewModel", ownsUnitOfWork);
            (entity as IResetEntity)?.ResetEntity(message.Parameters.MediumIdToGiveOut);

            entity.InitializeData();
            // The status is set after InitializeData so that initialisation cannot overwrite it.
            entity.CurrentStatusId = MediaManagementStatus.HandedOver;
            return entity;
        }

        /// <summary>
        /// This name also forms the registration key used above, giving
        /// "MediumManagementStatusAssignmentDetail.EntityViewModel".
        /// </summary>
        public override string ServiceName => "MediumManagementStatusAssignmentDetail";
    }
}
