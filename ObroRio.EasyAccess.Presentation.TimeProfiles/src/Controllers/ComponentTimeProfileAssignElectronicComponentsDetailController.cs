/*
 * Defines the assignment-detail controller for component time profiles. It closes
 * AssignmentDetailControllerBase over the electronic-components assignment view model,
 * ComponentTimeProfileViewModel and the ComponentTimeProfile entity, and takes all its behaviour
 * from that base.
 */
using Autofac;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.Controllers
{
    public class ComponentTimeProfileAssignElectronicComponentsDetailController
        : AssignmentDetailControllerBase
            <ComponentTimeProfileAssignElectronicComponentsViewModel, ComponentTimeProfileViewModel,
                ComponentTimeProfile>
    {
        /// <summary>
        /// Fixed identifier this controller reports through the ServiceName override.
        /// </summary>
        public override string ServiceName => "ComponentTimeProfileAssignElectronicComponentsDetail";

        /// <summary>
        /// Only hands the scope manager to the base class.
        /// </summary>
        public ComponentTimeProfileAssignElectronicComponentsDetailController(
            IChildScopeManager scopeManager) : base(scopeManager)
        {
        }
    }
}
