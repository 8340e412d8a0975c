/*
 * Base for grid row view models whose rows can expand to show details. ExpandDetails and
 * CollapseDetails answer the grid's RowAllowEventArgs. While IsBusy is set, both refuse through
 * ExpandHelper; otherwise they mark the args allowed and handled. Expanding sets IsBusy, awaits
 * the subclass's LoadDetailsAsync, clears IsBusy, marks the row expanded and then calls the
 * optional callback. Subclasses supply detail loading, refreshing of expanded details and
 * refreshing of the row itself.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Grid;
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
  public abstract class ComponentGridRowViewModelBase : ObroRio.EasyAccess.Presentation.Common.ViewModels.ViewModelBase, IViewModelWithDetails, IEntityViewModel
  {
    public int Id { get; set; }

    /// <summary>
    /// Fixed at false for every row of this kind.
    /// </summary>
    public bool IsNew
    {
      get { return false; }
    }

    public bool IsEmpty
    {
      get { return false; }
    }

    public bool IsExpanded { get; set; }

    protected abstract Task LoadDetailsAsync();

    protected virtual void OnCollapseDetails(RowAllowEventArgs args) {}

    protected virtual void OnExpandDetails(RowAllowEventArgs args) {}

    /// <summary>
    /// An empty property name tells WPF bindings that all properties changed, so every bound cell
    /// of the row reads its value again.
    /// </summary>
    public void RaisePropertyChanged()
    {
      RaisePropertyChanged(string.Empty);
    }

    public async void ExpandDetails(RowAllowEventArgs args, Action doneCallback = null)
    {
      // Refusing while a load runs keeps a second expand from starting an overlapping
      // LoadDetailsAsync.
      if(IsBusy)
      {
        ExpandHelper.RefuseExpandAction(args, doneCallback);
        return;
      }

      IsBusy = true;
      // These are set before the await because an async void method returns to the grid at its
      // first await, and the grid reads the args then.
      args.Allow = true;
      args.Handled = true;
      await LoadDetailsAsync();
      IsBusy = false;
      // The row counts as expanded only once its details have loaded.
      IsExpanded = true;

      if(doneCallback != null)
      {
        doneCallback();
      }
    }

    public void CollapseDetails(RowAllowEventArgs args)
    {
      if(IsBusy)
      {
        ExpandHelper.RefuseExpandAction(args);
        return;
      }

      IsExpanded = false;
      args.Allow = true;
      args.Handled = true;
    }

    public abstract void RefreshExpandedDetails(System.Action doneCallback = null);

    public abstract Task RefreshRowAsync();
  }
}
