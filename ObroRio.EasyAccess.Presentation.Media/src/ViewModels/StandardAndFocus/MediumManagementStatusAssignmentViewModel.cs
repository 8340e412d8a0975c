/*
 * Management-status handling for Standard and Focus media. Clearing options also switches off the
 * electronic-medium features. A medium set to Destroyed loses its person. A change from Lost to
 * Delivered unlocks an electronic medium by removing its access profiles and queuing a full
 * rewrite. Loading picks the full-details query that matches the medium's runtime type.
 */
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Media.ViewModels.Common;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.StandardAndFocus
{
    public abstract class MediumManagementStatusAssignmentViewModel : Common.MediumManagementStatusAssignmentViewModel
    {
        protected IMediaManagerStandardAndFocus MediaManagerStandardAndFocus { get; private set; }
        protected IComponentsManagerStandardAndFocus ComponentsManagerStandardAndFocus { get; private set; }
        
        protected MediumManagementStatusAssignmentViewModel(IMediaManagerStandardAndFocus mediaManagerStandardAndFocus,IComponentsManagerStandardAndFocus componentsManagerStandardAndFocus,IPeopleManager peopleManager, IJobManager jobManager, ILockingplanManager lockingplanManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices) : base(mediaManagerStandardAndFocus,componentsManagerStandardAndFocus, peopleManager, jobManager, lockingplanManager, unitOfWork, uiServices)
        {
            MediaManagerStandardAndFocus = mediaManagerStandardAndFocus;
            ComponentsManagerStandardAndFocus = componentsManagerStandardAndFocus;
        }


        protected override void ClearOptions()
        {
            base.ClearOptions();

            // Only StandardUseElectronicMedium entities have these flags reset; other types get
            // only the base clearing.
            var electronicmedium = this.Entity as StandardUseElectronicMedium;
            if (electronicmedium != null)
            {
                electronicmedium.HasCommunicationFunction = false;
                electronicmedium.StartDate.IsActive = false;
                electronicmedium.EndDate.IsActive = false;
                electronicmedium.DoesCollectBatteryStatus = false;
                electronicmedium.DoesCollectEvents = false;
            }
        }

        protected virtual void MediaOnUnlockingProcess()
        {
            // Access profiles are removed first. A FullRewriteModification for this electronic
            // medium's Id is then added to the job modifications.
            RemoveAccessProfiles();
            JobTriggeringHandler.JobModifications.Add(new FullRewriteModification(ModifiedEntityType.ElectronicMedium, this.Id));
        }

        protected override bool MediaOnStatusDestroyedBehavior()
        {
            // The base result is ignored: a destroyed medium always loses its person and this
            // always returns true.
            base.MediaOnStatusDestroyedBehavior();
            ClearPerson();
            return true;
        }

        protected override bool MediaOnStatusDeliveredBehavior()
        {
            // A false from the base stops here, and the unlocking step is skipped.
            if (!base.MediaOnStatusDeliveredBehavior())
            {
                return false;
            }

            // Only Lost to Delivered on an electronic medium unlocks it; for example, a change
            // from Destroyed to Delivered does not.
            if (this.OriginalMediumManagementStatusIdId == MediaManagementStatus.Lost && Entity is ElectronicMediumBase)
            {
                this.MediaOnUnlockingProcess();
            }
            return true;
        }

        protected override Medium LoadElectronicMedium(int id, Medium untyped)
        {
            // Checked before ElectronicMediumBase so that this type gets the Standard and Focus
            // full-details load. Any other type, or null, is returned exactly as passed in.
            if (untyped is StandardUseElectronicMedium)
            {
                untyped = MediaManagerStandardAndFocus.GetElectronicMediumFullDetailsForStandardAndFocus(id);
            }
            else if (untyped is ElectronicMediumBase)
            {
                untyped = MediaManagerStandardAndFocus.GetElectronicMediumFullDetails<ElectronicMediumBase>(id);
            }
            return untyped;
        }
    }
}
