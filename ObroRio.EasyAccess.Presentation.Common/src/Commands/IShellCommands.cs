/*
 * Declares the shell's command set as get-only ICommandWrapper properties. The commands cover
 * people, person groups, media, medium and component time profiles, calendars, access profiles,
 * door groups, electronic and mechanical components, entry points, devices, transactions, users,
 * feedback and job reverting. Callers can only read the commands. With no setters declared here,
 * the implementer decides what each instance is and whether it ever changes. Most entity areas
 * follow a New or Add, Modify or Edit, Delete, then Assign pattern.
 */
namespace ObroRio.EasyAccess.Presentation.Common.Commands
{
    public interface IShellCommands
    {
        /// <summary>
        /// Person commands. AssignMediumToPersonCommand has a counterpart for access profiles
        /// further down, AssignMediumToAccessProfileCommand.
        /// </summary>
        ICommandWrapper NewPersonCommand { get; }

        ICommandWrapper DeletePersonCommand { get; }

        ICommandWrapper ModifyPersonCommand { get; }

        ICommandWrapper AssignMediumToPersonCommand { get; }

        ICommandWrapper PersonStatusListCommand { get; }

        ICommandWrapper ImportFromCsvCommand { get; }

        ICommandWrapper ExportGridToXlsCommand { get; }

        ICommandWrapper GridPrintPreviewCommand { get; }

        ICommandWrapper ShowReportCommand { get; }

        ICommandWrapper PrintLockingplanMatrixCommand { get; }

        ICommandWrapper ShowVisualizationCommand { get; }

        /// <summary>
        /// Person-group commands keep the New, Modify, Delete, Assign order that several other
        /// areas below also use.
        /// </summary>
        ICommandWrapper NewPersonGroupCommand { get; }

        ICommandWrapper ModifyPersonGroupCommand { get; }

        ICommandWrapper DeletePersonGroupCommand { get; }

        ICommandWrapper AssignPersonToPersonGroupCommand { get; }

        /// <summary>
        /// Medium commands run down to GiveOutMediumCommand. No New medium command is declared;
        /// adding goes through AddMediaCommand instead.
        /// </summary>
        ICommandWrapper MediaDepotListCommand { get; }

        ICommandWrapper DesignationReorderCommand { get; }

        ICommandWrapper ModifyMediaCommand { get; }

        ICommandWrapper DeleteMediaCommand { get; }

        /// <summary>
        /// Live and full job selection is declared for media here and for components as
        /// SelectComponentFullJobsCommand and SelectComponentLiveJobsCommand, which sit apart from
        /// each other in the list.
        /// </summary>
        ICommandWrapper SelectMediumLiveJobsCommand { get; }

        ICommandWrapper SelectMediumFullJobsCommand { get; }

        ICommandWrapper MassModifyMediaCommand { get; }

        ICommandWrapper DuplicateMediaCommand { get; }

        ICommandWrapper AssignMediumToManagementStatusCommand { get; }

        ICommandWrapper LostMediumWizardCommand { get; }

        ICommandWrapper AssignAccessProfileToMediumCommand { get; }

        ICommandWrapper AddMediaCommand { get; }

        ICommandWrapper GiveOutMediumCommand { get; }

        /// <summary>
        /// Time profiles come in two kinds, for media and for components, and each kind has its own
        /// create, modify, delete and assign commands.
        /// </summary>
        ICommandWrapper NewMediumTimeProfileCommand { get; }

        ICommandWrapper ModifyMediumTimeProfileCommand { get; }

        ICommandWrapper DeleteMediumTimeProfileCommand { get; }

        ICommandWrapper MediumTimeProfileAssignAccessProfileCommand { get; }

        ICommandWrapper MediumTimeProfileAssignMediumCommand { get; }

        ICommandWrapper NewComponentTimeProfileCommand { get; }

        ICommandWrapper DeleteComponentTimeProfileCommand { get; }

        ICommandWrapper ModifyComponentTimeProfileCommand { get; }

