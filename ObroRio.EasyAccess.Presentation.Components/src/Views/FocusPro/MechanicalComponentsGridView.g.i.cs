#pragma warning disable 1591

namespace ObroRio.EasyAccess.Presentation.Components.Views.FocusPro {
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;


    [ObroRio.EasyAccess.Common.Core.Philosophy.PhilosophySpecificAttribute(new Philosophy[] {
        Philosophy.FocusPro})]
    public sealed partial class MechanicalComponentsGridView : System.Windows.Controls.UserControl, ICanSaveMyLayout, ICanExportGrid, ICanPrintPreviewGrid, ICanPrintLockinplanMatrix, System.Windows.Markup.IComponentConnector {
        
        private const string ViewName = "Components.MechanicalComponentGrid";
        
        private const string GrdMechanicalMediaName = "Components.MechanicalComponentGrid.GrdMechanicalMedia";
        
        private readonly IGridLayoutPersister layoutPersister;
        
        private readonly IGridExporter gridExporter;
        
        private readonly IGridPrintPreview gridPrintPreview;
        
        private readonly IPrintLockingplanMatrix printLockingplanMatrix;
        
        #line 13 "..\..\..\..\views\focuspro\mechanicalcomponentsgridview.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DevExpress.Xpf.Grid.GridControl MechanicalComponentsGrid;
        
        #line default
        #line hidden
        
        #line 47 "..\..\..\..\views\focuspro\mechanicalcomponentsgridview.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DevExpress.Xpf.Grid.GridControl GrdMechanicalMedia;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;

        public MechanicalComponentsGridView(IGridLayoutPersister layoutPersister, IGridExporter gridExporter, IGridPrintPreview gridPrintPreview, IPrintLockingplanMatrix printLockingplanMatrix) {
            if ((null == layoutPersister)) {
                throw new System.ArgumentNullException("layoutPersister");
            }
            if ((null == gridExporter)) {
                throw new System.ArgumentNullException("gridExporter");
            }
            if ((null == gridPrintPreview)) {
                throw new System.ArgumentNullException("gridPrintPreview");
            }
            if ((null == printLockingplanMatrix)) {
                throw new System.ArgumentNullException("printLockingplanMatrix");
            }
            this.layoutPersister = layoutPersister;
            this.gridExporter = gridExporter;
            this.gridPrintPreview = gridPrintPreview;
            this.printLockingplanMatrix = printLockingplanMatrix;
            this.InitializeComponent();
            this.LoadLayout();
        }

        public void SaveLayout() {
            this.layoutPersister.SaveLayout(this.MechanicalComponentsGrid, ViewName);
            this.layoutPersister.SaveLayout(this.GrdMechanicalMedia, GrdMechanicalMediaName);
        }

        public void LoadLayout() {
            this.layoutPersister.LoadLayout(this.MechanicalComponentsGrid, ViewName);
            this.layoutPersister.LoadLayout(this.GrdMechanicalMedia, GrdMechanicalMediaName);
        }

        public void ExportToXls() {
            this.gridExporter.ExportToXls(this.MechanicalComponentsGrid);
        }

        public void PrintLockinplanMatrix() {
            this.printLockingplanMatrix.PrintLockinplanMatrix();
        }

        public void ShowPrintPreview() {
            this.gridPrintPreview.ShowPrintPreview(this.MechanicalComponentsGrid, System.Windows.Window.GetWindow(this.Parent));
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/ObroRio.EasyAccess.Presentation.Components;component/views/focuspro/mechanicalco" +
                    "mponentsgridview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\views\focuspro\mechanicalcomponentsgridview.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.MechanicalComponentsGrid = ((DevExpress.Xpf.Grid.GridControl)(target));
            return;
            case 2:
            this.GrdMechanicalMedia = ((DevExpress.Xpf.Grid.GridControl)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
