/*
 * Message classes that carry data, or act as bare signals, between parts of the presentation
 * layer. Most payload types take their values in a constructor and expose them through private
 * setters. A few, such as DeviceMessage, LockingPlanDetailsSavedMessage and the three IsBlock flag
 * classes, use public setters filled by object initializers. The many empty classes carry no data,
 * so only their type tells a receiver what happened. Several types build on others:
 * OpenViewWithFocusMessage keeps its focus id in OpenViewMessage.Parameter,
 * FloorPlanChangedMessage reuses the HierarchyId of VisualizationHierarchySelectedMessage, and
 * ModalDialogClosedMessage<T> adds a typed payload to an empty base.
 */
using System;
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Presentation.Common.Visualization;
using ObroRio.EasyAccess.Data.Model.Devices;

namespace ObroRio.EasyAccess.Presentation.Common.Messages
{
    /// <summary>
    /// Adds a typed payload to the empty ModalDialogClosedMessage, so an instance is also a
    /// ModalDialogClosedMessage. The value is fixed at construction and read back through
    /// Parameters.
    /// </summary>
    public class ModalDialogClosedMessage<T> : ModalDialogClosedMessage
    {
        private readonly T parameters;

        public ModalDialogClosedMessage(T parameters)
        {
            this.parameters = parameters;
        }

        public T Parameters
        {
            get
            {
                return this.parameters;
            }
        }
    }

    /// <summary>
    /// IsBusy is always set, while HeaderText stays null when the one-argument constructor is used.
    /// </summary>
    public class UpdateBusyIndicatorState
    {
        public UpdateBusyIndicatorState(bool state)
        {
            this.IsBusy = state;
        }

        /// <summary>
        /// Chains to the one-argument constructor, so IsBusy is assigned before HeaderText.
        /// </summary>
        public UpdateBusyIndicatorState(bool state, string headerText)
            : this(state)
        {
            this.HeaderText = headerText;
        }

        public bool IsBusy { get; private set; }

        public string HeaderText { get; private set; }
    }

    /// <summary>
    /// Adds no members; it passes hierarchyId straight to its base, so code that tests for
    /// VisualizationHierarchySelectedMessage also accepts it.
    /// </summary>
    public class FloorPlanChangedMessage : VisualizationHierarchySelectedMessage
    {
        public FloorPlanChangedMessage(int hierarchyId) : base(hierarchyId)
        {
        }
    }

    /// <summary>
    /// An empty marker, like the other member-less classes here: only its type carries meaning.
    /// </summary>
    public class ChangeFloorPlanStartedMessage
    {
    }

    public class AddNewFloorPlanMessage
    {
        public AddNewFloorPlanMessage(int hierarchyId)
        {
            this.HierarchyId = hierarchyId;
        }

        public int HierarchyId { get; private set; }
    }

    public class BackstageCloseMessage
    {
    }

    public class BackstageOpenedMessage
    {
    }

    /// <summary>
    /// IsBlock has a public setter and stays false until set, for example by an object initializer.
    /// </summary>
    public class BlockBackStageViewClosing
    {
        public bool IsBlock { get; set; }
    }

    public class CheckSpecialDaysMessage
    {
    }

    public class ClearBackupRestoreResult
    {
    }

    public class ClearImportExportResult
    {
    }

    /// <summary>
    /// Represents a custom message that will close the custom InfoBar. Created because the blend trigger wasn't working with ModalDialogClosedMessage.
    /// </summary>
    public class CloseInfoBarMessage
    {
    }

    public class CloseChangePasswordMessage
    {
    }

    public class ClosePopUpMessage
    {
    }

    public class CloseSecondaryLoginMessage
    {
    }

    public class BlockSettingsChange
    {
        public bool IsBlock { get; set; }
    }

    public class CloseVisualizationMessage
    {
    }

