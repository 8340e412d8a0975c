/*
 * Runs a medium search whose only successful ending is a LEGIC launch, using the state machine
 * provided by MediumSearchWorkflowBase. The constructor configures the SearchMedium state.
 * SendListOfForSendCommands activates the machine, waits for the completion value and maps the
 * final state to a return code. A plain medium response counts as an error here, so success can
 * only come through the LaunchDone state.
 */
using Microsoft.Extensions.Localization;
using NLog;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Settings;
using ObroRio.OssAccess.Domain.Devices.Models;
using ObroRio.OssAccess.Localization.Strings;
using System;
using System.Threading.Tasks;
using ObroRio.OssAccess.Domain.Devices;
using Stateless;

namespace ObroRio.OssAccess.Peripherals.Domain.Devices.Models
{
    /// <summary>
    /// to read the Legic Launch Stamps of a medium (Code, Security-number)
    /// </summary>
    class LegicLaunchWorkflow : MediumSearchWorkflowBase
    {
        /// <summary>
        /// Filled only in the LaunchDone branch, so BuildResponseObject returns null after an error
        /// or any other end state.
        /// </summary>
        private Medium medium;

        public LegicLaunchWorkflow(IPeripheralController deviceCommunicationHandler, IPeripheralService peripheralService, IStringLocalizer<CommonStrings> localizer,
            ISettingsService settingService, IProjectService projectService)
            : base(deviceCommunicationHandler, peripheralService, localizer, settingService, projectService)
        {
            // Activating SearchMedium starts HandleMediumSearchAsync. A detected medium does not
            // move the machine on: the internal transition stays in the same state and raises the
            // error trigger with a localized message. MediumNotFound does the same with a
            // different message.
            StateMachine.Configure(State.SearchMedium)
                .OnActivateAsync(HandleMediumSearchAsync)
                .Permit(Trigger.LegicLaunchStart, State.LegicLaunch)
                .InternalTransition<Medium>(MediumResponseTrigger, (response, t) =>
                {
                    // we will not continue the Workflow and display the error immediately
                    FireTransition(ErrorTrigger, localizer["NoLegicLaunchMediumDetected"]);
                })
                .InternalTransition(Trigger.MediumNotFound, () =>
                {
                    FireTransition(ErrorTrigger, localizer["LegicLaunchFailed"]);
                })
                .PermitIf(ErrorTrigger, State.Error)
                ;
        }

        public override async Task<WorkflowCommandsReturnCode> SendListOfForSendCommands(IDeviceCommunicationHandler deviceCommunication)
        {
            await StateMachine.ActivateAsync();
            var completionResult = await WaitForCompletionAsync();
            switch (StateMachine.State)
            {
                case State.Error:
                    // In the Error state the completion value is the error message; the as cast
                    // gives null if it is anything else.
                    Status = completionResult as string;
                    return WorkflowCommandsReturnCode.FinishedFailed;
                case State.LaunchDone:
                    medium = await LaunchDoneResponseAsync();
                    medium.OnSuccess();
                    // FinishedSucceed needs both the medium's HasSucceeded and a completion value
                    // that is the boolean true. A false, null or non-bool value gives Continue
                    // instead of failure.
                    if (medium.HasSucceeded() && completionResult is bool b && b)
                    {
                        return WorkflowCommandsReturnCode.FinishedSucceed;
                    }
                    return WorkflowCommandsReturnCode.Continue;
                // Any other final state counts as failure.
                default:
                    return WorkflowCommandsReturnCode.FinishedFailed;
            }
        }

        public override Medium BuildResponseObject()
        {
            return medium;
        }
    }
}
