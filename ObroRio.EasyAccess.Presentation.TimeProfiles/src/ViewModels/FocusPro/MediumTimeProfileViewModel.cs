/*
 * Keeps the locking plan's access profiles in step with a medium time profile's block size while
 * that profile is edited. Loading records the starting size and wraps the profile's access
 * profiles for display. Validation measures the size change and checks every linked access profile
 * against it. Ending the edit applies that change to them, and cancelling reverts them. Validation
 * must run before the edit ends, because only validation sets the change.
 */
using System.Collections.ObjectModel;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels.FocusPro
{
  [PhilosophySpecific(Philosophy.FocusPro, Philosophy.Foreign)]
  public class MediumTimeProfileViewModel : Presentation.TimeProfiles.ViewModels.MediumTimeProfileViewModel
  {
    private readonly ICurrentUserManager currentUserManager;

    /// <summary>
    /// Size change found by the last OnValidate and reused by OnEndEdit; it stays 0 until
    /// validation has run.
    /// </summary>
    private int diffSize;
    /// <summary>
    /// Block size once details finished loading, the baseline for diffSize.
    /// </summary>
    private int originalSize;

    public MediumTimeProfileViewModel(IMediaManager mediaManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices, IAccessProfileManager accessProfileManager, IJobManager jobManager, ICurrentUserManager currentUserManager, ViewModelParameters viewModelParameters = null)
      : base(mediaManager, unitOfWork, uiServices, accessProfileManager, jobManager, currentUserManager, viewModelParameters)
    {
      this.currentUserManager = currentUserManager;
    }

    public ObservableCollection<AccessProfileItemWithLazyLoad> AccessProfiles { get; private set; }

    protected override void OnLoadAllDetailsFinished()
    {
      this.originalSize = AccessProfileManager.CalculateMediumTimeProfileBlockSize(Entity);
      this.RaisePropertyChanged(() => AccessProfiles);
    }

    /// <summary>
    /// AccessProfiles is left as it was when the entity has no access profile collection; the new
    /// list is announced later, in OnLoadAllDetailsFinished.
    /// </summary>
    protected override void OnLoadMissingDetails()
    {
      var accessProfiles = Entity.AccessProfiles;
      if (accessProfiles != null)
      {
        var accessProfilesList = accessProfiles.Select(ap => new AccessProfileItemWithLazyLoad(ap, UiServices, AccessProfileManager, MediaManager, this.currentUserManager));
        AccessProfiles = new ObservableCollection<AccessProfileItemWithLazyLoad>(accessProfilesList);
      }
    }

    protected override void OnValidate()
    {
      base.OnValidate();

      // For example, a start size of 120 and a current size of 150 give 30, and a shrink gives a
      // negative value.
      this.diffSize = AccessProfileManager.CalculateMediumTimeProfileBlockSize(Entity) - this.originalSize;

      // Linked profiles are the locking plan's profiles whose MediumTimeProfileId equals this Id;
      // the size errors of each one are added to the shared error stack.
      foreach (var accessProfile in AccessProfileManager.GetAllForLockingPlan().Where(ap => ap.MediumTimeProfileId == Id).ToList())
      {
        foreach (var error in AccessProfileManager.ValidateAccessProfileSize(accessProfile, this.diffSize).EntityValidationErrors)
        {
          ErrorStack.EntityValidationErrors.Add(error);
        }
      }
    }

    protected override void OnEndEdit()
    {
      base.OnEndEdit();

      foreach (var accessProfile in AccessProfileManager.GetAllForLockingPlan().Where(ap => ap.MediumTimeProfileId == Id).ToList())
      {
        // With diffSize 30, a profile with TimeProfileSize 40 and BlockSize 200 ends with 70 and
        // 230.
        accessProfile.TimeProfileSize += this.diffSize;
        accessProfile.BlockSize += this.diffSize;
        AccessProfileManager.SetInfluencedMediaSizes(accessProfile, this.diffSize);
        UnitOfWork.SetEntityPropertyModified<AccessProfile, int?>(accessProfile, p => p.MediumTimeProfileId);
      }
    }

    protected override void OnCancelEdit()
    {
      base.OnCancelEdit();

      foreach (var accessProfile in AccessProfileManager.GetAllForLockingPlan().Where(ap => ap.MediumTimeProfileId == Id).ToList())
      {
        AccessProfileManager.RevertChanges(accessProfile);
      }
    }

    protected override MediumTimeProfile CreateEmptyEntity()
    {
      // A new entity starts with an empty TimeZones collection rather than null.
      var entity = new FocusProMediumTimeProfile();
      entity.TimeZones = new Collection<TimeZone>();
      return entity;
    }
  }
}