    /// <summary>
    /// Both sequences are stored as passed, with no null check. A lazily evaluated query would run
    /// again each time a reader enumerates it.
    /// </summary>
    public class ComponentImportMessage
    {
        public ComponentImportMessage(IEnumerable<ElectronicComponent> importedComponents, IEnumerable<ElectronicComponent> replacedComponents)
        {
            this.ImportedComponents = importedComponents;
            this.ReplacedComponents = replacedComponents;
        }

        public IEnumerable<ElectronicComponent> ImportedComponents { get; private set; }

        public IEnumerable<ElectronicComponent> ReplacedComponents { get; private set; }
    }

    /// <summary>
    /// Both flags have public setters and are false when an initializer omits them.
    /// </summary>
    public class DeleteFloorPlanMessage
    {
        public bool DeleteMapPositions { get; set; }

        public bool NoConfirmationMessage { get; set; }
    }

    public class DisableVisualizationHierarchyMessage
    {
        public DisableVisualizationHierarchyMessage(VisualizationMode mode)
        {
            Mode = mode;
        }

        public VisualizationMode Mode { get; private set; }
    }

    /// <summary>
    /// Keeps the caller's list reference, so later changes the sender makes to that list are seen
    /// by anyone holding the message.
    /// </summary>
    public class EntryPointsDeletedFromFloorPlanMessage
    {
        public EntryPointsDeletedFromFloorPlanMessage(IList<int> entryPointIdList, int floorPlanId)
        {
            this.EntryPointIdList = entryPointIdList;
            this.FloorPlanId = floorPlanId;
        }

        public IList<int> EntryPointIdList { get; private set; }

        public int FloorPlanId { get; private set; }
    }

    public class EntryPointDroppedToFloorPlanMessage
    {
        public EntryPointDroppedToFloorPlanMessage(int entryPointId, int floorPlanId)
        {
            this.EntryPointId = entryPointId;
            this.FloorPlanId = floorPlanId;
        }

        public int EntryPointId { get; private set; }

        public int FloorPlanId { get; private set; }
    }

    public class EntryPointDroppedToHierarchyMessage
    {
        public EntryPointDroppedToHierarchyMessage(int entryPointId, int hierarchyId)
        {
            this.EntryPointId = entryPointId;
            this.HierarchyId = hierarchyId;
        }

        public int EntryPointId { get; private set; }

        public int HierarchyId { get; private set; }
    }

    public class EntryPointVisualizationItemsHighlightedMessage
    {
        public EntryPointVisualizationItemsHighlightedMessage(IEnumerable<int> highlightedEntryPointIdList)
        {
            this.HighlightedEntryPointIdList = highlightedEntryPointIdList;
        }

        public IEnumerable<int> HighlightedEntryPointIdList { get; private set; }
    }

    /// <summary>
    /// elecomId is optional. When it is omitted, SelectedEntryPointElectronicComponentId is null,
    /// while SelectedEntryPointId is always set.
    /// </summary>
    public class EntryPointVisualizationItemSelectionChangedMessage
    {
        public EntryPointVisualizationItemSelectionChangedMessage(int entryPointId, int? elecomId = null)
        {
            this.SelectedEntryPointId = entryPointId;
            this.SelectedEntryPointElectronicComponentId = elecomId;
        }

        public int SelectedEntryPointId { get; private set; }

        public int? SelectedEntryPointElectronicComponentId { get; private set; }
    }

    public class FloorPlanChangeCanceledMessage
    {
    }

    public class FloorPlanChangeStartedMessage
    {
    }

    public class MainViewDiscardChangesMessage
    {
    }

    public class MediaPrintLockingPlanCanExecuteMessage
    {
        public MediaPrintLockingPlanCanExecuteMessage(bool canExecute)
        {
            this.CanExecute = canExecute;
        }

        public bool CanExecute { get; private set; }
    }

    /// <summary>
    /// Result uses the Windows Forms DialogResult enum and, when left unset, holds its default
    /// value None.
    /// </summary>
    public class ModalWindowCloseMessage
    {
        public System.Windows.Forms.DialogResult Result { get; set; }
    }

