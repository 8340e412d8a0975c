/*
 * A ribbon page view model identified by a RibbonPageKey, owning a list of group view models and a
 * selection flag. Its visibility comes from the navigation filters given to the base class, and
 * UpdateVisibility passes the same context down to every group. Cleanup runs each group's cleanup
 * before clearing the list and then cleaning up the page itself. Every constructor chains into the
 * filter overload, which rejects a null name.
 */
namespace ObroRio.EasyAccess.Presentation.Common.Ribbon
{
    using System;
    using System.Collections.ObjectModel;

    using GalleTec.Utility.Core.Collections;
    using ObroRio.EasyAccess.Presentation.Common.Navigation.Filter;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    public class RibbonPageViewModel : NavigationVisibilityAwareViewModelBase
	{
		private bool isSelected;

		public RibbonPageKey Key { get; }

		public ObservableCollection<RibbonPageGroupViewModel> Groups { get; }

		public bool IsSelected
		{
			get { return this.isSelected; }
			// Raises PropertyChanged on every set, even when the value does not change.
			set
			{
				this.isSelected = value;
				this.RaisePropertyChanged(() => this.IsSelected);
			}
		}

        /// <summary>
        /// An empty view-name array still builds a ViewNameNavigationFilter, just one with no
        /// names.
        /// </summary>
        public RibbonPageViewModel(string name, RibbonPageKey key) : this(name, key, new string[0])
        {
        }

        public RibbonPageViewModel(string name, RibbonPageKey key, params string[] viewNames)
            : this(name, key, new ViewNameNavigationFilter(viewNames))
        {           
        }

        public RibbonPageViewModel(string name, RibbonPageKey key, params INavigationFilter[] filters) : base(filters)
        {
            // Because the other constructors chain here, this check covers all three.
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            this.Name = name;
            this.Key = key;

            this.Groups = new ObservableCollection<RibbonPageGroupViewModel>();
        }

		public override void Cleanup()
		{
			// Each group is cleaned up before the collection is cleared, so groups release their
			// commands first.
			foreach (var ribbonPageGroupViewModel in this.Groups)
			{
				ribbonPageGroupViewModel.Cleanup();
			}

			this.Groups.Clear();
			base.Cleanup();
		}

		public override void UpdateVisibility(INavigationFilterContext context)
		{
			base.UpdateVisibility(context);
			this.Groups.ForEach2(g => g.UpdateVisibility(context));
		}
	}
}
