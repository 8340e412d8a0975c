/*
 * Copies settings from a template medium onto the media being edited when a duplication edit ends.
 * OnEndEdit reports progress first. It then runs up to two independent steps, chosen by the
 * user-set flags CopyAttributes and CopyAllowedComponents. The first registers the template's
 * attribute values as mass-edit values. The second loads allowed components for the given media
 * code range and builds, for each edited item, modifications from its own set and the template's
 * set.
 */
using System.Collections.Generic;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using GalaSoft.MvvmLight.Messaging;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Common
{
public abstract class StandardAndFocusDuplicateMediaDetailViewModel<TMediumViewModel, TTemplateMedium> : DuplicateMediumViewModel<TMediumViewModel, TTemplateMedium>
	where TMediumViewModel : IMediumItemViewModel, IAllowedComponentsItemDuplicationViewModel, ITimeProfileItemViewModel
	where TTemplateMedium : ElectronicMedium, ITimeProfileMedium
{
    /// <summary>
    /// Source of allowed-component data. It is read only in OnEndEdit when CopyAllowedComponents is
    /// set.
    /// </summary>
    private readonly IAllowedComponentsQuery dataQuery;

    private bool copyAttributes;
    private bool copyAllowedComponents;

    protected StandardAndFocusDuplicateMediaDetailViewModel(
		IAllowedComponentsQuery dataQuery,
		ICurrentUserManager currentUserManager,
        ICommandBus commandBus,
        IUiServicesFacade uiServicesFacade,
        IInfoBarService infoBarService,
        IMessenger messenger,
        IPreventExitService preventExitService)
        : base(currentUserManager, commandBus, uiServicesFacade, infoBarService, messenger, preventExitService)
    {
        this.dataQuery = dataQuery;
    }

    /// <summary>
    /// Both flags start false, so by default ending the edit copies nothing from the template. Each
    /// setter raises change notification even when the value does not change.
    /// </summary>
    public bool CopyAttributes
    {
        get { return this.copyAttributes; }
        set
        {
            this.copyAttributes = value;
            this.RaisePropertyChanged(() => this.CopyAttributes);
        }
    }

    public bool CopyAllowedComponents
    {
        get { return this.copyAllowedComponents; }
        set
        {
            this.copyAllowedComponents = value;
            this.RaisePropertyChanged(() => this.CopyAllowedComponents);
        }
    }

    protected override void OnEndEdit(int minMediaCode, int maxMediaCode)
    {
		SetProgress(5);

		if (this.CopyAttributes)
        {
            SetAttributesOnItems();
        }

        if (this.CopyAllowedComponents)
        {
            // Loads allowed components for the media whose codes lie between minMediaCode and
            // maxMediaCode in the current locking plan. The result is looked up by medium id, so
            // the template and every edited item are read from the same loaded data.
            var allowedComponents = ProgressedLoader.LoadAllowedComponents(this.dataQuery, this.LockingPlanId, minMediaCode, maxMediaCode, 1000, 20, 50, this.BusyService);
            var templateMediumAllowedComponents = allowedComponents.GetValueOrDefault(this.TemplateMedium.Id);
            foreach (var itemViewModel in this.ItemsToEdit)
            {
                // A medium with no entry yields null and is treated as having no allowed
                // components. For example, an item with none and a template with [4, 9] get
                // modifications built from an empty array and [4, 9].
                var itemMediumAllowedComponents = allowedComponents.GetValueOrDefault(itemViewModel.Id);
                itemMediumAllowedComponents = itemMediumAllowedComponents ?? new int[0];
                templateMediumAllowedComponents = templateMediumAllowedComponents ?? new int[0];
                itemViewModel.CreateAllowedComponentModifications(itemMediumAllowedComponents, templateMediumAllowedComponents);
            }
        }
    }

    /// <summary>
    /// Virtual, so derived view models can copy more attributes or replace this set. Each call
    /// registers one template value against an item property. The as casts only choose which
    /// interface declares that property.
    /// </summary>
    protected virtual void SetAttributesOnItems()
    {
        SetMassEditValue(m => (m as IMediumItemViewModel).CommunicationFunctionEnabled, this.TemplateMedium.CommunicationFunctionEnabled);
        SetMassEditValue(m => (m as IMediumItemViewModel).StartDate, this.TemplateMedium.StartDate);
        SetMassEditValue(m => (m as IMediumItemViewModel).StartDateActive, this.TemplateMedium.StartDateActive);
        SetMassEditValue(m => (m as IMediumItemViewModel).EndDate, this.TemplateMedium.EndDate);
        SetMassEditValue(m => (m as IMediumItemViewModel).EndDateActive, this.TemplateMedium.EndDateActive);
        SetMassEditValue(m => (m as ITimeProfileItemViewModel).TimeProfileId, this.TemplateMedium.TimeProfileId);
        SetMassEditValue(m => (m as IMediumItemViewModel).DoesCollectEvents, this.TemplateMedium.DoesCollectEvents);
    }
}
}
