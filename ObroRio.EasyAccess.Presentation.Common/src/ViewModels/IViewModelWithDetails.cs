/*
 * Lets a view-model expand, collapse and refresh detail rows in a DevExpress grid. Expanding needs
 * no arguments, and refreshing always reports completion through a callback.
 */
using System;
using DevExpress.Xpf.Grid;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public interface IViewModelWithDetails : IViewModelBase
    {
        bool IsExpanded { get; } 
        void RefreshExpandedDetails(Action doneCallback); 
        void ExpandDetails(RowAllowEventArgs args = null, Action doneCallback = null);
        void CollapseDetails(RowAllowEventArgs args);
    }
}
