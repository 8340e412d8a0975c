/*
 * Supplies the visualization ribbon page, shown only when the license includes visualization and
 * the philosophy is Standard, Focus or FocusPro. The page holds a group with the
 * show-visualization command, followed by the common groups. Running that command sends a
 * ShowVisualizationMessage through the injected messenger. No navigation group is created.
 */
using System.Collections.Generic;

using GalaSoft.MvvmLight.Messaging;

using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common.Ribbon;
using ObroRio.EasyAccess.Common.Licensing;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Navigation;
using ObroRio.EasyAccess.Presentation.Common.Navigation.Filter;
using ObroRio.EasyAccess.Presentation.Common.Ribbon;

namespace ObroRio.EasyAccess.Presentation.Visualization
{
    public class VisualizationNavigationItems : NavigationItemsFactoryBase
    {
        private readonly IMessenger messenger;

        public VisualizationNavigationItems(INavigator navigator, IShellCommands shellCommands, IMessenger messenger) 
            : base(navigator, shellCommands)
        {
            this.messenger = messenger;
        }

        public override NavigationItemViewModel CreateNavigationGroup()
        {
            // Returns null, so no navigation group is built for visualization.
            return null;
        }

        public override IEnumerable<RibbonPageViewModel> CreateRibbonPages()
        {
            var page = new RibbonPageViewModel(RibbonStrings.VisualizationGroup, RibbonPageKey.VisualizationRibbonPage,new INavigationFilter[] {
                    new LicenseNavigationFilter(l=>l.IsVisualization),
                    new PhilosophyNavigationFilter(Philosophy.Standard, Philosophy.Focus, Philosophy.FocusPro)
            });
            var vizGroup = new RibbonPageGroupViewModel(RibbonStrings.VisualizationGroup);
            vizGroup.Commands.Add(ShellCommands.ShowVisualizationCommand);
            // Because the method is an iterator, this binding runs only when the pages are
            // enumerated, so the command cannot reach ShowVisualization until then.
            ShellCommands.ShowVisualizationCommand.RegisterCommand(new SimpleCommand(ShowVisualization, null));
            page.Groups.Add(vizGroup);
            AddCommonGroups(page.Groups, false, false, false);
            yield return page;
        }

        private void ShowVisualization()
        {
            messenger.Send(new ShowVisualizationMessage());
        }
    }
}
