/*
 * Builds the legend for the grid's help tooltip. Each detail loads an image through GlyphHelper
 * from a path and pairs it with a description, and the tooltip holds an ordered list of these
 * under a shared localized title.
 */
using System.Collections.Generic;
using System.Windows.Media;
using ObroRio.EasyAccess.Common.Localization.Presentation.AccessRights;
using ObroRio.EasyAccess.Presentation.Common.Helpers;

namespace ObroRio.EasyAccess.Presentation.AccessRights.ViewModels {
  public class HelpDetailViewModel {
    public HelpDetailViewModel(string imagePath, string description) {
      this.Image = GlyphHelper.GetGlyph(imagePath);
      this.Description = description;
    }

    public ImageSource Image { get; }

    public string Description { get; }
  }

  public class HelpToolTipViewModel {
    public HelpToolTipViewModel(params HelpDetailViewModel[] details) {
      // The array order given by the caller is the display order.
      this.Details = details;
    }

    public string Title => AccessRightStrings.HelpTooltipTitle;

    public IList<HelpDetailViewModel> Details { get; }
  }
}
