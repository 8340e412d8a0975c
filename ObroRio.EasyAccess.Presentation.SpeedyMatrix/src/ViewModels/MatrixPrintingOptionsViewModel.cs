/*
 * Backs a modal dialog where the user picks print options for a matrix export, including which
 * entry point sectors to paginate by. InitializeData fills the pagination level and paper format
 * lists, which applies their defaults. It then restores the options the current user last saved
 * for the current locking plan from an XML string. The save command writes those options back as
 * XML, checks them, builds a SpeedyMatrixOptions object for the matrix manager's export, and
 * closes the dialog through the messenger. Changing the pagination level or the pagination switch
 * rebuilds the two entry point lists and resets the column flags.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Xml.Linq;

using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.SpeedyMatrix;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.SpeedyMatrix;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Application;
using ObroRio.EasyAccess.Data.Model.UserPreferences;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

using Utility.Logging;


namespace ObroRio.EasyAccess.Presentation.SpeedyMatrix.ViewModels
{
    public class MatrixPrintingOptionsViewModel : ViewModelBase, IAssignmentViewModel
    {
        
        /// <summary>
        /// XML names for the stored layout: one root element holding an Option element per setting,
        /// keyed by its FieldName attribute, with either an IsChecked or a Value attribute.
        /// </summary>
        private const string SavedMatrixPrintOptionLayout = "SavedMatrixPrintOptionLayout";
        private const string OptionElement = "Option";
        private const string FieldNameAttr = "FieldName";
        private const string IsCheckedAttr = "IsChecked";
        private const string ValueAttr = "Value";

        /// <summary>
        /// FieldName values written by SerializeMatrixPrintOptionLayout and matched by the switch
        /// in RestoreMatrixPrintOptions; changing one makes layouts already stored under the old
        /// name be ignored on load.
        /// </summary>
        private const string IsLockingPlanXml = "IsLockingPlan";
        private const string IsConceptPlanXml = "IsConceptPlan";
        private const string IsPaginationEnabledXml = "IsPaginationEnabled";
        private const string SelectedPaginationLevelXml = "SelectedPaginationLevel";
        private const string ShouldPrintCustomerObjectInfoXml = "ShouldPrintCustomerObjectInfo";
        private const string ShouldRemoveEmptyPagesXml = "ShouldRemoveEmptyPages";
        private const string ShouldRemoveEmptyDesignationsXml = "ShouldRemoveEmptyDesignations";
        private const string SelectedPaperFormatXml = "SelectedPaperFormat";

        private readonly ILockingplanManager lockingPlanManager;
        private readonly IMatrixManager matrixManager;
        private readonly IUiServicesFacade uiServices;
        private readonly ILogger logger;
        private readonly IMatrixPrintOptionLayoutRepository matrixPrintOptionLayoutRepository;
        private readonly ICurrentUserManager currentUserManager;

        /// <summary>
        /// These defaults stand when no stored layout exists, when it fails to parse, or when it
        /// lacks the matching Option element.
        /// </summary>
        private bool isLockingPlan = true;
        private bool shouldPrintCustomerObjectInfo = true;
        private bool shouldRemoveEmptyPages = true;
        private bool shouldRemoveEmptyDesignations = true;
        private bool isLockingPlanEnabled = true;

        private readonly SafeRelayCommand saveCommand;
        private readonly SafeRelayCommand cancelCommand;
        private readonly SafeRelayCommand assignEntryPointCommand;
        private readonly SafeRelayCommand unassignEntryPointCommand;
        private readonly ObservableCollection<EntryPointSectorItem> selectedAssignedEntryPointList;
        private readonly ObservableCollection<EntryPointSectorItem> selectedUnassignedEntryPointList;
        private readonly ObservableCollection<EntryPointSectorItem> assignedEntryPointList;
        private readonly ObservableCollection<EntryPointSectorItem> unassignedEntryPointList;
        private readonly ObservableCollection<PaginationLevelItem> paginationLevelItemList;
        private readonly ObservableCollection<PaperFormatItem> paperFormatList;
        /// <summary>
        /// Holds the sectors last fetched for the selected pagination level. It is only written and
        /// read inside InitEntryPointSectors.
        /// </summary>
        private IList<EntryPointSector> completeEntryPointSectorList;
        private PaginationLevelItem selectedPaginationLevel;
        private PaperFormatItem selectedPaperFormat;
        private bool isPaginationEnabled;
        private bool isConceptPlan;
        private bool isPropertyNameShown;
        private bool isBuildingNameShown;
        private bool isFloorNameShown;
        private bool isTenantCompanyShown;
        private int propertyNameColumnIndex;
        private int buildingNameColumnIndex;
        private int floorNameColumnIndex;
        private int tenantCompanyColumnIndex;

        public bool IsLockingPlan
        {
            get { return isLockingPlan; }
            // Turning this on makes the locking plan option usable again. Turning it off leaves
            // IsLockingPlanEnabled as it is.
            set
            {
                isLockingPlan = value;
                if (isLockingPlan)
                {
                    IsLockingPlanEnabled = true;
                }
                RaisePropertyChanged(() => IsLockingPlan);
            }
        }

        public bool IsConceptPlan
        {
            get { return isConceptPlan; }
            // Turning this on disables the locking plan option and turns pagination off, which
            // clears any assigned entry points. Turning it off does not undo either change.
            set
            {
                isConceptPlan = value;
                if (isConceptPlan)
                {
                    IsLockingPlanEnabled = false;
                    IsPaginationEnabled = false;
                }
                RaisePropertyChanged(() => IsConceptPlan);
            }
        }

        public bool IsPaginationEnabled
        {
            get { return isPaginationEnabled; }
            // Acts only on a real change. Each toggle calls InitEntryPointSectors, so every
            // assigned entry point returns to the unassigned list.
            set
            {
                if (isPaginationEnabled != value)
                {
                    isPaginationEnabled = value;
                    RaisePropertyChanged(() => IsPaginationEnabled);
                    InitEntryPointSectors();
                }
            }
        }

        public bool ShouldPrintCustomerObjectInfo
        {
            get { return shouldPrintCustomerObjectInfo; }
            set
            {
                shouldPrintCustomerObjectInfo = value;
                RaisePropertyChanged(() => ShouldPrintCustomerObjectInfo);
            }
        }

        public bool ShouldRemoveEmptyPages
        {
            get { return shouldRemoveEmptyPages; }
            set
            {
                shouldRemoveEmptyPages = value;
                RaisePropertyChanged(() => ShouldRemoveEmptyPages);
            }
        }

        public bool ShouldRemoveEmptyDesignations
        {
            get { return shouldRemoveEmptyDesignations; }
            set
            {
                shouldRemoveEmptyDesignations = value;
                RaisePropertyChanged(() => ShouldRemoveEmptyDesignations);
            }
        }
        /// <summary>
        /// Only the IsLockingPlan and IsConceptPlan setters change this, so the view cannot set it
        /// directly.
        /// </summary>
        public bool IsLockingPlanEnabled
        {
            get { return isLockingPlanEnabled; }
            private set
            {
                isLockingPlanEnabled = value;
                RaisePropertyChanged(() => IsLockingPlanEnabled);
            }
        }

        public bool IsPropertyNameShown
        {
            get { return isPropertyNameShown; }
            set
            {
                isPropertyNameShown = value;
                RaisePropertyChanged(() => IsPropertyNameShown);
            }
        }

        public bool IsBuildingNameShown
        {
            get { return isBuildingNameShown; }
            set
            {
                isBuildingNameShown = value;
                RaisePropertyChanged(() => IsBuildingNameShown);
            }
        }

        public bool IsFloorNameShown
        {
            get { return isFloorNameShown; }
            set
            {
                isFloorNameShown = value;
                RaisePropertyChanged(() => IsFloorNameShown);
            }
        }

        public bool IsTenantCompanyShown
        {
            get { return isTenantCompanyShown; }
            set
            {
                isTenantCompanyShown = value;
                RaisePropertyChanged(() => IsTenantCompanyShown);
            }
        }

        /// <summary>
        /// The four column indexes are only ever set here, by SetColumnIndex, to the fixed values 1
        /// to 4.
        /// </summary>
        public int PropertyNameColumnIndex
        {
            get { return propertyNameColumnIndex; }
            set
            {
                propertyNameColumnIndex = value;
                RaisePropertyChanged(() => PropertyNameColumnIndex);
            }
        }

        public int BuildingNameColumnIndex
        {
            get { return buildingNameColumnIndex; }
            set
            {
                buildingNameColumnIndex = value;
                RaisePropertyChanged(() => BuildingNameColumnIndex);
            }
        }

        public int FloorNameColumnIndex
        {
            get { return floorNameColumnIndex; }
            set
            {
                floorNameColumnIndex = value;
                RaisePropertyChanged(() => FloorNameColumnIndex);
            }
        }

        public int TenantCompanyColumnIndex
        {
            get { return tenantCompanyColumnIndex; }
            set
            {
                tenantCompanyColumnIndex = value;
                RaisePropertyChanged(() => TenantCompanyColumnIndex);
            }
        }

        public ICommand SaveCommand => saveCommand;
        public ICommand CancelCommand => cancelCommand;
        public ICommand AssignEntryPointCommand => assignEntryPointCommand;
        public ICommand UnassignEntryPointCommand => unassignEntryPointCommand;

        public ObservableCollection<EntryPointSectorItem> AssignedEntryPointList => assignedEntryPointList;
        public ObservableCollection<EntryPointSectorItem> UnassignedEntryPointList => unassignedEntryPointList;
        public ObservableCollection<EntryPointSectorItem> SelectedUnassignedEntryPointList => selectedUnassignedEntryPointList;
        public ObservableCollection<EntryPointSectorItem> SelectedAssignedEntryPointList => selectedAssignedEntryPointList;
        public ObservableCollection<PaginationLevelItem> PaginationLevelItemList => paginationLevelItemList;

        public PaginationLevelItem SelectedPaginationLevel
        {
            get { return selectedPaginationLevel; }
            // The list is rebuilt before the column flags are set, so the selection and the
            // columns change together. Setting null still reaches SetColumnVisibilities, but
            // InitEntryPointSectors then leaves the lists as they were.
            set
            {
                if (selectedPaginationLevel != value)
                {
                    selectedPaginationLevel = value;
                    // Assign entry points based on available designation level
                    InitEntryPointSectors();
                    SetColumnVisibilities();
                }
            }
        }

        public ObservableCollection<PaperFormatItem> PaperFormatList => paperFormatList;

        public PaperFormatItem SelectedPaperFormat
        {
            get { return selectedPaperFormat; }
            // This setter raises no change notification, unlike the other option properties.
            set { selectedPaperFormat = value; }
        }

        public MatrixPrintingOptionsViewModel(ILockingplanManager lockingPlanManager, 
            IMatrixManager matrixManager, 
            IUiServicesFacade uiServices, 
            ILogger logger,
            IMatrixPrintOptionLayoutRepository matrixPrintOptionLayoutRepository,
            ICurrentUserManager currentUserManager)
        {
            // Only these two dependencies are checked for null; the rest are stored as passed.
            if (lockingPlanManager == null)
                throw new ArgumentNullException("lockingPlanManager");

            if (matrixManager == null)
                throw new ArgumentNullException("matrixManager");

            this.lockingPlanManager = lockingPlanManager;
            this.matrixManager = matrixManager;
            this.uiServices = uiServices;
            this.logger = logger;
            this.matrixPrintOptionLayoutRepository = matrixPrintOptionLayoutRepository;
            this.currentUserManager = currentUserManager;

            this.cancelCommand = new SafeRelayCommand(OnCancelCommand, this.logger);
            this.saveCommand = new SafeRelayCommand(OnSaveCommand, CanSaveCommand);
            // Both transfer commands need pagination on and at least one selected item in the
            // source list. The selection handlers below refresh them.
            this.assignEntryPointCommand = new SafeRelayCommand(AssignEntryPoint, () => IsPaginationEnabled && SelectedUnassignedEntryPointList.Count > 0);
            this.unassignEntryPointCommand = new SafeRelayCommand(UnassignEntryPoint, () => IsPaginationEnabled && SelectedAssignedEntryPointList.Count > 0);

            this.paginationLevelItemList = new ObservableCollection<PaginationLevelItem>();
            this.paperFormatList = new ObservableCollection<PaperFormatItem>();
            this.assignedEntryPointList = new ObservableCollection<EntryPointSectorItem>();
            this.unassignedEntryPointList = new ObservableCollection<EntryPointSectorItem>();

            selectedAssignedEntryPointList = new ObservableCollection<EntryPointSectorItem>();
            selectedAssignedEntryPointList.CollectionChanged += OnSelectedAssignedEntryPointsChanged;

            selectedUnassignedEntryPointList = new ObservableCollection<EntryPointSectorItem>();
            selectedUnassignedEntryPointList.CollectionChanged += OnSelectedUnassignedEntryPointsChanged;
        }

        /// <summary>
        /// Order matters. Both item lists must be filled before the stored layout is restored,
        /// because restoring looks up the saved level and paper format Ids in those lists.
        /// Restoring last lets stored values override the defaults the Init methods pick.
        /// </summary>
        public void InitializeData()
        {
            InitPaginationLevels();
            InitPaperFormat();

            LoadMatrixPrintOptions();
        }

        private void LoadMatrixPrintOptions()
        {
            // A null SerializedLayout means nothing is stored yet, so the defaults stay.
            var matrixPrintOption = matrixPrintOptionLayoutRepository.LoadMatrixPrintOptionForUser(currentUserManager.GetCurrentUserId(), currentUserManager.GetCurrentLockingplanId());
            if (matrixPrintOption.SerializedLayout != null)
            {
                RestoreMatrixPrintOptions(matrixPrintOption.SerializedLayout);
            }
        }

        /// <summary>
        /// Applies Option elements in document order through the public setters, so their side
        /// effects run. Serialization writes IsConceptPlan before IsPaginationEnabled, so a concept
        /// plan's forced pagination-off is then overwritten by the stored pagination value.
        /// Assigned entry points are not part of the layout, and each pagination setter rebuilds
        /// the lists, so restoring leaves no sector assigned.
        /// </summary>
        private void RestoreMatrixPrintOptions(string serializedLayout)
        {
            if (string.IsNullOrEmpty(serializedLayout))
            {
                return;
            }

            XElement root;
            try
            {
                // A string that is not well-formed XML is logged and ignored, keeping the
                // defaults.
                root = XElement.Parse(serializedLayout);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Failed to deserialize layout for matrix print option!");
                return;
            }

            foreach (var optionNode in root.Elements(OptionElement))
            {
                var fieldName = (string)optionNode.Attribute(FieldNameAttr);
                // Elements without a FieldName, or with a name not handled below, are skipped.
                if (!string.IsNullOrEmpty(fieldName))
                {
                    switch (fieldName)
                    {
                        case IsLockingPlanXml:
                            // The explicit bool cast on an XAttribute throws if the attribute is
                            // missing or does not read as a boolean. This loop does not catch that
                            // exception.
                            IsLockingPlan = (bool)optionNode.Attribute(IsCheckedAttr);
                            break;
                        case IsConceptPlanXml:
                            IsConceptPlan = (bool)optionNode.Attribute(IsCheckedAttr);
                            break;
                        case IsPaginationEnabledXml:
                            IsPaginationEnabled = (bool)optionNode.Attribute(IsCheckedAttr);
                            break;
                        case SelectedPaginationLevelXml:
                            // An Id not present in the list yields null, and the setter then
                            // leaves the entry point lists unchanged.
                            SelectedPaginationLevel = PaginationLevelItemList.FirstOrDefault(pli => pli.Id == (int)optionNode.Attribute(ValueAttr));
                            break;
                        case ShouldPrintCustomerObjectInfoXml:
                            ShouldPrintCustomerObjectInfo = (bool)optionNode.Attribute(IsCheckedAttr);
                            break;
                        case ShouldRemoveEmptyPagesXml:
                            ShouldRemoveEmptyPages = (bool)optionNode.Attribute(IsCheckedAttr);
                            break;
                        case ShouldRemoveEmptyDesignationsXml:
                            ShouldRemoveEmptyDesignations = (bool)optionNode.Attribute(IsCheckedAttr);
                            break;
                        case SelectedPaperFormatXml:
                            // As with the level, an unknown Id leaves no paper format selected.
                            SelectedPaperFormat = PaperFormatList.FirstOrDefault(pfl => pfl.Id == (int)optionNode.Attribute(ValueAttr));
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        private void OnCancelCommand()
        {
            // A null payload tells the listener the dialog was cancelled; a successful save sends
            // this instance instead.
            MessengerInstance.Send(new ModalDialogClosedMessage<MatrixPrintingOptionsViewModel>(null));
        }

        private void OnSaveCommand()
        {
            // The layout is stored before validation and export, so the chosen options are kept
            // even if printing fails below.
            SaveMatrixPrintOptions();

            // Validate options
            if (IsConceptPlan)
            {
                var allMatrices = matrixManager.GetAllMatrices(currentUserManager.GetCurrentLockingplanId());
                if (allMatrices == null || !allMatrices.Any())
                {
                    // close window because of error dialog
                    MessengerInstance.Send(new ModalDialogClosedMessage<MatrixPrintingOptionsViewModel>(this));
                    uiServices.MessageBoxService.ShowMessage(SpeedyMatrixStrings.ErrorNoDataToPrint);
                    return;
                }
            }

            // The export always asks for a preview. A pagination level is passed only when
            // pagination is on and a level is selected; otherwise it is null and no pagination
            // values are sent.
            var options = new SpeedyMatrixOptions
            {
                LockingPlanNumber = lockingPlanManager.GetCurrentLockingplanDetails().LockingplanNumber,
                ShouldShowPreview = true,
                IsLockingPlan = IsLockingPlan,
                PaginationLevel = IsPaginationEnabled && SelectedPaginationLevel != null ? 
                    new PaginationLevel { Id = this.SelectedPaginationLevel.Id } : null,
                SelectedPaginationValues = null,
                ShouldPrintCustomerObjectInfo = ShouldPrintCustomerObjectInfo,
                ShouldRemoveEmptyPages = ShouldRemoveEmptyPages,
                ShouldRemoveEmptyDesignations = ShouldRemoveEmptyDesignations,
                PaperFormat = SelectedPaperFormat != null ? new PaperFormat { Id = SelectedPaperFormat.Id } : null
            };

            if (options.PaginationLevel != null)
            {
                // Sends the entities behind the assigned items, in the order they sit in the
                // assigned list.
                options.SelectedPaginationValues = AssignedEntryPointList.Select(i => i.Entity).ToList();
            }

            try
            {
                // On failure the error is logged and shown, and the method returns before the
                // close message, so the dialog stays open for another try.
                matrixManager.ExportToSpeedyMatrix(options);
            }
            catch (Exception ex)
            {
                logger.Error(ex, SpeedyMatrixStrings.ErrorRunSpeedyMatrix);
                uiServices.MessageBoxService.ShowMessage($"{SpeedyMatrixStrings.ErrorRunSpeedyMatrix}\r\n{ex.Message}");
                return;
            }

            MessengerInstance.Send(new ModalDialogClosedMessage<MatrixPrintingOptionsViewModel>(this));
        }

        private void SaveMatrixPrintOptions()
        {
            var serializedLayout = SerializeMatrixPrintOptionLayout();
            matrixPrintOptionLayoutRepository.SaveMatrixPrintOptionForUser(serializedLayout, currentUserManager.GetCurrentUserId(), currentUserManager.GetCurrentLockingplanId());
        }

        private string SerializeMatrixPrintOptionLayout()
        {
            // With default values and paper format Id 4, the result is a single unformatted line
            // such as <SavedMatrixPrintOptionLayout><Option FieldName="IsLockingPlan"
            // IsChecked="true" />…<Option FieldName="SelectedPaperFormat" Value="4"
            // /></SavedMatrixPrintOptionLayout>.
            var root = new XElement(SavedMatrixPrintOptionLayout);
            root.Add(new XElement(OptionElement, new XAttribute(FieldNameAttr, IsLockingPlanXml), new XAttribute(IsCheckedAttr, isLockingPlan)));
            root.Add(new XElement(OptionElement, new XAttribute(FieldNameAttr, IsConceptPlanXml), new XAttribute(IsCheckedAttr, isConceptPlan)));
            root.Add(new XElement(OptionElement, new XAttribute(FieldNameAttr, IsPaginationEnabledXml), new XAttribute(IsCheckedAttr, isPaginationEnabled)));
            // Uses the Id of the selected level, so a null selection is left out;
            // InitPaginationLevels normally sets one.
            if (selectedPaginationLevel != null)
                root.Add(new XElement(OptionElement, new XAttribute(FieldNameAttr, SelectedPaginationLevelXml), new XAttribute(ValueAttr, selectedPaginationLevel.Id)));
            root.Add(new XElement(OptionElement, new XAttribute(FieldNameAttr, ShouldPrintCustomerObjectInfoXml), new XAttribute(IsCheckedAttr, shouldPrintCustomerObjectInfo)));
            root.Add(new XElement(OptionElement, new XAttribute(FieldNameAttr, ShouldRemoveEmptyPagesXml), new XAttribute(IsCheckedAttr, shouldRemoveEmptyPages)));
            root.Add(new XElement(OptionElement, new XAttribute(FieldNameAttr, ShouldRemoveEmptyDesignationsXml), new XAttribute(IsCheckedAttr, shouldRemoveEmptyDesignations)));
            // A null paper format is left out, so a later restore keeps whatever InitPaperFormat
            // chose.
            if (selectedPaperFormat != null)
                root.Add(new XElement(OptionElement, new XAttribute(FieldNameAttr, SelectedPaperFormatXml), new XAttribute(ValueAttr, selectedPaperFormat.Id)));
            // Reads the backing fields, not the properties, so no setter side effects run while
            // serializing.
            return root.ToString(SaveOptions.DisableFormatting);
        }

        private void AssignEntryPoint()
        {
            // Loops over a copy, so changes to the selection list while items move cannot break
            // the enumeration. Moved items are appended to the end of the assigned list.
            foreach (var item in SelectedUnassignedEntryPointList.ToList())
            {
                UnassignedEntryPointList.Remove(item);
                AssignedEntryPointList.Add(item);
            }
            // Clearing the selection runs its change handler, which disables the assign command
            // again.
            SelectedUnassignedEntryPointList.Clear();
        }

        private void UnassignEntryPoint()
        {
            // Mirror of AssignEntryPoint: a copy of the selection moves to the end of the
            // unassigned list.
            foreach (var item in SelectedAssignedEntryPointList.ToList())
            {
                AssignedEntryPointList.Remove(item);
                UnassignedEntryPointList.Add(item);
            }
            SelectedAssignedEntryPointList.Clear();
        }

        private void InitPaginationLevels()
        {
            paginationLevelItemList.Clear();

            // Filled in the order the manager returns the levels.
            var levels = matrixManager.GetAllPaginationLevels(false);
            foreach (var paginationLevel in levels)
            {
                paginationLevelItemList.Add(new PaginationLevelItem(paginationLevel.Id, paginationLevel.LocKeyCode));
            }
            // Pre select highest level of pagination
            SelectedPaginationLevel = PaginationLevelItemList.First();
        }

        private void InitPaperFormat()
        {
            paperFormatList.Clear();

            var paperFormats = matrixManager.GetAllPaperFormats(false);
            foreach (var paperFormat in paperFormats)
            {
                paperFormatList.Add(new PaperFormatItem(paperFormat.Id, paperFormat.LocKeyCode));
            }
            // Pre select paperformat A4
            SelectedPaperFormat = PaperFormatList.FirstOrDefault(pfl => pfl.Id == 4);
        }

        /// <summary>
        /// Resets the transfer lists for the selected level: every sector starts unassigned and any
        /// earlier assignment or selection is dropped.
        /// </summary>
        private void InitEntryPointSectors()
        {
            if (selectedPaginationLevel == null)
                return;

            completeEntryPointSectorList = matrixManager.GetAllEntryPointSectors(selectedPaginationLevel.Id, false).ToList();

            // Selections are cleared before the lists they point into. Their change handlers then
            // refresh both transfer commands.
            selectedUnassignedEntryPointList.Clear();
            selectedAssignedEntryPointList.Clear();
            unassignedEntryPointList.Clear();
            assignedEntryPointList.Clear();

            foreach (var entryPoint in completeEntryPointSectorList)
            {
                unassignedEntryPointList.Add(new EntryPointSectorItem(entryPoint));
            }
        }

        /// <summary>
        /// Keeps a selection in only one list at a time. Clearing the other list runs its handler,
        /// which finds this list's count or its own at zero and stops, so the two handlers do not
        /// loop.
        /// </summary>
        private void OnSelectedAssignedEntryPointsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Unassigning depends on the assigned selection. Clearing the unassigned one below runs
            // its own handler, which refreshes assigning.
            this.unassignEntryPointCommand.RaiseCanExecuteChanged();
            // Only one list may have selected items
            if (selectedAssignedEntryPointList.Count > 0 && selectedUnassignedEntryPointList.Count > 0)
            {
                selectedUnassignedEntryPointList.Clear();
            }
        }

        private void OnSelectedUnassignedEntryPointsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Assigning depends on the unassigned selection. Clearing the assigned one below runs
            // its own handler, which refreshes unassigning.
            assignEntryPointCommand.RaiseCanExecuteChanged();
            // Only one list may have selected items
            if (selectedUnassignedEntryPointList.Count > 0 && selectedAssignedEntryPointList.Count > 0)
            {
                selectedAssignedEntryPointList.Clear();
            }
        }

        private void SetColumnVisibilities()
        {
            // Indexes are reset on every level change, before the flags are set.
            SetColumnIndex();
            
            // Each level shows its own column plus every column above it; for example, Id 3 shows
            // property, building and floor and hides tenant company. An Id outside 1 to 4 leaves
            // the flags as they were.
            if (SelectedPaginationLevel != null)
            {
                // Property only
                if (SelectedPaginationLevel.Id == 1)
                {
                    SetVisibility(true, false, false, false);
                }
                // Building level
                if (SelectedPaginationLevel.Id == 2)
                {
                    SetVisibility(true, true, false, false);
                }
                // Floor level
                if (SelectedPaginationLevel.Id == 3)
                {
                    SetVisibility(true, true, true, false);
                }
                // Tenant company level
                if (SelectedPaginationLevel.Id == 4)
                {
                    SetVisibility(true, true, true, true);
                }
            }
        }
 
        private void SetColumnIndex()
        {
            PropertyNameColumnIndex = 1;
            BuildingNameColumnIndex = 2;
            FloorNameColumnIndex = 3;
            TenantCompanyColumnIndex = 4;
        }

        private void SetVisibility(bool isPropertyShown, bool isBuildingShown, bool isFloorShown, bool isTenantShown)
        {
            IsPropertyNameShown = isPropertyShown;
            IsBuildingNameShown = isBuildingShown;
            IsFloorNameShown = isFloorShown;
            IsTenantCompanyShown = isTenantShown;
        }

        /// <summary>
        /// With pagination on, at least one sector must be assigned; with it off, none may be.
        /// Example: pagination on with 0 assigned gives false, and with 2 assigned gives true.
        /// Toggling pagination clears the assigned list, so with pagination off this is normally
        /// true.
        /// </summary>
        private bool CanSaveCommand()
        {
            return (IsPaginationEnabled && AssignedEntryPointList.Count > 0) || (!IsPaginationEnabled && AssignedEntryPointList.Count == 0 );
        }
    }
}