    public class NewForeignLockingPlanMessage
    {
    }

    /// <summary>
    /// Navigate Command in View
    /// </summary>
    public class NavigateWizardCommandMessage : INavigateWizardCommandMessage
    {
        /// <summary>
        /// initializes a new instance of Navigat Command Class
        /// </summary>
        /// <param name="commandName">string field to identify Command</param>
        public NavigateWizardCommandMessage(string commandName)
        {
            // commandName is stored without a null or blank check, unlike the name-only
            // constructor of OpenModalDialogMessage.
            this.CommandName = commandName;
        }

        /// <summary>
        /// Command Name
        /// </summary>
        public string CommandName
        {
            get;
            private set;
        }
    }

    public class DoorGroupVisualizationItemSelectionChangedMessage
    {
        public DoorGroupVisualizationItemSelectionChangedMessage(int doorGroupId)
        {
            this.SelectedDoorGroupId = doorGroupId;
        }

        public int SelectedDoorGroupId { get; private set; }
    }

    /// <summary>
    /// Builds on the entityId constructor of OpenModalDialogMessage&lt;T&gt;, so Parameters stays
    /// default(T) and the dialog name gets no blank check. FocusKey is added for IFocusMessage.
    /// </summary>
    public class OpenModalDialogWithFocusMessage<T> : OpenModalDialogMessage<T>, IFocusMessage
    {
        public OpenModalDialogWithFocusMessage(string dialogName, int entityId, string focusKey)
            : base(dialogName, entityId)
        {
            this.FocusKey = focusKey;
        }

        public string FocusKey { get; private set; }
    }

    public class OpenViewWithFocusAndExpandMessage : OpenViewWithFocusMessage, IFocusMessage
    {
        /// <summary>
        /// idForFocus reaches OpenViewMessage as a boxed Parameter and is read back through
        /// IdForFocus.
        /// </summary>
        public OpenViewWithFocusAndExpandMessage(string viewName, int? idForFocus, string focusKey)
            : base(viewName, idForFocus)
        {
            this.FocusKey = focusKey;
        }

        public string FocusKey { get; private set; }
    }

    public class RefreshBackupReminderMessage
    {
    }

    /// <summary>
    /// No member uses TViewModel. It only makes, for example, RefreshGridRowMessage&lt;A&gt; and
    /// RefreshGridRowMessage&lt;B&gt; different types, while both carry just an EntityId.
    /// </summary>
    public class RefreshGridRowMessage<TViewModel>
    {
        public int EntityId { get; private set; }

        public RefreshGridRowMessage(int id)
        {
            this.EntityId = id;
        }
    }

    /// <summary>
    /// Base of FloorPlanChangedMessage; the id is set once in the constructor.
    /// </summary>
    public class VisualizationHierarchySelectedMessage
    {
        public VisualizationHierarchySelectedMessage(int hierarchyId)
        {
            this.HierarchyId = hierarchyId;
        }

        public int HierarchyId { get; private set; }
    }

    /// <summary>
    /// Message to execute the Lockingplan Matrix 
    /// </summary>
    public class PrintLockingplanMatrixMessage
    {
    }

    public class RefreshLogsMessage
    {
    }

    /// <summary>
    /// Triggers the list refresh of certain options (modification, change, replacement, display, cancellation, order).
    /// </summary>
    public class RefreshLockingPlanOptionsMessage
    {
    }

    public class RestartMessage
    {
    }

    public class RegisterLicenseMessage
    {
    }

    public class SeaNetResumeSynchronizationMessage
    {
    }

    public class SeaNetStopSynchronizationMessage
    {
    }

    public class ShowVisualizationMessage
    {
    }

    /// <summary>
    /// Switch the lockingplan data to the demo content.
    /// </summary>
    public class SwitchLockingPlanToDemoMessage
    {
    }

