/*
 * Lists the electronic media returned for a Standard or Focus medium time profile, once the shared
 * details have loaded. The media list is built in OnLoadMissingDetails, replaced as a whole, and
 * announced to bindings in LoadMissingDetailsFinished. New profiles start from a StandardAndFocus
 * entity with an empty time zone collection.
 */
using System.Collections.ObjectModel;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.Model.TimeProfiles.StandardAndFocus;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels.StandardAndFocus
{
  [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
  public class MediumTimeProfileViewModel : Presentation.TimeProfiles.ViewModels.MediumTimeProfileViewModel
  {
    private readonly ICurrentUserManager currentUserManager;

    public MediumTimeProfileViewModel(IMediaManager mediaManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices, IAccessProfileManager accessProfileManager, IJobManager jobManager, ICurrentUserManager currentUserManager, ViewModelParameters viewModelParameters = null)
      : base(mediaManager, unitOfWork, uiServices, accessProfileManager, jobManager, currentUserManager, viewModelParameters)
    {
      this.currentUserManager = currentUserManager;
      // Starts empty so that bindings have a collection before the details load.
      MediaWithTimeProfile = new ObservableCollection<MediumItemViewModel>();
    }

    public ObservableCollection<MediumItemViewModel> MediaWithTimeProfile { get; private set; }

    protected override void OnLoadMissingDetails()
    {
      base.OnLoadMissingDetails();

      // Of the media returned for this profile's Id, only those whose article key type id is 2 or
      // 3 are kept.
      var standardAndFocusMedia = this.MediaManager.GetAllElectronicMediaForTimeProfile(Id)
        .Where(m => m.Article.KeyTypeId == 2 || m.Article.KeyTypeId == 3)
        .ToList();

      // The Select is lazy; it runs when the collection constructor below enumerates it, creating
      // one item per kept medium.
      var mediumItemViewModels = standardAndFocusMedia.Select(m => new MediumItemViewModel(m, this.MediaManager));

      // Runs off the UI thread, so the property is replaced here, not filled, and its change is
      // raised in LoadMissingDetailsFinished on the UI thread.
      MediaWithTimeProfile = new ObservableCollection<MediumItemViewModel>(mediumItemViewModels);
    }

    protected override void LoadMissingDetailsFinished()
    {
      base.LoadMissingDetailsFinished();
      // Raised after the base step finishes, so that the view picks up the replaced collection.
      RaisePropertyChanged(() => MediaWithTimeProfile);
    }

    protected override MediumTimeProfile CreateEmptyEntity()
    {
      // A new entity starts with an empty TimeZones collection rather than null.
      var entity = new StandardAndFocusMediumTimeProfile();
      entity.TimeZones = new Collection<TimeZone>();
      return entity;
    }
  }
}
