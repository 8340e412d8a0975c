#pragma warning disable 1591

namespace ObroRio.EasyAccess.Presentation.Components.Views.Focus {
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
        Philosophy.Focus})]
    public sealed partial class ElectronicComponentsDetailView : System.Windows.Controls.UserControl, ICanSaveMyLayout, System.Windows.Markup.IComponentConnector {
        
        private const string GrdAllowedMediaLeft = "Components.ElectronicComponentsDetail.GrdAllowedMedia";
        
        private const string GrdAllAvailableMediaRight = "Components.ElectronicComponentsDetail.GrdAllAvailableMedia";
        
        private const string GrdBlacklistedMediaLeft = "Components.ElectronicComponentsDetail.GrdBlacklistedMedia";
        
        private const string GrdAllMediaRight = "Components.ElectronicComponentsDetail.GrdAllMedia";
        
        private readonly IGridLayoutPersister layoutPersister;
        
        #line 15 "..\..\..\..\Views\Focus\ElectronicComponentsDetailView.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.GroupBox EntryPoint;
        
        #line default
        #line hidden
        
        #line 31 "..\..\..\..\Views\Focus\ElectronicComponentsDetailView.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DevExpress.Xpf.Core.DXTabControl TabControl;
        
        #line default
        #line hidden
        
        #line 41 "..\..\..\..\Views\Focus\ElectronicComponentsDetailView.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DevExpress.Xpf.Grid.GridControl GrdAllowedMedia;
        
        #line default
        #line hidden
        
        #line 85 "..\..\..\..\Views\Focus\ElectronicComponentsDetailView.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DevExpress.Xpf.Grid.GridControl GrdAllAvailableMedia;
        
        #line default
        #line hidden
        
        #line 175 "..\..\..\..\Views\Focus\ElectronicComponentsDetailView.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DevExpress.Xpf.Core.DXTabItem BlockedMedia;
        
        #line default
        #line hidden
        
        #line 181 "..\..\..\..\Views\Focus\ElectronicComponentsDetailView.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DevExpress.Xpf.Grid.GridControl GrdBlacklistedMedia;
        
        #line default
        #line hidden
        
        #line 227 "..\..\..\..\Views\Focus\ElectronicComponentsDetailView.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DevExpress.Xpf.Grid.GridControl GrdAllMedia;
        
        #line default
        #line hidden
        
        #line 300 "..\..\..\..\Views\Focus\ElectronicComponentsDetailView.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DevExpress.Xpf.Editors.ComboBoxEdit ComponentTimeProfileComboBox;
        
        #line default
        #line hidden
        
        #line 312 "..\..\..\..\Views\Focus\ElectronicComponentsDetailView.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal ObroRio.EasyAccess.Presentation.CustomControls.Switch StartDateSwitch;
        
        #line default
        #line hidden
        
        #line 318 "..\..\..\..\Views\Focus\ElectronicComponentsDetailView.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal ObroRio.EasyAccess.Presentation.CustomControls.Switch EndDateSwitch;
        
        #line default
        #line hidden
        
        #line 324 "..\..\..\..\Views\Focus\ElectronicComponentsDetailView.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal DevExpress.Xpf.Editors.ComboBoxEdit CalendarComboBox;
        
        #line default
        #line hidden
        
        #line 333 "..\..\..\..\Views\Focus\ElectronicComponentsDetailView.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal ObroRio.EasyAccess.Presentation.CustomControls.Switch OperationModeLedSwitch;
        
        #line default
        #line hidden
        
        #line 339 "..\..\..\..\Views\Focus\ElectronicComponentsDetailView.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal ObroRio.EasyAccess.Presentation.CustomControls.Switch CylinderCodeListOnMediumSwitch;
        
        #line default
        #line hidden
        
        #line 345 "..\..\..\..\Views\Focus\ElectronicComponentsDetailView.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal ObroRio.EasyAccess.Presentation.CustomControls.Switch WriteTransactionOnMediumSwitch;
        
        #line default
        #line hidden
        
        #line 351 "..\..\..\..\Views\Focus\ElectronicComponentsDetailView.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal ObroRio.EasyAccess.Presentation.CustomControls.Switch CollectBatteryStatusSwitch;
        
        #line default
        #line hidden
        
        #line 357 "..\..\..\..\Views\Focus\ElectronicComponentsDetailView.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal ObroRio.EasyAccess.Presentation.CustomControls.Switch CollectTransactionsSwitch;
        
        #line default
        #line hidden
        
        #line 363 "..\..\..\..\Views\Focus\ElectronicComponentsDetailView.xaml"
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal ObroRio.EasyAccess.Presentation.CustomControls.Switch AllowAccessOnErrorSwitch;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;

        public void SaveLayout() {
            this.layoutPersister.SaveLayout(this.GrdAllowedMedia, GrdAllowedMediaLeft);
            this.layoutPersister.SaveLayout(this.GrdAllAvailableMedia, GrdAllAvailableMediaRight);
            this.layoutPersister.SaveLayout(this.GrdBlacklistedMedia, GrdBlacklistedMediaLeft);
            this.layoutPersister.SaveLayout(this.GrdAllMedia, GrdAllMediaRight);
        }

        public void LoadLayout() {
            this.layoutPersister.LoadLayout(this.GrdAllowedMedia, GrdAllowedMediaLeft);
            this.layoutPersister.LoadLayout(this.GrdAllAvailableMedia, GrdAllAvailableMediaRight);
            this.layoutPersister.LoadLayout(this.GrdBlacklistedMedia, GrdBlacklistedMediaLeft);
            this.layoutPersister.LoadLayout(this.GrdAllMedia, GrdAllMediaRight);
        }

        public ElectronicComponentsDetailView(IGridLayoutPersister layoutPersister) {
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
            System.Uri resourceLocater = new System.Uri("/ObroRio.EasyAccess.Presentation.Components;component/views/focus/electroniccom" +
                    "ponentsdetailview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\Views\Focus\ElectronicComponentsDetailView.xaml"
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
            this.EntryPoint = ((System.Windows.Controls.GroupBox)(target));
            return;
            case 2:
            this.TabControl = ((DevExpress.Xpf.Core.DXTabControl)(target));
            return;
            case 3:
            this.GrdAllowedMedia = ((DevExpress.Xpf.Grid.GridControl)(target));
            return;
            case 4:
            this.GrdAllAvailableMedia = ((DevExpress.Xpf.Grid.GridControl)(target));
            return;
            case 5:
            this.BlockedMedia = ((DevExpress.Xpf.Core.DXTabItem)(target));
            return;
            case 6:
            this.GrdBlacklistedMedia = ((DevExpress.Xpf.Grid.GridControl)(target));
            return;
            case 7:
            this.GrdAllMedia = ((DevExpress.Xpf.Grid.GridControl)(target));
            return;
            case 8:
            this.ComponentTimeProfileComboBox = ((DevExpress.Xpf.Editors.ComboBoxEdit)(target));
            return;
            case 9:
            this.StartDateSwitch = ((ObroRio.EasyAccess.Presentation.CustomControls.Switch)(target));
            return;
            case 10:
            this.EndDateSwitch = ((ObroRio.EasyAccess.Presentation.CustomControls.Switch)(target));
            return;
            case 11:
            this.CalendarComboBox = ((DevExpress.Xpf.Editors.ComboBoxEdit)(target));
            return;
            case 12:
            this.OperationModeLedSwitch = ((ObroRio.EasyAccess.Presentation.CustomControls.Switch)(target));
            return;
            case 13:
            this.CylinderCodeListOnMediumSwitch = ((ObroRio.EasyAccess.Presentation.CustomControls.Switch)(target));
            return;
            case 14:
            this.WriteTransactionOnMediumSwitch = ((ObroRio.EasyAccess.Presentation.CustomControls.Switch)(target));
            return;
            case 15:
            this.CollectBatteryStatusSwitch = ((ObroRio.EasyAccess.Presentation.CustomControls.Switch)(target));
            return;
            case 16:
            this.CollectTransactionsSwitch = ((ObroRio.EasyAccess.Presentation.CustomControls.Switch)(target));
            return;
            case 17:
            this.AllowAccessOnErrorSwitch = ((ObroRio.EasyAccess.Presentation.CustomControls.Switch)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