    /// <summary>
    /// Switch the lockingplan data to the selected, default is 0. (DemoDb if 0)
    /// </summary>
    public class SwitchLockingPlanToSelectedMessage
    {
        public int SelectedLockingPlanId { get; set; }
    }

    public class SynchroIntervalUiuChangedMessage
    {
        /// <summary>
        /// The interval is kept as given with no range check, so a zero or negative span passes
        /// through; the same holds for the VNT message below.
        /// </summary>
        public SynchroIntervalUiuChangedMessage(TimeSpan intervalValue)
        {
            this.SynchroIntervalUiu = intervalValue;
        }

        public TimeSpan SynchroIntervalUiu { get; private set; }
    }

    public class SynchroIntervalVntChangedMessage
    {
        public SynchroIntervalVntChangedMessage(TimeSpan intervalValue)
        {
            this.SynchroIntervalVnt = intervalValue;
        }

        public TimeSpan SynchroIntervalVnt { get; private set; }
    }

    public class UserLockingplansAssignmentUpdatedMessage
    {
        public UserLockingplansAssignmentUpdatedMessage(int userId)
        {
            this.UserId = userId;
        }

        public int UserId { get; private set; }
    }

    public class SecondaryLoginOnLockingPlanChangeMessage
    {
        public SecondaryLoginOnLockingPlanChangeMessage(bool isSuccessfulContinue)
        {
            this.IsSuccessfulContinue = isSuccessfulContinue;
        }

        public bool IsSuccessfulContinue { get; private set; }
    }

    /// <summary>
    /// Both properties are publicly settable; Device is null and IsConnected is false until
    /// assigned.
    /// </summary>
    public class DeviceMessage
    {
        public IDeviceInfo Device { get; set; }
        public bool IsConnected { get; set; }
    }

    /// <summary>
    /// Extends DeviceMessage with a syncing state, so it is also a DeviceMessage.
    /// </summary>
    public class DeviceSyncingMessage : DeviceMessage
    {
        public DeviceSyncingState SyncingState { get; set; }
    }

    public class GridPrintPreviewMessage
    {
    }

    public class ExportGridToRtfMessage
    {
    }

    public class ExportGridToXlsMessage
    {
    }

    /// <summary>
    /// Every property is publicly settable, and unset ones hold 0, null or false.
    /// </summary>
    public class LockingPlanDetailsSavedMessage
    {
        public int LockingPlanId { get; set; }

        public string LockingPlanNumber { get; set; }

        public string LockingPlanName { get; set; }

        public bool IsForeignLockingPlan { get; set; }

        public bool IsNewLockingplan { get; set; }
    }

    /// <summary>
    /// Represents a message to open a new ViewPart in MainPatternPanelLayout.
    /// </summary>
    public class OpenViewMessage
    {
        /// <summary>
        /// Parameter may be any object, including null. OpenViewWithFocusMessage puts a nullable
        /// int here.
        /// </summary>
        public OpenViewMessage(string viewName, object parameter)
        {
            this.Parameter = parameter;
            this.ViewName = viewName;
        }

        public string ViewName { get; private set; }

        public object Parameter { get; private set; }
    }

    public class PersonStatusListChangedMessage
    {
    }

    /// <summary>
    /// The constructor is private, so instances come only from the four factories: content only, or
    /// view name plus view model, each as error or warning. For example, CreateWarning("Saved")
    /// gives Content "Saved", null ViewName and ViewModel, and IndicatesError false.
    /// </summary>
    public class OpenInfoBarMessage
    {
        public static OpenInfoBarMessage CreateError(object content)
        {
            return new OpenInfoBarMessage(content, null, null, true);
        }

        public static OpenInfoBarMessage CreateError(string viewName, object viewModel)
        {
            return new OpenInfoBarMessage(null, viewName, viewModel, true);
        }

        public static OpenInfoBarMessage CreateWarning(object content)
        {
            return new OpenInfoBarMessage(content, null, null, false);
        }

