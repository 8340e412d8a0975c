/*
 * A ribbon group view model holding a glyph and a list of commands, with its own visibility
 * decided by the navigation filters passed to the base class. The constructors all end in the
 * filter overload: no extra arguments gives an empty filter array, and view names are wrapped in
 * one ViewNameNavigationFilter. Visibility updates and cleanup are passed on from the group to its
 * commands.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Presentation.Common.Navigation.Filter;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Common.Ribbon
{
	public class RibbonPageGroupViewModel : NavigationVisibilityAwareViewModelBase
	{
		private ImageSource glyph;
		/// <summary>
		/// Passing an empty filter array selects the filter overload directly rather than the
		/// view-name overload.
		/// </summary>
		public RibbonPageGroupViewModel(string name) : this(name, new INavigationFilter[0])
		{
		}

        public RibbonPageGroupViewModel(string name, params string[] viewNames) : this(name, new ViewNameNavigationFilter(viewNames))
        {
        }

        public RibbonPageGroupViewModel(string name, params INavigationFilter[] filters) : base(filters)
        {
            this.Commands = new ObservableCollection<ICommand>();
            this.Name = name;
        }

        public ObservableCollection<ICommand> Commands { get; private set; }

		public ImageSource Glyph
		{
			get { return this.glyph; }
			set { this.Set(() => this.Glyph, ref this.glyph, value); }
		}

		/// <summary>
		/// Commands are cleared before the base cleanup runs.
		/// </summary>
		public override void Cleanup()
		{
			this.Commands.Clear();
			base.Cleanup();
		}

		public override void UpdateVisibility(INavigationFilterContext context)
		{
			base.UpdateVisibility(context);
			// Commands that do not implement INavigationVisibilityAware are skipped, so their
			// visibility is left unchanged.
			this.Commands.OfType<INavigationVisibilityAware>().ForEach2(cmd => cmd.UpdateVisibility(context));
		}
	}
}
