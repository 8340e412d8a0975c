#pragma warning disable 1591

namespace ObroRio.EasyAccess.Presentation.Components.Views.FocusPro {
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;
    using ObroRio.EasyAccess.Presentation.CustomControls;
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
    public sealed partial class ElectronicComponentsDetailView : System.Windows.Controls.UserControl, ICanSaveMyLayout, System.Windows.Markup.IComponentConnector {
        
        private const string GridNameAssignDoorGroupsLeft = "Components.ElectronicComponentsDetail.GrdAuthorizedComponents";
        
        private const string GridNameAssignDoorGroupsRight = "Components.ElectronicComponentsDetail.GrdUnAssignedDoorGroup";
        
        private const string GridNameGrdBlacklistedMediaLeft = "Components.ElectronicComponentsDetail.GrdBlacklistedMedia";
        
        private const string GridNameGrdBlacklistedMediaRight = "Components.ElectronicComponentsDetail.GrdAllMedia";
        
        private readonly IGridLayoutPersister layoutPersister;
        
        #line 15 "..\..\..\..\views\focuspro\electroniccomponentsdetailview.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal ElectronicComponentsDetailView DetailView;
        
        #line default
        #line hidden
        
        #line 31 "..\..\..\..\views\focuspro\electroniccomponentsdetailview.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.GroupBox EntryPoint;
        
        #line default
        #line hidden
        
        #line 50 "..\..\..\..\views\focuspro\electroniccomponentsdetailview.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DevExpress.Xpf.Core.DXTabControl TabControl;
        
        #line default
        #line hidden
        
        #line 60 "..\..\..\..\views\focuspro\electroniccomponentsdetailview.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DevExpress.Xpf.Core.DXTabItem DoorGroup;
        
        #line default
        #line hidden
        
        #line 64 "..\..\..\..\views\focuspro\electroniccomponentsdetailview.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DevExpress.Xpf.Grid.GridControl GrdAssignedDoorGroup;
        
        #line default
        #line hidden
        
        #line 72 "..\..\..\..\views\focuspro\electroniccomponentsdetailview.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DevExpress.Xpf.Grid.GridControl GrdUnAssignedDoorGroup;
        
        #line default
        #line hidden
        
        #line 113 "..\..\..\..\views\focuspro\electroniccomponentsdetailview.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DevExpress.Xpf.Core.DXTabItem BlockedMedia;
        
        #line default
        #line hidden
        
        #line 117 "..\..\..\..\views\focuspro\electroniccomponentsdetailview.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DevExpress.Xpf.Grid.GridControl GrdBlacklistedMedia;
        
        #line default
        #line hidden
        
        #line 167 "..\..\..\..\views\focuspro\electroniccomponentsdetailview.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DevExpress.Xpf.Grid.GridControl GrdAllMedia;
        
        #line default
        #line hidden
        
        #line 243 "..\..\..\..\views\focuspro\electroniccomponentsdetailview.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DevExpress.Xpf.Editors.ComboBoxEdit ComponentTimeProfileComboBox;
        
        #line default
        #line hidden
        
        #line 255 "..\..\..\..\views\focuspro\electroniccomponentsdetailview.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal ObroRio.EasyAccess.Presentation.CustomControls.Switch StartDateSwitch;
        
        #line default
        #line hidden
        
        #line 261 "..\..\..\..\views\focuspro\electroniccomponentsdetailview.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal ObroRio.EasyAccess.Presentation.CustomControls.Switch EndDateSwitch;
        
        #line default
        #line hidden
        
        #line 267 "..\..\..\..\views\focuspro\electroniccomponentsdetailview.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DevExpress.Xpf.Editors.ComboBoxEdit CalendarComboBox;
        
        #line default
        #line hidden
        
        #line 278 "..\..\..\..\views\focuspro\electroniccomponentsdetailview.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal ObroRio.EasyAccess.Presentation.CustomControls.Switch VisualSignalingSwitch;
        
        #line default
        #line hidden
        
        #line 284 "..\..\..\..\views\focuspro\electroniccomponentsdetailview.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal ObroRio.EasyAccess.Presentation.CustomControls.Switch SoundSignalingSwitch;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;

        public void SaveLayout() {
            this.layoutPersister.SaveLayout(this.GrdAssignedDoorGroup, GridNameAssignDoorGroupsLeft);
            this.layoutPersister.SaveLayout(this.GrdUnAssignedDoorGroup, GridNameAssignDoorGroupsRight);
            this.layoutPersister.SaveLayout(this.GrdBlacklistedMedia, GridNameGrdBlacklistedMediaLeft);
            this.layoutPersister.SaveLayout(this.GrdAllMedia, GridNameGrdBlacklistedMediaRight);
        }

        public void LoadLayout() {
            this.layoutPersister.LoadLayout(this.GrdAssignedDoorGroup, GridNameAssignDoorGroupsLeft);
            this.layoutPersister.LoadLayout(this.GrdUnAssignedDoorGroup, GridNameAssignDoorGroupsRight);
            this.layoutPersister.LoadLayout(this.GrdBlacklistedMedia, GridNameGrdBlacklistedMediaLeft);
            this.layoutPersister.LoadLayout(this.GrdAllMedia, GridNameGrdBlacklistedMediaRight);
        }

        public ElectronicComponentsDetailView(IGridLayoutPersister layoutPersister) {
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
            System.Uri resourceLocater = new System.Uri("/ObroRio.EasyAccess.Presentation.Components;component/views/focuspro/electroniccom" +
                    "ponentsdetailview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\views\focuspro\electroniccomponentsdetailview.xaml"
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
            this.DetailView = ((ElectronicComponentsDetailView)(target));
            return;
            case 2:
            this.EntryPoint = ((System.Windows.Controls.GroupBox)(target));
            return;
            case 3:
            this.TabControl = ((DevExpress.Xpf.Core.DXTabControl)(target));
            return;
            case 4:
            this.DoorGroup = ((DevExpress.Xpf.Core.DXTabItem)(target));
            return;
            case 5:
            this.GrdAssignedDoorGroup = ((DevExpress.Xpf.Grid.GridControl)(target));
            return;
            case 6:
            this.GrdUnAssignedDoorGroup = ((DevExpress.Xpf.Grid.GridControl)(target));
            return;
            case 7:
            this.BlockedMedia = ((DevExpress.Xpf.Core.DXTabItem)(target));
            return;
            case 8:
            this.GrdBlacklistedMedia = ((DevExpress.Xpf.Grid.GridControl)(target));
            return;
            case 9:
            this.GrdAllMedia = ((DevExpress.Xpf.Grid.GridControl)(target));
            return;
            case 10:
            this.ComponentTimeProfileComboBox = ((DevExpress.Xpf.Editors.ComboBoxEdit)(target));
            return;
            case 11:
            this.StartDateSwitch = ((ObroRio.EasyAccess.Presentation.CustomControls.Switch)(target));
            return;
            case 12:
            this.EndDateSwitch = ((ObroRio.EasyAccess.Presentation.CustomControls.Switch)(target));
            return;
            case 13:
            this.CalendarComboBox = ((DevExpress.Xpf.Editors.ComboBoxEdit)(target));
            return;
            case 14:
            this.VisualSignalingSwitch = ((ObroRio.EasyAccess.Presentation.CustomControls.Switch)(target));
            return;
            case 15:
            this.SoundSignalingSwitch = ((ObroRio.EasyAccess.Presentation.CustomControls.Switch)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
