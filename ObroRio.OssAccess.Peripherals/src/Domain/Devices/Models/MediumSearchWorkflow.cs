/*
 * Searches for a medium using the base class's state machine and returns it, or goes on into a
 * LEGIC launch when the machine takes that path. Unlike the launch-only workflow, a medium
 * response here moves the machine to SearchDone. SendListOfForSendCommands activates the machine,
 * awaits the completion value and turns the end state into a return code. It also stores the
 * medium that BuildResponseObject later returns.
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
    /// to search for a Medium
    /// </summary>
    internal class MediumSearchWorkflow : MediumSearchWorkflowBase
    {
        private readonly ISettingsService settingService;
        /// <summary>
        /// Set in the SearchDone or LaunchDone branch. It stays null after an error, after any
        /// other end state, or when SearchDone completes without a Medium.
        /// </summary>
        private Medium medium;

        public MediumSearchWorkflow(IPeripheralController deviceCommunicationHandler, IPeripheralService peripheralService, IStringLocalizer<CommonStrings> localizer,
            ISettingsService settingService, IProjectService projectService)
            : base(deviceCommunicationHandler, peripheralService, localizer, settingService, projectService)
        {
            this.settingService = settingService;
            // MediumResponseTrigger leads to SearchDone. MediumNotFound stays in SearchMedium and
            // raises the error trigger with a localized message.
            StateMachine.Configure(State.SearchMedium)
                .OnActivateAsync(HandleMediumSearchAsync)
                .Permit(Trigger.LegicLaunchStart, State.LegicLaunch)
                .PermitIf(MediumResponseTrigger, State.SearchDone)
                .InternalTransition(Trigger.MediumNotFound, () =>
                {
                    FireTransition(ErrorTrigger, localizer["NoMediumDetected"]);
                })
                .PermitIf(ErrorTrigger, State.Error);
        }

        public override async Task<WorkflowCommandsReturnCode> SendListOfForSendCommands(IDeviceCommunicationHandler deviceCommunication)
        {
            await StateMachine.ActivateAsync();
            var completionResult = await WaitForCompletionAsync();
            switch (StateMachine.State)
            {
                case State.Error:
                    Status = completionResult as string;
                    return WorkflowCommandsReturnCode.FinishedFailed;
                case State.SearchDone:
                    // If the completion value is not a Medium, for example null, the branch still
                    // reports FinishedSucceed and leaves medium unset.
                    if (completionResult is Medium returnedMedium)
                    {
                        // A medium whose Identifiers is null is rejected as a failure and is not
                        // stored.
                        if (returnedMedium.Identifiers != null)
                        {
                            medium = returnedMedium;
                        }
                        else
                        {
                            return WorkflowCommandsReturnCode.FinishedFailed;
                        }
                    }
                    return WorkflowCommandsReturnCode.FinishedSucceed;
                case State.LaunchDone:
                    // The medium from LaunchDoneResponseAsync has OnSuccess called on it before
                    // HasSucceeded is checked below.
                    medium = await LaunchDoneResponseAsync();
                    medium.OnSuccess();
                    // Success requires HasSucceeded and a completion value that is the boolean
                    // true. For example, a completion value of false yields Continue even though
                    // the medium succeeded.
                    if(medium.HasSucceeded() && completionResult is bool b && b)
                    {
                        return WorkflowCommandsReturnCode.FinishedSucceed;
                    }
                    return WorkflowCommandsReturnCode.Continue;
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
