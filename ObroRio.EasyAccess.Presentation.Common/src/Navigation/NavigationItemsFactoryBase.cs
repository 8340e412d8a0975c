/*
 * Base for factories that build a navigation group and ribbon pages. It checks and keeps the
 * navigator and shell commands. Subclasses implement the two abstract Create methods and, inside
 * them, use helpers to navigate by view name, add the shared refresh, export and print ribbon
 * groups, and build a can-execute predicate from the navigator.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Ribbon;

namespace ObroRio.EasyAccess.Presentation.Common.Navigation
{
    public abstract class NavigationItemsFactoryBase : INavigationItemsFactory
    {
        private readonly INavigator navigator;
        protected readonly IShellCommands ShellCommands;

        /// <summary>
        /// Both arguments are required; a null one throws ArgumentNullException before any field is
        /// set.
        /// </summary>
        protected NavigationItemsFactoryBase(INavigator navigator, IShellCommands shellCommands)
        {
            if (navigator == null)
            {
                throw new ArgumentNullException("navigator");
            }

            if (shellCommands == null)
            {
                throw new ArgumentNullException("shellCommands");
            }

            this.navigator = navigator;
            this.ShellCommands = shellCommands;
        }

        public abstract NavigationItemViewModel CreateNavigationGroup();
        public abstract IEnumerable<RibbonPageViewModel> CreateRibbonPages();

        /// <summary>
        /// Takes object so it can serve as a command callback. A non-string argument throws
        /// InvalidCastException, while null passes through, and the navigator always gets null as
        /// its second argument.
        /// </summary>
        protected void NavigateToView(object viewName)
        {
            this.navigator.NavigateTo((string)viewName, null);
        }

        /// <summary>
        /// With defaults, the export group holds only XLS export and the print group only print
        /// preview. With every flag true, CSV import precedes XLS export, and the print group holds
        /// preview, report and matrix in that order.
        /// </summary>
        protected void AddCommonGroups(ObservableCollection<RibbonPageGroupViewModel> toGroups, bool showImport = false, bool showReport = false, bool showMatrix = false)
        {
            var refreshBtnGroup = new RibbonPageGroupViewModel(ObroRio.EasyAccess.Common.Localization.Presentation.Common.Ribbon.RibbonStrings.RefreshViewGroup);
            var exportBtnGroup = new RibbonPageGroupViewModel(ObroRio.EasyAccess.Common.Localization.Presentation.Common.Ribbon.RibbonStrings.ExportGridGroup);
            var printBtnGroup = new RibbonPageGroupViewModel(ObroRio.EasyAccess.Common.Localization.Presentation.Common.Ribbon.RibbonStrings.GridPrintPreviewGroup);

            refreshBtnGroup.Commands.Add(ShellCommands.RefreshViewCommand);
            if (showImport)
            {
                exportBtnGroup.Commands.Add(ShellCommands.ImportFromCsvCommand);
            }

            exportBtnGroup.Commands.Add(ShellCommands.ExportGridToXlsCommand);
            printBtnGroup.Commands.Add(ShellCommands.GridPrintPreviewCommand);
            if (showReport)
            {
                printBtnGroup.Commands.Add(ShellCommands.ShowReportCommand);
            }

            if (showMatrix)
            {
                printBtnGroup.Commands.Add(ShellCommands.PrintLockingplanMatrixCommand);
            }

            // Insert at 0 puts refresh ahead of any groups the caller already added, while export
            // and print are appended last.
            toGroups.Insert(0, refreshBtnGroup);
            toGroups.Add(exportBtnGroup);
            toGroups.Add(printBtnGroup);
        }

        protected Func<object, bool> CanNavigate()
        {
            // The argument is ignored, and IsNavigationValid is evaluated anew on each call.
            return m => this.navigator.IsNavigationValid();
        }
    }
}
