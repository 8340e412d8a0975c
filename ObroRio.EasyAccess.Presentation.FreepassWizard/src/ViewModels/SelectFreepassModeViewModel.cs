/*
 * FocusPro freepass wizard page that offers the freepass modes from the components manager, with
 * names localized from their key codes, plus start and end dates with their active flags.
 * SelectedFreePassModeId drives the host's Next button, and NavigatingFrom writes the choice to
 * the wizard store for the assign-component page to read. The host is known only after
 * NavigatingTo, which is why the setter checks it for null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Wizard;
using ObroRio.EasyAccess.Presentation.Components.ViewModels;
using FreepassModeNames = ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.FreepassMode.EnumNames;

namespace ObroRio.EasyAccess.Presentation.FreepassWizard.ViewModels
{
    /// <summary>
    /// Wizard page where the user picks the freepass mode and the start and end dates the
    /// components get; the choice is handed to the assign-component step through the store.
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class SelectFreepassModeViewModel : ObroRio.EasyAccess.Presentation.Common.ViewModels.ViewModelBase, INavigationPage
    {
        private int? selectedFreePassModeId;
        /// <summary>
        /// Null until the first NavigatingTo, then kept so that later selection changes can toggle
        /// Next.
        /// </summary>
        private IWizardHost wizardHost;

        public SelectFreepassModeViewModel(IComponentsManager componentsManager)
        {
            FreepassModes = componentsManager.GetFreepassModeIdsAndNames()
                .Select(mode => new FreepassModeItem { Id = mode.Key, Name = FreepassModeNames.ResourceManager.LocalizeKeyCode(mode.Value) })
                .ToList();
        }

        public IList<FreepassModeItem> FreepassModes { get; private set; }

        /// <summary>
        /// Next is enabled exactly while a mode is selected.
        /// </summary>
        public int? SelectedFreePassModeId
        {
            get { return selectedFreePassModeId; }
            set
            {
                selectedFreePassModeId = value;
                if (wizardHost != null)
                {
                    // Setting null disables Next, and picking any mode enables it.
                    wizardHost.NextEnabled = value != null;
                }

                RaisePropertyChanged(() => SelectedFreePassModeId);
            }
        }

        public DateTime? StartDate { get; set; }

        public bool StartDateActive { get; set; }

        public DateTime? EndDate { get; set; }

        public bool EndDateActive { get; set; }

        public bool NavigatingFrom(WizardContext context)
        {
            if (SelectedFreePassModeId != null)
            {
                // Removing the key when nothing is chosen keeps a mode from an earlier visit from
                // reaching the assign page.
                context.Store[FreepassWizardStoreKeys.SelectedFreePassModeId] = SelectedFreePassModeId.Value;
            }
            else
            {
                context.Store.Remove(FreepassWizardStoreKeys.SelectedFreePassModeId);
            }

            // Dates and flags are written on every exit, null dates included, so after each exit
            // the store matches this page's fields.
            context.Store[FreepassWizardStoreKeys.StartDateId] = StartDate;
            context.Store[FreepassWizardStoreKeys.StartDateActiveId] = StartDateActive;
            context.Store[FreepassWizardStoreKeys.EndDateId] = EndDate;
            context.Store[FreepassWizardStoreKeys.EndDateActiveId] = EndDateActive;
            // This page never blocks leaving.
            return true;
        }

        public void NavigatingTo(WizardContext context, IWizardHost host)
        {
            wizardHost = host;
            // Restores the Next state for a selection kept from an earlier visit, because the
            // setter had no host to update before this point.
            wizardHost.NextEnabled = SelectedFreePassModeId != null;
            MessengerInstance.Send(new UpdateBusyIndicatorState(false));
        }
    }
}
