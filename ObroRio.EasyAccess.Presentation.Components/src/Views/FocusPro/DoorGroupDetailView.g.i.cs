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
    public sealed partial class DoorGroupDetailView : System.Windows.Controls.UserControl, ICanSaveMyLayout, System.Windows.Markup.IComponentConnector {
        
        private const string GrdAssignedElectronicComponentLeft = "Components.DoorGroupDetail.GrdAssignedElectronicComponent";
        
        private const string GrdUnAssignedElectronicComponentRight = "Components.DoorGroupDetail.GrdUnAssignedElectronicComponent";
        
        private readonly IGridLayoutPersister layoutPersister;
        
        #line 13 "..\..\..\..\views\focuspro\doorgroupdetailview.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DevExpress.Xpf.Grid.GridControl GrdAssignedElectronicComponent;
        
        #line default
        #line hidden
        
        #line 36 "..\..\..\..\views\focuspro\doorgroupdetailview.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DevExpress.Xpf.Grid.GridControl GrdUnAssignedElectronicComponent;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;

        public void SaveLayout() {
            this.layoutPersister.SaveLayout(this.GrdAssignedElectronicComponent, GrdAssignedElectronicComponentLeft);
            this.layoutPersister.SaveLayout(this.GrdUnAssignedElectronicComponent, GrdUnAssignedElectronicComponentRight);
        }

        public void LoadLayout() {
            this.layoutPersister.LoadLayout(this.GrdAssignedElectronicComponent, GrdAssignedElectronicComponentLeft);
            this.layoutPersister.LoadLayout(this.GrdUnAssignedElectronicComponent, GrdUnAssignedElectronicComponentRight);
        }

        public DoorGroupDetailView(IGridLayoutPersister layoutPersister) {
            if ((null == layoutPersister)) {
                throw new System.ArgumentNullException("layoutPersister");
            }
            this.InitializeComponent();
            this.layoutPersister = layoutPersister;
            this.LoadLayout();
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
            System.Uri resourceLocater = new System.Uri("/ObroRio.EasyAccess.Presentation.Components;component/views/focuspro/doorgroupd" +
                    "etailview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\views\focuspro\doorgroupdetailview.xaml"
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
            this.GrdAssignedElectronicComponent = ((DevExpress.Xpf.Grid.GridControl)(target));
            return;
            case 2:
            this.GrdUnAssignedElectronicComponent = ((DevExpress.Xpf.Grid.GridControl)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
