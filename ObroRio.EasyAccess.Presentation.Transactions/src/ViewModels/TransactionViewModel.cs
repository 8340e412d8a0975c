/*
 * Wraps one Transaction entity as a grid row. It exposes the timestamp split into date and time,
 * localized type names, localized result texts, and two link commands that send open-view messages
 * filtered on the clicked medium or cylinder code. Every result text comes from GetResultValues,
 * which chooses a result enum and a set of three resource managers by transaction type id, maps
 * the numeric result code to that enum's member name, and localizes the name. The resource tables
 * are filled in the constructor, before any result property can be read. The detail methods do
 * nothing, and IsExpanded is always false.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Input;

using Utility.Logging;

using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Transactions;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Filters;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Transactions;
using DevExpress.Xpf.Grid;

using KeyType = ObroRio.EasyAccess.Common.Localization.Model.Medium.KeyType;
using TransactionResult = ObroRio.EasyAccess.Common.Localization.Model.Transactions.Result;
using TransactionTypeNames = ObroRio.EasyAccess.Common.Localization.Model.Transactions.TransactionType;

namespace ObroRio.EasyAccess.Presentation.Transactions.ViewModels
{
    public class TransactionViewModel : CreateEntityViewModel<Transaction>, IEntityViewModelWithDetails<Transaction>
    {
        /// <summary>
        /// Used only by ShowMessage to record result codes that have no enum member name.
        /// </summary>
        private readonly ILogger logger;
        /// <summary>
        /// Each of these six tables maps a ResultTypes value, cast to int (1 to 3), to the resource
        /// manager that holds that kind of text for one result category; InitializeResources fills
        /// them all.
        /// </summary>
        private Dictionary<int, ResourceManager> transactionFromMediumResource;
        private Dictionary<int, ResourceManager> batteryWarningResource;
        private Dictionary<int, ResourceManager> alarmMessageResource;
        private Dictionary<int, ResourceManager> specialMediumResource;
        private Dictionary<int, ResourceManager> statusOfComponentResource;
        private Dictionary<int, ResourceManager> visionTransactionResultTypeResource;
        /// <summary>
        /// Created on first read of the matching property and reused after that, so bindings always
        /// get the same command instance.
        /// </summary>
        private SafeRelayCommand mediumCodeLinkClickedCommand;
        private SafeRelayCommand cylinderCodeLinkClickedCommand;

        /// <summary>
        /// The base constructor receives the transaction manipulator and runs before the logger
        /// check; the tables are built last, so the instance is fully set up before any property
        /// can be read.
        /// </summary>
        public TransactionViewModel(ITransactionManager transactionManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices, ILogger logger) : base(transactionManager.TransactionManipulator, unitOfWork, uiServices)
        {
            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }
            this.logger = logger;
            InitializeResources();
        }

        /// <summary>
        /// Always false, which matches the empty expand and collapse methods below.
        /// </summary>
        public bool IsExpanded => false;

        /// <summary>
        /// Date keeps midnight of the stored timestamp, and TransactionTime keeps only its time of
        /// day, so the two show one value in two columns.
        /// </summary>
        public DateTime TransactionDate => Entity.TransactionDate.Date;

        public TimeSpan TransactionTime => Entity.TransactionDate.TimeOfDay;

        public string TransactionType
        {
            get
            {
                if (Entity.TransactionType != null)
                {
                    var type = Entity.TransactionType;
                    // Localizes the type's key code with the transaction-type resources; a
                    // transaction with no loaded type yields an empty string instead of throwing.
                    return this.LocalizeKeyCode((type).LocKeyCode, TransactionTypeNames.EnumNames.ResourceManager);
                }

                return string.Empty;
            }
        }

        public int MediumCode => Entity.MediumCode;
        /// <summary>
        /// A code of 0 or less becomes null, so consumers get no value instead of a meaningless
        /// code; CylinderCodeNullable below follows the same rule.
        /// </summary>
        public int? MediumCodeNullable => Entity.MediumCode > 0 ? Entity.MediumCode : (int?)null;
        public int? MediumTypeId => Entity.MediumTypeId;
        /// <summary>
        /// Not read from the entity; it stays null until something assigns it.
        /// </summary>
        public string MediumDesignation { get; set; }

        public string MediumType
        {
            get
            {
                if (Entity.MediumType != null)
                {
                    var type = Entity.MediumType;
                    // Same pattern as TransactionType, but uses the medium key-type resources.
                    return this.LocalizeKeyCode((type).LocKeyCode, KeyType.EnumNames.ResourceManager);
                }
                return string.Empty;
            }
        }

        public string PersonName => Entity.PersonName;

        public int CylinderCode => Entity.CylinderCode;
        public int? CylinderCodeNullable => Entity.CylinderCode > 0 ? Entity.CylinderCode : (int?)null;
        public string RoomName => Entity.RoomName;

        public string ResultCodeText
        {
            // The three result properties recompute on every read, so an unknown result code is
            // logged again on each read.
            get { return GetResultValues(ResultTypes.CodeText); }
        }

        public string ResultDescription => GetResultValues(ResultTypes.Description);

        public string ResultSolution => GetResultValues(ResultTypes.Solution);

        public ICommand MediumCodeLinkClicked
        {
            get
            {
                // The second argument, MediumCode > 0, is the condition given to the command, so a
                // row with code 0 offers no usable medium link.
                return this.mediumCodeLinkClickedCommand ??
                       (this.mediumCodeLinkClickedCommand = new SafeRelayCommand(OnMediumCodeLinkClicked, () => MediumCode > 0));
            }
        }

        public ICommand CylinderCodeLinkClicked
        {
            get
            {
                // Same lazy pattern as the medium link, conditioned on CylinderCode > 0.
                return this.cylinderCodeLinkClickedCommand ??
                       (this.cylinderCodeLinkClickedCommand = new SafeRelayCommand(OnCylinderCodeLinkClicked, () => CylinderCode > 0));
            }
        }

        /// <summary>
        /// Left empty to satisfy IEntityViewModelWithDetails; doneCallback is never invoked, here
        /// or in RefreshExpandedDetails.
        /// </summary>
        public void ExpandDetails(RowAllowEventArgs args = null, Action doneCallback = null)
        {
        }

        public void RefreshExpandedDetails(Action doneCallback = null)
        {
        }

        public void CollapseDetails(RowAllowEventArgs args)
        {
        }

        /// <summary>
        /// All six tables share the same three keys, so any ResultTypes value can be looked up in
        /// whichever table GetResultValues selects.
        /// </summary>
        private void InitializeResources()
        {
            transactionFromMediumResource = new Dictionary<int, ResourceManager>()
            {
                {(int) ResultTypes.CodeText, TransactionResult.TransactionFromMedium.CodeTextEnumNames.ResourceManager},
                {(int) ResultTypes.Description, TransactionResult.TransactionFromMedium.DescriptionEnumNames.ResourceManager},
                {(int) ResultTypes.Solution, TransactionResult.TransactionFromMedium.SolutionEnumNames.ResourceManager},
            };

            batteryWarningResource = new Dictionary<int, ResourceManager>()
            {
                {(int) ResultTypes.CodeText, TransactionResult.BatteryWarning.CodeTextEnumNames.ResourceManager},
                {(int) ResultTypes.Description, TransactionResult.BatteryWarning.DescriptionEnumNames.ResourceManager},
                {(int) ResultTypes.Solution, TransactionResult.BatteryWarning.SolutionEnumNames.ResourceManager},
            };

            alarmMessageResource = new Dictionary<int, ResourceManager>()
            {
                {(int) ResultTypes.CodeText, TransactionResult.AlarmMessage.CodeTextEnumNames.ResourceManager},
                {(int) ResultTypes.Description, TransactionResult.AlarmMessage.DescriptionEnumNames.ResourceManager},
                {(int) ResultTypes.Solution, TransactionResult.AlarmMessage.SolutionEnumNames.ResourceManager},
            };

            specialMediumResource = new Dictionary<int, ResourceManager>()
            {
                {(int) ResultTypes.CodeText, TransactionResult.SpecialMedium.CodeTextEnumNames.ResourceManager},
                {(int) ResultTypes.Description, TransactionResult.SpecialMedium.DescriptionEnumNames.ResourceManager},
                {(int) ResultTypes.Solution, TransactionResult.SpecialMedium.SolutionEnumNames.ResourceManager},
            };

            statusOfComponentResource = new Dictionary<int, ResourceManager>()
            {
                {(int) ResultTypes.CodeText, TransactionResult.StatusOfComponent.CodeTextEnumNames.ResourceManager},
                {(int) ResultTypes.Description, TransactionResult.StatusOfComponent.DescriptionEnumNames.ResourceManager},
                {(int) ResultTypes.Solution, TransactionResult.StatusOfComponent.SolutionEnumNames.ResourceManager},
            };

            visionTransactionResultTypeResource = new Dictionary<int, ResourceManager>()
            {
                {(int) ResultTypes.CodeText, TransactionResult.VisionResultType.CodeTextEnumNames.ResourceManager},
                {(int) ResultTypes.Description, TransactionResult.VisionResultType.DescriptionEnumNames.ResourceManager},
                {(int) ResultTypes.Solution, TransactionResult.VisionResultType.SolutionEnumNames.ResourceManager},
            };
        }
        /// <summary>
        /// For example, type 1 with MediumCode 0 and ResultCode 0 gives "KeyOkMc0", localized with
        /// the medium-transaction resources. Type 3 with a ResultCode that no AlarmMessage member
        /// has gives null, logs an error and returns empty. Type 7 returns empty with no log.
        /// </summary>
        private string GetResultValues(ResultTypes resultType)
        {
            var resultCodeName = string.Empty;
            ResourceManager resourceManager;

            switch (Entity.TransactionTypeId)
            {
                case 1:
                    // Enum.GetName returns null when no member of the enum has this value; that
                    // null is handled after the switch.
                    resultCodeName = Enum.GetName(typeof(TransactionFromMedium), Entity.ResultCode);
                    // This check runs after GetName and before the null check, so it overrides any
                    // looked-up name and also covers a code that has no enum name.
                    if (Entity.MediumCode == 0 && Entity.ResultCode == 0)
                    {
                        resultCodeName = "KeyOkMc0";
                    }
                    if (resultCodeName == null)
                    {
                        ShowMessage(string.Format("Property name with value {0} missing.", Entity.ResultCode));
                    }
                    // The indexer cannot miss, because resultType is always one of the three keys
                    // every table holds.
                    resourceManager = transactionFromMediumResource[(int) resultType];
                    break;
                case 2:
                    resultCodeName = Enum.GetName(typeof(BatteryWarning), Entity.ResultCode);
                    if (resultCodeName == null)
                    {
                        ShowMessage(string.Format("Property name with value {0} missing.", Entity.ResultCode));
                    }
                    resourceManager = batteryWarningResource[(int)resultType];
                    break;
                case 3:
                    resultCodeName = Enum.GetName(typeof(AlarmMessage), Entity.ResultCode);
                    if (resultCodeName == null)
                    {
                        ShowMessage(string.Format("Property name with value {0} missing.", Entity.ResultCode));
                    }
                    resourceManager = alarmMessageResource[(int)resultType];
                    break;
                case 4:
                    resultCodeName = Enum.GetName(typeof(SpecialMedium), Entity.ResultCode);
                    if (resultCodeName == null)
                    {
                        ShowMessage(string.Format("Property name with value {0} missing.", Entity.ResultCode));
                    }
                    resourceManager = specialMediumResource[(int)resultType];
                    break;
                case 5:
                    resultCodeName = Enum.GetName(typeof(StatusOfComponent), Entity.ResultCode);
                    if (resultCodeName == null)
                    {
                        ShowMessage(string.Format("Property name with value {0} missing.", Entity.ResultCode));
                    }
                    resourceManager = statusOfComponentResource[(int)resultType];
                    break;
                case 9:
                    resultCodeName = Enum.GetName(typeof(VisionResultType), Entity.ResultCode);
                    if (resultCodeName == null)
                    {
                        ShowMessage(string.Format("Property name with value {0} missing.", Entity.ResultCode));
                    }
                    resourceManager = visionTransactionResultTypeResource[(int) resultType];
                    break;
                // Type ids 6 to 8, and any id not listed, fall through here silently, without
                // logging.
                default:
                    return string.Empty;
            }

            // Reached after a null name has already been logged in its case; the row then shows an
            // empty text.
            if (resultCodeName == null)
            {
                return string.Empty;
            }

            // The enum member name serves as the resource key in the chosen manager.
            return this.LocalizeKeyCode(resultCodeName, resourceManager);
        }

        /// <summary>
        /// Despite its name, this only writes an error to the log and shows nothing to the user.
        /// </summary>
        private void ShowMessage(string messageCode)
        {
            this.logger.Error(messageCode);
        }

        private void OnMediumCodeLinkClicked()
        {
            // Asks for the MediaGrid view with a MediumFilter built from this row's code; the
            // command's condition ensures the code is positive.
            this.MessengerInstance.Send(new OpenViewMessage("MediaGrid", new MediumFilter(MediumCode)));
        }

        private void OnCylinderCodeLinkClicked()
        {
            // Same as the medium link, but opens ElectronicComponentsGrid filtered on the cylinder
            // code.
            this.MessengerInstance.Send(new OpenViewMessage("ElectronicComponentsGrid", new ElectronicComponentFilter(CylinderCode)));
        }

        /// <summary>
        /// Values start at 1 and are used, cast to int, as the keys of the resource tables.
        /// </summary>
        private enum ResultTypes
        {
            CodeText = 1,
            Description = 2,
            Solution = 3
        }
    }
}
