namespace ObroRio.EasyAccess.Common.Services.Security.Data
{
    /// <summary>
    /// Define all Components actions.
    /// </summary>
    public static class ComponentsActions
    {
        #region Electronic Components

        /// <summary>
        /// Electronic components read action constant
        /// </summary>
        public const int ElectronicComponentsManagementRead = ActionsBases.ComponentsActionsBase + 1;

        /// <summary>
        /// Electronic components update action constant
        /// </summary>
        public const int ElectronicComponentsManagementUpdate = ActionsBases.ComponentsActionsBase + 2;

        /// <summary>
        /// Electronic components create action constant
        /// </summary>
        public const int ElectronicComponentsLiveMutation = ActionsBases.ComponentsActionsBase + 3;

        /// <summary>
        /// Code 5050. Offsets here are not in declaration order, and 50 and above are kept apart
        /// from the lower ones. Pick a new offset only after checking every constant in this class,
        /// since a duplicate would merge two permissions.
        /// </summary>
        public const int ElectronicComponentsFullMutation = ActionsBases.ComponentsActionsBase + 50;

        /// <summary>
        /// Code 5051.
        /// </summary>
        public const int ElectronicComponentsDuplication = ActionsBases.ComponentsActionsBase + 51;

        #endregion Electronic Components

        #region Mechanical Components

        /// <summary>
        /// Mechanical components read action constant
        /// </summary>
        public const int MechanicalComponentsManagementRead = ActionsBases.ComponentsActionsBase + 4;

        /// <summary>
        /// Mechanical components update action constant
        /// </summary>
        public const int MechanicalComponentsManagementUpdate = ActionsBases.ComponentsActionsBase + 5;

        /// <summary>
        /// Electronic component status edit action constant
        /// </summary>
        public const int ComponentStatusEdit = ActionsBases.ComponentsActionsBase + 7;

        #endregion Mechanical Components

        #region DoorGroups

        /// <summary>
        /// Door group read action constant.
        /// </summary>
        public const int DoorGroupsManagementRead = ActionsBases.ComponentsActionsBase + 8;

        /// <summary>
        /// Door group create action constant.
        /// </summary>
        public const int DoorGroupsManagementCreate = ActionsBases.ComponentsActionsBase + 9;

        /// <summary>
        /// Door group update action constant.
        /// </summary>
        public const int DoorGroupsManagementUpdate = ActionsBases.ComponentsActionsBase + 10;

        /// <summary>
        /// Door group delete action constant.
        /// </summary>
        public const int DoorGroupsManagementDelete = ActionsBases.ComponentsActionsBase + 11;

        /// <summary>
        /// Assign door group to electronic components action constant.
        /// </summary>
        public const int DoorGroupsAssignment = ActionsBases.ComponentsActionsBase + 12;

        #endregion DoorGroups

        #region Entry Points

        /// <summary>
        /// Entry points read action constant
        /// </summary>
        public const int EntryPointsManagementRead = ActionsBases.ComponentsActionsBase + 13;

        /// <summary>
        /// Entry points create action constant
        /// </summary>
        public const int EntryPointsManagementCreate = ActionsBases.ComponentsActionsBase + 14;

        /// <summary>
        /// Entry points update action constant
        /// </summary>
        public const int EntryPointsManagementUpdate = ActionsBases.ComponentsActionsBase + 15;

        /// <summary>
        /// Entry points delete action constant
        /// </summary>
        public const int EntryPointsManagementDelete = ActionsBases.ComponentsActionsBase + 16;

        /// <summary>
        /// Entry points reorder action constant
        /// </summary>
        public const int EntryPointsReorder = ActionsBases.ComponentsActionsBase + 17;

        /// <summary>
        /// Code 5040, declared among the entry points but numbered apart from them.
        /// </summary>
        public const int HierarchyEdit = ActionsBases.ComponentsActionsBase + 40;

        #endregion Entry Points

        /// <summary>
        /// Code 5018. Offsets 6 and 27 to 29 are unused, and 30 is the battery reset.
        /// </summary>
        public const int GridPrintPreview = ActionsBases.ComponentsActionsBase + 18;

        /// <summary>
        /// Code 5019.
        /// </summary>
        public const int ExportGridToXls = ActionsBases.ComponentsActionsBase + 19;

        /// <summary>
        /// Code 5020, the create action for mechanical components, numbered after their read and
        /// update actions at 5004 and 5005.
        /// </summary>
        public const int MechanicalComponentsManagementCreate = ActionsBases.ComponentsActionsBase + 20;

        /// <summary>
        /// Code 5021.
        /// </summary>
        public const int MechanicalComponentsManagementDelete = ActionsBases.ComponentsActionsBase + 21;

        /// <summary>
        /// Code 5022.
        /// </summary>
        public const int MechanicalComponentsImportFromCsv = ActionsBases.ComponentsActionsBase + 22;

        /// <summary>
        /// Code 5023.
        /// </summary>
        public const int MechanicalComponentExportToXlsCsv = ActionsBases.ComponentsActionsBase + 23;

        /// <summary>
        /// Code 5024.
        /// </summary>
        public const int EntryPointsImportFromCsv = ActionsBases.ComponentsActionsBase + 24;

        /// <summary>
        /// Code 5025.
        /// </summary>
        public const int EntryPointExportToXlsCsv = ActionsBases.ComponentsActionsBase + 25;

        /// <summary>
        /// Code 5026.
        /// </summary>
        public const int MechanicalComponentReorder = ActionsBases.ComponentsActionsBase + 26;

        /// <summary>
        /// Reset battery status action constant.
        /// </summary>
        public const int BatteryStatusReset = ActionsBases.ComponentsActionsBase + 30;
    }
}
