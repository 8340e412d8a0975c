/*
 * View model for one entry of the navigation tree. It carries a display caption, an optional
 * command with the ribbon page it belongs to, bar and menu glyphs, and child entries that make up
 * a group. Visibility filtering comes from the base class, which every constructor feeds with
 * navigation filters. Overloads taking philosophies wrap them in a single
 * PhilosophyNavigationFilter. Overloads without a command leave Command null and RibbonPageKey at
 * its default value.
 */
using System.Collections.ObjectModel;
using System.Windows.Media;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Navigation.Filter;
using ObroRio.EasyAccess.Presentation.Common.Ribbon;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Common.Navigation
{
    public class NavigationItemViewModel : NavigationVisibilityAwareViewModelBase
    {
        private CommandViewModel command;

        private string caption;

        /// <summary>
        /// <see cref="Caption"/> null ise <see cref="Command"/>'in <see cref="CommandViewModel.Caption"/>'ı kullanılır.
        /// </summary>
        public string Caption
        {
            get
            {
                return this.caption ?? this.Command?.Caption;
            }

            // Only the explicit caption is stored, so setting null restores the fallback to the
            // command's caption.
            set { this.Set(() => this.Caption, ref this.caption, value); }
        }

        /// <summary>
        /// Starts as an empty collection, so a new item has non-null Children until a caller
        /// assigns null through the setter.
        /// </summary>
        private ObservableCollection<NavigationItemViewModel> children = new ObservableCollection<NavigationItemViewModel>();

        public ObservableCollection<NavigationItemViewModel> Children
        {
            get { return this.children; }

            set { this.children = value; }
        }

        /// <summary>
        /// Get-only; it is assigned only by the command-taking constructors.
        /// </summary>
        public RibbonPageKey RibbonPageKey { get; }

        public CommandViewModel Command
        {
            get { return this.command; }

            set { this.Set(() => this.Command, ref this.command, value); }
        }

        public ImageSource BarGlyph { get; set; }

        public ImageSource MenuGlyph { get; set; }

        /// <summary>
        /// Passes an empty Philosophy array, which binds to the Philosophy[] overload and so yields
        /// a PhilosophyNavigationFilter built from no philosophies.
        /// </summary>
        public NavigationItemViewModel(string name)
            : this(name, new Philosophy[0])
        {
        }

        public NavigationItemViewModel(string name, params Philosophy[] visibleInPhilosophies)
            : this(name, new PhilosophyNavigationFilter(visibleInPhilosophies))
        {
        }

        /// <summary>
        /// Final target of the command-less overloads. Name is assigned after the base constructor
        /// has received the filters.
        /// </summary>
        public NavigationItemViewModel(string name, params INavigationFilter[] filters)
            : base(filters)
        {
            this.Name = name;
        }

        public NavigationItemViewModel(string name, CommandViewModel command, RibbonPageKey ribbonPageKey)
            : this(name, command, ribbonPageKey, new Philosophy[0])
        {
        }

        public NavigationItemViewModel(string name, CommandViewModel command, RibbonPageKey ribbonPageKey, params Philosophy[] philosophies)
            : this(name, command, ribbonPageKey, new PhilosophyNavigationFilter(philosophies))
        {
        }

        /// <summary>
        /// Unlike the command-less overloads, this one rejects a null command. Items built through
        /// any of the three command overloads therefore have a Command at construction.
        /// </summary>
        public NavigationItemViewModel(string name, CommandViewModel command, RibbonPageKey ribbonPageKey, params INavigationFilter[] filters)
            : base(filters)
        {
            if (command == null)
            {
                throw new System.ArgumentNullException(nameof(command));
            }

            this.Name = name;
            this.Command = command;
            this.RibbonPageKey = ribbonPageKey;
        }

        /// <summary>
        /// Returns Name, not Caption.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
    }
}
