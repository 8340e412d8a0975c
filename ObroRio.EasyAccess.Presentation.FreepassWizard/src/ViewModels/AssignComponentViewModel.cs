/*
 * Final FocusPro freepass wizard page, built on the electronic-component mass edit. On the first
 * visit it loads every electronic component of the current locking plan into the not-to-edit list.
 * On each visit it copies the time profile, calendar, freepass mode and date values that the
 * earlier steps left in the wizard store into the mass-edit fields and sets each field's mass-edit
 * flag. Leaving with Save validates the assigned rows and ends the edit, and CreateRequest makes
 * the save a FreepassWizardMutationRequest.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.ReadStore.Components.FocusPro;
using ObroRio.EasyAccess.Data.ReadStore.Freepass;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.Components;
using ObroRio.EasyAccess.Data.WriteStore.Freepass;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Wizard;
using ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.Common;
using ObroRio.EasyAccess.Presentation.Components.Validators.FocusPro;

namespace ObroRio.EasyAccess.Presentation.FreepassWizard.ViewModels
{
    /// <summary>
    /// Last wizard page: the components moved to the assign list get the time profile, calendar,
    /// freepass mode and dates chosen in the earlier steps; Save sends them as one freepass wizard
    /// mutation through the command bus.
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class AssignComponentViewModel : ElectronicComponentsMassEditViewModel<ElectronicComponentGridRowViewModel>, INavigationPage
    {
        private readonly IFreepassWizardQuery dataQuery;
        private readonly IFocusProElectronicComponentsMassEditValidator viewModelValidator;
        /// <summary>
        /// Set on the first NavigatingTo, so coming back to the page keeps the rows already
        /// assigned instead of reloading and resetting the selection collections.
        /// </summary>
        private bool isInitialize;

        public AssignComponentViewModel(IFreepassWizardQuery dataQuery, IFocusProElectronicComponentMassEditQuery massEditQuery,
            ICurrentUserManager userManager, IComponentsManager componentsManager, IUiServicesFacade uiServices, ICommandBus commandBus,
            IInfoBarService infoBarService, IPreventExitService preventExitService, IMessenger messenger,
            IFocusProElectronicComponentsMassEditValidator viewModelValidator)
            : base(massEditQuery, userManager, componentsManager, uiServices, commandBus, infoBarService, preventExitService, messenger)
        {
            this.dataQuery = dataQuery;
            this.viewModelValidator = viewModelValidator;
        }

        /// <summary>
        /// Only Save validates and saves; a row the chosen values make invalid keeps the wizard on
        /// this page.
        /// </summary>
        public bool NavigatingFrom(WizardContext context)
        {
            // Any other command leaves the page without validating or ending the edit.
            if (string.Equals(context.ExecutingCommand, WizardNavigationNames.Save))
            {
                // For example, three assigned rows with one failing Validate give invalidCount 1,
                // a warning with 1 filled in, and false.
                int invalidCount = ItemsToEdit.Count(item => !item.Validate());
                if (invalidCount > 0)
                {
                    InfoBar.SetWarning(string.Format(CommonStrings.SomeItemsAreNotValid, invalidCount));
                    return false;
                }

                // Reached only once every assigned row is valid.
                EndEdit();
            }

            return true;
        }

        /// <summary>
        /// The components are loaded on the first visit; the values of the earlier steps are set
        /// again on every visit, so going back and changing them reaches the assigned rows.
        /// </summary>
        public void NavigatingTo(WizardContext context, IWizardHost host)
        {
            if (!isInitialize)
            {
                isInitialize = true;
                // Called without awaiting; it is declared void here.
                LoadDataAsync();
            }

            ComponentTimeProfileMassEdit = true;
            // StoredValue returns the default when a key is absent, so a key the freepass mode
            // page removed for lack of a selection sets the field to null here.
            ComponentTimeProfileId = StoredValue<int?>(context, FreepassWizardStoreKeys.SelectedComponentTimeProfileId);
            CalendarMassEdit = true;
            CalendarId = StoredValue<int?>(context, FreepassWizardStoreKeys.SelectedCalendarId);
            FreePassModeMassEdit = true;
            FreePassModeId = StoredValue<int?>(context, FreepassWizardStoreKeys.SelectedFreePassModeId);
            StartDateMassEdit = true;
            StartDate = StoredValue<System.DateTime?>(context, FreepassWizardStoreKeys.StartDateId);
            // A missing active flag reads as false.
            StartDateActive = StoredValue<bool>(context, FreepassWizardStoreKeys.StartDateActiveId);
            EndDateMassEdit = true;
            EndDate = StoredValue<System.DateTime?>(context, FreepassWizardStoreKeys.EndDateId);
            EndDateActive = StoredValue<bool>(context, FreepassWizardStoreKeys.EndDateActiveId);

            // Turns the busy indicator off once the page is set up.
            MessengerInstance.Send(new UpdateBusyIndicatorState(false));
        }

        protected override ComponentMassEditRequest CreateRequest(int lockingplanId, string username, IEnumerable<IEntityModificationsPackage> modifiedEntities)
        {
            return new FreepassWizardMutationRequest(lockingplanId, username, modifiedEntities);
        }

        protected override void LoadDataAsync()
        {
            // Each row gets the FocusPro validator and the components manager's manipulator, and
            // the selection collections are reset only after ItemsNotToEdit is replaced.
            ItemsNotToEdit = new BindingList<ElectronicComponentGridRowViewModel>(dataQuery
                .GetAllElectronicComponents(UserManager.GetCurrentLockingplanId())
                .Select(component =>
                {
                    var row = new ElectronicComponentGridRowViewModel(viewModelValidator, ComponentsManager.ElectronicComponentManipulator);
                    row.SetMechatronic(component);
                    return row;
                })
                .ToList());
            ResetSelectedComponentCollections();
        }

        private static T StoredValue<T>(WizardContext context, string key)
        {
            object value;
            // The cast is not checked: a stored value of another type throws InvalidCastException,
            // while a stored boxed int or a null unboxes to int? without error.
            return context.Store.TryGetValue(key, out value) ? (T)value : default(T);
        }
    }
}
