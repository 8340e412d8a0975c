/*
 * Builds the navigation tree and ribbon tab for the jobs area of the main shell, as a subclass of
 * NavigationItemsFactoryBase. CreateNavigationGroup creates one command per grid view and hangs
 * each one under a single group node. Each command is bound to the inherited NavigateToView and
 * CanNavigate, and each child is registered under RibbonPageKey.JobsRibbonPage. CreateRibbonPages
 * then builds that ribbon page for the same six view keys and attaches ShellCommands groups to the
 * views they belong to. The string view keys are the only link between the two methods, so both
 * must change together.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Licensing;
using ObroRio.EasyAccess.Presentation.Common;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Navigation;
using ObroRio.EasyAccess.Presentation.Common.Navigation.Filter;
using ObroRio.EasyAccess.Presentation.Common.Ribbon;
using System.Collections.Generic;
using DevicesNavigationStrings = ObroRio.EasyAccess.Common.Localization.Presentation.Devices.Navigation.NavigationStrings;
using JobsNavigationStrings = ObroRio.EasyAccess.Common.Localization.Presentation.Jobs.Navigation.NavigationStrings;
using TransactionsNavigationStrings = ObroRio.EasyAccess.Common.Localization.Presentation.Transactions.Navigation.NavigationStrings;
using AccessRightsNavigationStrings = ObroRio.EasyAccess.Common.Localization.Presentation.AccessRights.Navigation.NavigationStrings;
using JobsRibbonStrings = ObroRio.EasyAccess.Common.Localization.Presentation.Jobs.Ribbon.RibbonStrings;
using DevicesRibbonStrings = ObroRio.EasyAccess.Common.Localization.Presentation.Devices.Ribbon.RibbonStrings;

namespace ObroRio.EasyAccess.Presentation.Main.Navigation
{
    public class JobsNavigationItemsFactory : NavigationItemsFactoryBase
    {
        /// <summary>
        /// Both dependencies go to the base constructor unchanged, and this class adds no state of
        /// its own.
        /// </summary>
        public JobsNavigationItemsFactory(INavigator navigator, IShellCommands shellCommands) : base(navigator, shellCommands)
        {
        }

        /// <summary>
        /// Builds the jobs group node and its six children. The commands are created first because
        /// instances are shared: deviceListCommand is both the group's own Command and the
        /// DevicesGrid child's command, so the group and that child run the same command object.
        /// </summary>
        public override NavigationItemViewModel CreateNavigationGroup()
        {
            // Each CommandViewModel gets a localized caption, the NavigateToView handler and the
            // result of CanNavigate(), which is invoked here at construction and not later. The
            // small and large glyphs load the -16 and -32 image files.
            var elmCommand = new CommandViewModel(DevicesNavigationStrings.ElmListItem, NavigateToView, CanNavigate())
            {
                SmallGlyph = GlyphHelper.GetGlyph("/Images/elm-list-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/elm-list-32.png")
            };

            var deviceListCommand = new CommandViewModel(DevicesNavigationStrings.DevicesListItem, NavigateToView, CanNavigate())
            {
                SmallGlyph = GlyphHelper.GetGlyph("/Images/device-list-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/device-list-32.png")
            };

            var transferListCommand = new CommandViewModel(JobsNavigationStrings.JobsListItem, NavigateToView, CanNavigate())
            {
                SmallGlyph = GlyphHelper.GetGlyph("/Images/job-list-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/job-list-32.png")
            };

            var archivedTransferListCommand = new CommandViewModel(JobsNavigationStrings.JobsArchiveListItem, NavigateToView, CanNavigate())
            {
                SmallGlyph = GlyphHelper.GetGlyph("/Images/job-archive-list-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/job-archive-list-32.png")
            };

            var transactionListCommand = new CommandViewModel(TransactionsNavigationStrings.TransactionsListItem, NavigateToView, CanNavigate())
            {
                SmallGlyph = GlyphHelper.GetGlyph("/Images/transaction-list-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/transaction-list-32.png")
            };

            // The access rights item uses the generic image pair and not a dedicated one.
            var rightsListCommand = new CommandViewModel(AccessRightsNavigationStrings.AccessRightsListItem, NavigateToView, CanNavigate())
            {
                SmallGlyph = GlyphHelper.GetGlyph("/Images/generic-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/generic-32.png")
            };

            //NavigationGroup
            var navigationItemViewModel = new NavigationItemViewModel("DevicesGrid", new Philosophy[]
            {
                Philosophy.Standard, 
                Philosophy.Focus,
                Philosophy.FocusPro
            })
            {
                // The group's key "DevicesGrid" and its Command both match the first child added
                // below. The bar and menu glyphs load the -24 and -16 transfer images.
                Caption = JobsNavigationStrings.JobsGroup,
                Command = deviceListCommand,
                BarGlyph = GlyphHelper.GetGlyph("/Images/transfer-24.png"),
                MenuGlyph = GlyphHelper.GetGlyph("/Images/transfer-16.png")
            };

            //----> NavigationItem for DevicesGrid
            navigationItemViewModel.Children.Add(new NavigationItemViewModel("DevicesGrid", deviceListCommand, RibbonPageKey.JobsRibbonPage, new Philosophy[]
            {
                Philosophy.Standard,
                Philosophy.Focus,
                Philosophy.FocusPro
            }));
            //<---- Commands for DevicesGrid NavigationItem

            //----> NavigationItem for ElmGrid
            navigationItemViewModel.Children.Add(new NavigationItemViewModel("ElmGrid", elmCommand, RibbonPageKey.JobsRibbonPage, 
                new PhilosophyNavigationFilter(Philosophy.FocusPro), 
                new LicenseNavigationFilter(l => l.IsPro)));
            //<---- Commands for ElmGrid NavigationItem

            //----> NavigationItem for JobTransfers View
            navigationItemViewModel.Children.Add(new NavigationItemViewModel("JobTransfersGrid", transferListCommand, RibbonPageKey.JobsRibbonPage, new Philosophy[]
            {
                Philosophy.Standard,
                Philosophy.Focus,
                Philosophy.FocusPro
            }));

            // The archive item is listed for Standard, Focus and FocusPro like the other job
            // items. The ElmGrid item above differs: it gets a PhilosophyNavigationFilter for
            // FocusPro and a LicenseNavigationFilter on IsPro instead of a philosophy list.
            navigationItemViewModel.Children.Add(new NavigationItemViewModel("JobTransfersArchivedGrid", archivedTransferListCommand, RibbonPageKey.JobsRibbonPage, new Philosophy[]
            {
                Philosophy.Standard,
                Philosophy.Focus,
                Philosophy.FocusPro
            }));
            //<---- Commands for Transfers NavigationItems

            //----> NavigationItem for TransactionsView
            navigationItemViewModel.Children.Add(new NavigationItemViewModel("TransactionGrid", transactionListCommand, RibbonPageKey.JobsRibbonPage, new Philosophy[]
            {
                Philosophy.Standard,
                Philosophy.Focus,
                Philosophy.FocusPro
            }));

            // AccessRightsGrid is the only child built with neither a philosophy list nor filters,
            // so where it shows depends on that constructor overload's defaults.
            navigationItemViewModel.Children.Add(new NavigationItemViewModel("AccessRightsGrid", rightsListCommand, RibbonPageKey.JobsRibbonPage));
            //<---- Commands for TransactionsView NavigationItem

            return navigationItemViewModel;
        }

        /// <summary>
        /// This is an iterator, so nothing runs until the caller enumerates the result. Each
        /// enumeration builds a fresh page with fresh groups and yields exactly one page.
        /// </summary>
        public override IEnumerable<RibbonPageViewModel> CreateRibbonPages()
        {
            // This list holds the view keys registered under RibbonPageKey.JobsRibbonPage above. A key
            // renamed or added in CreateNavigationGroup has to change here too.
            var jobsPage = new RibbonPageViewModel(
                JobsRibbonStrings.JobsTab,
                RibbonPageKey.JobsRibbonPage,
                "DevicesGrid",
                "ElmGrid",
                "JobTransfersGrid",
                "JobTransfersArchivedGrid",
                "TransactionGrid",
                "AccessRightsGrid");

            // Each RibbonPageGroupViewModel names the view key it belongs to, taken from the
            // page's list above. DevicesGrid gets edit and delete plus the device and medium
            // transfer commands.
            var editGroup = new RibbonPageGroupViewModel(DevicesRibbonStrings.DevicesGroup, "DevicesGrid");
            editGroup.Commands.Add(ShellCommands.EditDeviceCommand);
            editGroup.Commands.Add(ShellCommands.DeleteDeviceCommand);
            editGroup.Commands.Add(ShellCommands.DeviceTransferCommand);
            editGroup.Commands.Add(ShellCommands.MediumTransferCommand);
            jobsPage.Groups.Add(editGroup);

            // TransactionGrid gets a single command, ShowAllTransactionsCommand.
            var transactionsGroup = new RibbonPageGroupViewModel(DevicesRibbonStrings.TransactionsGroup, "TransactionGrid");
            transactionsGroup.Commands.Add(ShellCommands.ShowAllTransactionsCommand);
            jobsPage.Groups.Add(transactionsGroup);

            // Groups are appended in the order devices, transactions, ElmGrid, jobs.
            // JobTransfersArchivedGrid and AccessRightsGrid get no group of their own.
            var elmGroup = new RibbonPageGroupViewModel(DevicesRibbonStrings.ElmGroup, "ElmGrid");
            elmGroup.Commands.Add(ShellCommands.AddElmCommand);
            elmGroup.Commands.Add(ShellCommands.EditElmCommand);
            elmGroup.Commands.Add(ShellCommands.DeleteElmCommand);
            elmGroup.Commands.Add(ShellCommands.EditKillMediaListCommand);
            jobsPage.Groups.Add(elmGroup);

            // Only RevertJobCommand is bound to JobTransfersGrid, and the archive grid has none.
            var jobGroup = new RibbonPageGroupViewModel(DevicesRibbonStrings.RevertJobGroup, "JobTransfersGrid");
            jobGroup.Commands.Add(ShellCommands.RevertJobCommand);
            jobsPage.Groups.Add(jobGroup);

            // The common groups go after the four view groups, with all three flags false. Unlike
            // the time page, this page adds no print preview group of its own.
            AddCommonGroups(jobsPage.Groups, false, false, false);

            // Yields the single page, after which the iterator ends.
            yield return jobsPage;
        }
    }
}
