/*
 * Shows read-only details of a template electronic component and lets the user copy its attributes
 * and allowed media onto the items being edited for duplication. Each display property returns 0
 * or an empty string while no template is set; otherwise it reads or localizes a value from the
 * template's ElectronicComponent. Turning CopyAttributes on pushes nine template values through
 * SetMassEditValue, and turning it off removes them with RemoveMassEditValue. Turning
 * CopyAccessList on computes per-item media differences against the template, and turning it off
 * clears them. Items assigned later get the same media differences through OnAssigned while
 * CopyAccessList is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Resources;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit;
using ObroRio.EasyAccess.Data.WriteStore;
using Utility.Logging;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.Common
{
    /// <summary>
    /// The constraints let the code call SetMediaToAllow and SetMediaToDisallow on items, and read
    /// AllowedMedia and ElectronicComponent from the template.
    /// </summary>
    public abstract class StandardAndFocusDuplicationViewModel<TComponentViewModel, TTemplateComponent> :
        DuplicateElectronicComponentViewModel<TComponentViewModel, TTemplateComponent>, IStandardAndFocusDuplicationViewModel
        where TComponentViewModel : IStandardAndFocusComponentItemViewModel
        where TTemplateComponent : MechatronicComponent, IAllowMediaMechatronicComponent
    {
        public int CylinderCode
        {
            get
            {
                // With no template chosen, bound views get a neutral 0 instead of a null
                // dereference; the string properties below use an empty string the same way.
                if (TemplateComponent == null)
                    return 0;

                return TemplateComponent.ElectronicComponent.CylinderCode;
            }
        }


        public string ArticleNumber
        {
            get
            {
                if (TemplateComponent == null)
                    return string.Empty;

                return TemplateComponent.ElectronicComponent.ArticleNumber;
            }
        }

        public string CylinderModel
        {
            get
            {
                if (TemplateComponent == null)
                    return string.Empty;

                // The stored model id is turned into display text through the CylinderModel enum
                // resource manager; mounting type and type follow the same pattern with their own
                // resource managers.
                return ElectronicComponentResource.LocalizeCylinderModel(
                    TemplateComponent.ElectronicComponent.ModelId,
                    ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.CylinderModel.EnumNames.ResourceManager);
            }
        }

        public string CylinderMountingType
        {
            get
            {
                if (TemplateComponent == null)
                    return string.Empty;

                return ElectronicComponentResource.LocalizeCylinderMountingType(
                    TemplateComponent.ElectronicComponent.MountingTypeId,
                    ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.CylinderMountingType.EnumNames.ResourceManager);
            }
        }

        public string CylinderType
        {
            get
            {
                if (TemplateComponent == null)
                    return string.Empty;

                return ElectronicComponentResource.LocalizeCylinderType(
                    TemplateComponent.ElectronicComponent.TypeId,
                    ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.CylinderType.EnumNames.ResourceManager);
            }
        }

        public string SoftwareVersion
        {
            get
            {
                if (TemplateComponent == null)
                    return string.Empty;

                return TemplateComponent.ElectronicComponent.SwVersion;
            }
        }

        private bool copyAttributes;
        public bool CopyAttributes
        {
            get { return this.copyAttributes; }
            set
            {
                // The field is stored before the branch, so the getter already reports the new
                // state while the values are applied or removed.
                this.copyAttributes = value;
                if (this.copyAttributes)
                {
                    // This dereferences TemplateComponent, so a template must be set before the
                    // flag is turned on. Every assignment, including one with the current value,
                    // reapplies or removes the values.
                    this.SetAttributesOnItems();
                }
                else
                {
                    this.UndoSetAttributesOnItems();
                }
                RaisePropertyChanged(() => CopyAttributes);
            }
        }

        private bool copyAccessList;
        public bool CopyAccessList
        {
            get { return this.copyAccessList; }
            set
            {
                this.copyAccessList = value;
                if (this.copyAccessList)
                {
                    // Differences are computed only for the current ItemsToEdit; items added
                    // afterwards are handled in OnAssigned.
                    this.SetAllowedMediaOnItems(this.ItemsToEdit);
                }
                else
                {
                    // Both pending arrays on each item are replaced with empty ones, which drops
                    // any media change computed earlier.
                    UndoAllowedMediaOnItems(this.ItemsToEdit);
                }
                RaisePropertyChanged(() => CopyAccessList);
            }
        }

        protected StandardAndFocusDuplicationViewModel(
            IComponentsManager componentsManager,
            ICommandBus commandBus,
            ICurrentUserManager currentUserManager,
            IUiServicesFacade uiServicesFacade,
            IInfoBarService infoBarService,
            IPreventExitService preventExitService,
            IMessenger messenger, 
            ILogger logger)
            : base(componentsManager, commandBus, currentUserManager, uiServicesFacade, infoBarService, preventExitService, messenger, logger)
        {
        }

        protected override void OnAssigned(TComponentViewModel[] assignedItems)
        {
            // The base assignment runs first. After it, only the newly assigned items get their
            // media differences, so items already edited are not recomputed.
            base.OnAssigned(assignedItems);

            if (this.CopyAccessList)
            {
                this.SetAllowedMediaOnItems(assignedItems);
            }
        }

        private void SetAllowedMediaOnItems(IEnumerable<TComponentViewModel> items)
        {
            foreach (var item in items)
            {
                // Except treats both sides as sets and drops duplicates. For example, if the
                // template allows {1, 2, 3} and the item allows {2, 4}, media to allow is {1, 3}
                // and media to disallow (next line) is {4}.
                item.SetMediaToAllow(this.TemplateComponent.AllowedMedia.Except(item.AllowedMedia).ToArray());
                item.SetMediaToDisallow(item.AllowedMedia.Except(this.TemplateComponent.AllowedMedia).ToArray());
            }
        }

        private void SetAttributesOnItems()
        {
            // Each item is cast to the interface that declares the property. The first seven
            // properties come from IElectronicComponentItemViewModel and the last two from
            // IStandardAndFocusComponentItemViewModel.
            this.SetMassEditValue<int>(comp => ((IElectronicComponentItemViewModel)comp).FreePassModeId, this.TemplateComponent.ElectronicComponent.FreepassModeId);
            this.SetMassEditValue<int?>(comp => ((IElectronicComponentItemViewModel)comp).ComponentTimeProfileId, this.TemplateComponent.ElectronicComponent.ComponentTimeProfileId);
            this.SetMassEditValue<int?>(comp => ((IElectronicComponentItemViewModel)comp).CalendarId, this.TemplateComponent.ElectronicComponent.CalendarId);
            // StartDate and EndDate are each split into a date value and a separate active flag,
            // so four mass-edit entries cover the two dates.
            this.SetMassEditValue<DateTime?>(comp => ((IElectronicComponentItemViewModel)comp).StartDate, this.TemplateComponent.ElectronicComponent.StartDate.Date);
            this.SetMassEditValue<bool?>(comp => ((IElectronicComponentItemViewModel)comp).StartDateActive, this.TemplateComponent.ElectronicComponent.StartDate.IsActive);
            this.SetMassEditValue<DateTime?>(comp => ((IElectronicComponentItemViewModel)comp).EndDate, this.TemplateComponent.ElectronicComponent.EndDate.Date);
            this.SetMassEditValue<bool?>(comp => ((IElectronicComponentItemViewModel)comp).EndDateActive, this.TemplateComponent.ElectronicComponent.EndDate.IsActive);
            this.SetMassEditValue<bool>(comp => ((IStandardAndFocusComponentItemViewModel)comp).OperationModeLed, this.TemplateComponent.ElectronicComponent.OperationModeLed);
            this.SetMassEditValue<bool>(comp => ((IStandardAndFocusComponentItemViewModel)comp).WriteTransactionOnMedium, this.TemplateComponent.ElectronicComponent.WriteTransactionOnMedium);
        }

        private void UndoSetAttributesOnItems()
        {
            // This list must stay in step with SetAttributesOnItems, property for property and
            // with matching type arguments. A property missing here would keep its copied value
            // after CopyAttributes is turned off.
            this.RemoveMassEditValue<int>(comp => ((IElectronicComponentItemViewModel)comp).FreePassModeId, true);
            this.RemoveMassEditValue<int?>(comp => ((IElectronicComponentItemViewModel)comp).ComponentTimeProfileId, true);
            this.RemoveMassEditValue<int?>(comp => ((IElectronicComponentItemViewModel)comp).CalendarId, true);
            this.RemoveMassEditValue<DateTime?>(comp => ((IElectronicComponentItemViewModel)comp).StartDate, true);
            this.RemoveMassEditValue<bool?>(comp => ((IElectronicComponentItemViewModel)comp).StartDateActive, true);
            this.RemoveMassEditValue<DateTime?>(comp => ((IElectronicComponentItemViewModel)comp).EndDate, true);
            this.RemoveMassEditValue<bool?>(comp => ((IElectronicComponentItemViewModel)comp).EndDateActive, true);
            this.RemoveMassEditValue<bool>(comp => ((IStandardAndFocusComponentItemViewModel)comp).OperationModeLed, true);
            this.RemoveMassEditValue<bool>(comp => ((IStandardAndFocusComponentItemViewModel)comp).WriteTransactionOnMedium, true);
        }

        /// <summary>
        /// The method is static because it touches only the given items and needs no template, so
        /// it also works when no template is set.
        /// </summary>
        private static void UndoAllowedMediaOnItems(IEnumerable<TComponentViewModel> items)
        {
            foreach (var item in items)
            {
                item.SetMediaToAllow(new int[0]);
                item.SetMediaToDisallow(new int[0]);
            }
        }
    }
}