        public static OpenInfoBarMessage CreateWarning(string viewName, object viewModel)
        {
            return new OpenInfoBarMessage(null, viewName, viewModel, false);
        }

        private OpenInfoBarMessage(object content, string viewName, object viewModel, bool indicatesError)
        {
            this.Content = content;
            this.ViewModel = viewModel;
            this.ViewName = viewName;
            this.IndicatesError = indicatesError;
        }

        public object Content { get; private set; }

        public string ViewName { get; private set; }

        public object ViewModel { get; private set; }

        public bool IndicatesError { get; private set; }
    }

    public class OpenViewWithFocusMessage : OpenViewMessage
    {
        public OpenViewWithFocusMessage(string viewName, int? idForFocus)
            : base(viewName, idForFocus)
        {
        }

        /// <summary>
        /// Reads the boxed constructor value back. An idForFocus of 5 was boxed as an int, and as
        /// int? yields 5; a null one was stored as null and yields null.
        /// </summary>
        public int? IdForFocus => Parameter as int?;
    }

    public class LockingplanChangedMessage
    {
    }

    public class LoginMessage
    {
    }

    public class LogoutMessage
    {
        public bool CloseApplication { get; set; }
    }

    /// <summary>
    /// Carries a dialog name plus either a typed Parameters value or an EntityId. Each constructor
    /// sets one of the two and leaves the other at its default.
    /// </summary>
    public class OpenModalDialogMessage<T> : IOpenModalDialogMessage<T>
    {
        /// <summary>
        /// This constructor rejects a null, empty or whitespace name with ArgumentNullException and
        /// leaves EntityId at 0; without parameters they are default(T).
        /// </summary>
        public OpenModalDialogMessage(string dialogName, T parameters = default(T))
        {
            if (String.IsNullOrWhiteSpace(dialogName))
            {
                throw new ArgumentNullException("dialogName");
            }

            this.DialogName = dialogName;
            this.Parameters = parameters;
        }

        /// <summary>
        /// Stores dialogName without the blank check of the other constructor, and Parameters stays
        /// default(T).
        /// </summary>
        public OpenModalDialogMessage(string dialogName, int entityId)
        {
            this.DialogName = dialogName;
            this.EntityId = entityId;
        }

        public string DialogName { get; private set; }

        public T Parameters { get; private set; }

        public int EntityId { get; private set; }
    }

    public class ModalDialogClosedMessage
    {
    }

    public class RefreshFinishedMessage
    {
    }

    /// <summary>
    /// SelectiveRefreshList is null when no list is passed, which differs from passing an empty
    /// list.
    /// </summary>
    public class RefreshViewMessage
    {
        public string GridName { get; private set; }

        public IEnumerable<int> SelectiveRefreshList { get; private set; }

        public RefreshViewMessage(string gridName, IEnumerable<int> refreshList = null)
        {
            this.GridName = gridName;
            this.SelectiveRefreshList = refreshList;
        }
    }

    public class SecondaryLoginMessage
    {
        /// <summary>
        /// isForTransactions defaults to false, and both values are fixed after construction.
        /// </summary>
        public SecondaryLoginMessage(bool preserveLastWindow, bool isForTransactions = false)
        {
            this.PreserveLastWindow = preserveLastWindow;
            this.IsForTransactions = isForTransactions;
        }

        public bool PreserveLastWindow { get; private set; }

        public bool IsForTransactions { get; private set; }
    }

    /// <summary>
    /// DeleteGridLayouts is false unless an initializer sets it.
    /// </summary>
    public class SettingsResetMessage
    {
        public bool DeleteGridLayouts { get; set; }
    }

    /// <summary>
    /// Follows the same public-flag pattern as BlockBackStageViewClosing and BlockSettingsChange.
    /// </summary>
    public class BlockNavigation
    {
        public bool IsBlock { get; set; }
    }

    public class WizardAvailabilityChangedMessage
    {
    }
}
