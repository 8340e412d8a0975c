/*
 * Contract for an object that exposes a floor plan view model and has two bool-returning methods
 * to switch edit mode, plus MvvmLight's Cleanup through ICleanup.
 */
using System.Diagnostics.CodeAnalysis;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Visualization;

namespace ObroRio.EasyAccess.Presentation.Visualization.ViewModels
{
    public interface IFloorPlanController : ICleanup
    {
         FloorPlanViewModel FloorplanViewModel
         {
             get;
         }

         bool EditModeOn();
         bool EditModeOff();
    }
}
