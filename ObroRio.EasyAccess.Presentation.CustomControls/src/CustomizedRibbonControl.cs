/*
 * Extends the ribbon with IsRibbonEnabled, which enables or disables selected template parts and
 * ribbon elements while leaving the control itself enabled. State is applied both when the
 * property changes and when the template is applied, so a value set before templating still takes
 * effect. CancelCloseBackStageView keeps a backstage application menu open by reopening it
 * whenever it closes.
 */
namespace ObroRio.EasyAccess.Presentation.CustomControls
{
    #region Using Directives

    using System.Windows;

    using DevExpress.Xpf.Bars;
    using DevExpress.Xpf.Ribbon;

    #endregion

    public class CustomizedRibbonControl : RibbonControl
    {
        #region Dependency Properties



        /// <summary>
        /// Template parts cached by OnApplyTemplate. They remain null if the template lacks them,
        /// and UpdateEnableState then skips them.
        /// </summary>
        private FrameworkElement selectedPagePart;
        private FrameworkElement tabPart;

        public static readonly DependencyProperty IsRibbonEnabledProperty =
            DependencyProperty.Register(
            "IsRibbonEnabled", 
            typeof(bool), 
            typeof(CustomizedRibbonControl), 
            new UIPropertyMetadata(true, OnIsRibbonEnabledPropertyChanged));

        #endregion

        public static readonly DependencyProperty CancelCloseBackStageViewProperty =
            DependencyProperty.Register(
                "CancelCloseBackStageView",
                typeof(bool),
                typeof(CustomizedRibbonControl),
                new PropertyMetadata(false));

        /// <summary>
        /// Dependency property callbacks are static, so this one casts the sender and routes the
        /// change to the instance, which reapplies the enabled state.
        /// </summary>
        private static void OnIsRibbonEnabledPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var customizedRibbonControl = (CustomizedRibbonControl)sender;

            customizedRibbonControl.OnMyIsEnabledChanged();
        }


        public bool CancelCloseBackStageView
        {
            get { return (bool)this.GetValue(CancelCloseBackStageViewProperty); }
            set { this.SetValue(CancelCloseBackStageViewProperty, value); }
        }
    
        public bool IsRibbonEnabled
        {
            get 
            { 
                return (bool)this.GetValue(IsRibbonEnabledProperty); 
            }
            set 
            { 
                this.SetValue(IsRibbonEnabledProperty, value); 
            }
        }

        private void OnMyIsEnabledChanged()
        {
            this.UpdateEnableState();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.selectedPagePart = this.GetTemplateChild("PART_SelectedPage") as FrameworkElement;
            this.tabPart = this.GetTemplateChild("PART_Tabs") as FrameworkElement;

            // This call is needed because IsRibbonEnabled may have changed before the parts
            // existed, when the earlier update found nothing to change.
            this.UpdateEnableState();
        }

        protected override void OnIsBackstageViewOpenChanged(bool oldValue)
        {
            base.OnIsBackstageViewOpenChanged(oldValue);

            // A true oldValue means the backstage was open and is now closing. When cancelling is
            // requested, setting IsOpen back to true undoes the close. Application menus that are
            // not a BackstageViewControl are left alone.
            if (oldValue && this.CancelCloseBackStageView)
            {
                var backstageView = this.ApplicationMenu as BackstageViewControl;
                if (backstageView != null)
                {
                    backstageView.IsOpen = true;
                }
            }
        }

    /// <summary>
    /// Pushes IsRibbonEnabled onto each part and ribbon element that currently exists. Null checks
    /// cover elements that are not created yet or are absent from the template.
    /// </summary>
    private void UpdateEnableState()
        {
            if (this.selectedPagePart != null)
            {
                this.selectedPagePart.IsEnabled = this.IsRibbonEnabled;
            }

            if (this.tabPart != null)
            {
                this.tabPart.IsEnabled = this.IsRibbonEnabled;
            }

            if (this.HeaderBorder != null)
            {
                this.HeaderBorder.IsEnabled = this.IsRibbonEnabled;
            }

            if (this.ApplicationButton != null)
            {
                this.ApplicationButton.IsEnabled = this.IsRibbonEnabled;
            }

            if (this.HeaderToolbarContainer != null)
            {
                this.HeaderToolbarContainer.IsEnabled = this.IsRibbonEnabled;
            }

            if (this.FooterToolbarContainer != null)
            {
                this.FooterToolbarContainer.IsEnabled = this.IsRibbonEnabled;
            }

            if (this.MinimizationButton != null)
            {
                this.MinimizationButton.IsEnabled = this.IsRibbonEnabled;
            }
        }
    }
}