        ICommandWrapper ComponentTimeProfileAssignElectronicComponentsCommand { get; }

        ICommandWrapper NewCalendarCommand { get; }

        ICommandWrapper DeleteCalendarCommand { get; }

        ICommandWrapper ModifyCalendarCommand { get; }

        ICommandWrapper AssignElectronicComponentToCalendarCommand { get; }

        ICommandWrapper NewAccessProfileCommand { get; }

        ICommandWrapper ModifyAccessProfileCommand { get; }

        ICommandWrapper DeleteAccessProfileCommand { get; }

        ICommandWrapper AssignMediumToAccessProfileCommand { get; }

        /// <summary>
        /// Door groups have only New, Modify and Delete here; no assign command is declared for
        /// them.
        /// </summary>
        ICommandWrapper NewDoorGroupCommand { get; }

        ICommandWrapper ModifyDoorGroupCommand { get; }

        ICommandWrapper DeleteDoorGroupCommand { get; }

        ICommandWrapper ComponentsStatusListCommand { get; }

        ICommandWrapper ComponentReorderCommand { get; }

        ICommandWrapper ModifyElectronicComponentCommand { get; }

        ICommandWrapper MassModifyElectronicComponentCommand { get; }

        ICommandWrapper DuplicateElectronicComponentCommand { get; }

        ICommandWrapper SelectComponentFullJobsCommand { get; }

        /// <summary>
        /// Mechanical components use Add rather than New, as entry points and media do.
        /// </summary>
        ICommandWrapper AddMechanicalComponentCommand { get; }

        ICommandWrapper ModifyMechanicalComponentCommand { get; }

        ICommandWrapper DeleteMechanicalComponentCommand { get; }

        ICommandWrapper DeleteEntryPointCommand { get; }

        ICommandWrapper AddEntryPointCommand { get; }

        ICommandWrapper EditEntryPointCommand { get; }

        ICommandWrapper EntryPointReorderCommand { get; }

        /// <summary>
        /// Hierarchy and device commands. A transfer command exists for both devices and media.
        /// </summary>
        ICommandWrapper EditHierarchyCommand { get; }

        ICommandWrapper EditDeviceCommand { get; }

        ICommandWrapper DeleteDeviceCommand { get; }

        ICommandWrapper DeviceTransferCommand { get; }

        ICommandWrapper MediumTransferCommand { get; }

        ICommandWrapper ShowAllTransactionsCommand { get; }

        ICommandWrapper AddElmCommand { get; }

        ICommandWrapper DeleteElmCommand { get; }

        ICommandWrapper EditElmCommand { get; }

        ICommandWrapper EditKillMediaListCommand { get; }

        ICommandWrapper NewUserCommand { get; }

        ICommandWrapper ModifyUserCommand { get; }

        ICommandWrapper DeleteUserCommand { get; }

        ICommandWrapper AssignLockingPlanToUserCommand { get; }

        ICommandWrapper SelectComponentLiveJobsCommand { get; }

        /// <summary>
        /// Uiu and Vnt each have an edit command, paired with a second operation named Mutate and
        /// Synchronize respectively.
        /// </summary>
        ICommandWrapper EditUiuCommand { get; }

        ICommandWrapper MutateUiuCommand { get; }

        ICommandWrapper EditVntCommand { get; }

        ICommandWrapper SynchronizeVntsCommand { get; }

        /// <summary>
        /// Feedback is offered through two separate commands.
        /// </summary>
        ICommandWrapper FeedbackEmailCommand { get; }

        ICommandWrapper FeedbackPhoneCommand { get; }

        /// <summary>
        /// Apart from the Select...Jobs commands, RevertJobCommand is the only job-level command.
        /// </summary>
        ICommandWrapper RevertJobCommand { get; }

        /// <summary>Refresh the view (<c>RefreshGridViewModel.ViewName</c>)</summary>
        ICommandWrapper RefreshViewCommand { get; } 
    }
}
