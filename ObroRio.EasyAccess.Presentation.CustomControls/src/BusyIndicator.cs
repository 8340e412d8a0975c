/*
 * Mirrors the state of an IIsBusyService onto the control's own dependency properties so that its
 * style and template can bind to them. Assigning BusyService copies all six values at once, then
 * subscribes to the service's PropertyChanged event if it implements INotifyPropertyChanged. Each
 * later notification updates only the property it names, and runs on the control's UI thread.
 * Replacing the service first unsubscribes from the old one, and assigning null resets every
 * mirrored property to its default.
 */
namespace ObroRio.EasyAccess.Presentation.CustomControls
{
    #region Using Directives

    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    using ObroRio.EasyAccess.Common.Core.Helpers;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    #endregion

    /// <summary>
    /// The inherited Header carries the service's IsBusyHeader text, so a template can show it
    /// without any extra property.
    /// </summary>
    public class BusyIndicator : HeaderedContentControl
    {

        /// <summary>
        /// Dependency property that determines whether the BusyIndicator is activated and shows its custom content.
        /// </summary>
        public static readonly DependencyProperty IsBusyProperty =
            DependencyProperty.Register(
            "IsBusy",
            typeof(bool),
            typeof(BusyIndicator),
            new PropertyMetadata((false)));

        /// <summary>
        /// Dependency Property that determines whether the BusyIndicator is activated and shows its custom content after successfull completion
        /// </summary>
        public static readonly DependencyProperty IsFinishedOkProperty =
            DependencyProperty.Register(
            "IsFinishedOk",
            typeof(bool),
            typeof(BusyIndicator),
            new PropertyMetadata((false)));

        /// <summary>
        /// Dependency Property that determines whether the BusyIndicator is activated and shows its custom content after failed completion
        /// </summary>
        public static readonly DependencyProperty IsFinishedFailureProperty =
            DependencyProperty.Register(
            "IsFinishedFailure",
            typeof(bool),
            typeof(BusyIndicator),
            new PropertyMetadata((false)));

        /// <summary>
        /// Mirrors the service's ShowCustomContent flag and tells the template whether to use
        /// CustomContentTemplate.
        /// </summary>
        public static readonly DependencyProperty ShowCustomTemplateProperty = DependencyProperty.Register(
            "ShowCustomTemplate",
            typeof(bool),
            typeof(BusyIndicator),
            new PropertyMetadata((false)));

        /// <summary>
        /// Mirrors the service's CustomContent template. It is copied only when BusyService is
        /// assigned, because the change handler below does not match that property name.
        /// </summary>
        public static readonly DependencyProperty CustomContentTemplateProperty =
            DependencyProperty.Register(
            "CustomContentTemplate",
            typeof(DataTemplate),
            typeof(BusyIndicator),
            new PropertyMetadata((null)));

        /// <summary>
        /// Dependency property that determines the IIsBusyService that controls this Control.
        /// </summary>
        public static readonly DependencyProperty BusyServiceProperty = DependencyProperty.Register(
            "BusyService",
            typeof(IIsBusyService),
            typeof(BusyIndicator),
            new PropertyMetadata(null, BusyServicePropertyChangedCallback));

        public BusyIndicator()
        {
        }

        /// <summary>
        /// Registers a default style key for this type so that WPF looks up a theme style for
        /// BusyIndicator instead of reusing the HeaderedContentControl style.
        /// </summary>
        static BusyIndicator()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(BusyIndicator),
                new FrameworkPropertyMetadata(typeof(BusyIndicator)));
        }

          /// <summary>
        /// Gets or sets a custom object for the CustomContent of this BusyIndicator.
        /// </summary>
        public object CustomContentContext
        {
            // CustomContentContext is never written by the service logic below, so it keeps
            // whatever value a consumer sets or binds.
            get
            {
                return this.GetValue(CustomContentContextProperty);
            }
            set
            {
                this.SetValue(CustomContentContextProperty, value);
            }
        }

        /// <summary>
        /// Dependency Property for the CustomContentContext
        /// </summary>
        public static readonly DependencyProperty CustomContentContextProperty =
            DependencyProperty.Register(
            "CustomContentContext",
            typeof(object),
            typeof(BusyIndicator),
            new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets a value indicating whether this BusyIndicator is busy and shows its custom content.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return (bool)this.GetValue(IsBusyProperty);
            }
            set
            {
                this.SetValue(IsBusyProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this BusyIndicator displayes its custom content after successfull completion
        /// </summary>
        public bool IsFinishedOk
        {
            get
            {
                return (bool)this.GetValue(IsFinishedOkProperty);
            }
            set
            {
                this.SetValue(IsFinishedOkProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this BusyIndicator displayes its custom content after failed completion
        /// </summary>
        public bool IsFinishedFailure
        {
            get
            {
                return (bool)this.GetValue(IsFinishedFailureProperty);
            }
            set
            {
                this.SetValue(IsFinishedFailureProperty, value);
            }
        }

        public bool ShowCustomTemplate
        {
            get
            {
                return (bool)this.GetValue(ShowCustomTemplateProperty);
            }
            set
            {
                this.SetValue(ShowCustomTemplateProperty, value);
            }
        }

        public DataTemplate CustomContentTemplate
        {
            get
            {
                return (DataTemplate)this.GetValue(CustomContentTemplateProperty);
            }
            set
            {
                this.SetValue(CustomContentTemplateProperty, value);
            }
        }

        #region BusyService Property and PropertyChanged logic

        /// <summary>
        /// The dependency property system calls this static callback, which forwards to the
        /// instance overload. The as-cast skips any object that is not a BusyIndicator.
        /// </summary>
        private static void BusyServicePropertyChangedCallback(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var busyIndicator = dependencyObject as BusyIndicator;
            if (busyIndicator != null)
            {
                busyIndicator.BusyServicePropertyChangedCallback(dependencyPropertyChangedEventArgs);
            }
        }

        private void BusyServicePropertyChangedCallback(DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // Detaching from the previous service first matters, because the old service would
            // otherwise keep pushing its values into this control and keep it referenced through
            // the handler.
            var oldValue = dependencyPropertyChangedEventArgs.OldValue as INotifyPropertyChanged;
            if (oldValue != null)
            {
                oldValue.PropertyChanged -= this.BaseVmOnPropertyChanged;
            }

            var newBusyService = dependencyPropertyChangedEventArgs.NewValue as IIsBusyService;
            if (newBusyService != null)
            {
                // The initial snapshot is needed because the subscription below only reports
                // changes made after this point.
                this.IsBusy = newBusyService.IsBusy;
                this.ShowCustomTemplate = newBusyService.ShowCustomContent;
                this.Header = newBusyService.IsBusyHeader;
                this.CustomContentTemplate = newBusyService.CustomContent;
                this.IsFinishedOk = newBusyService.IsFinishedOk;
                this.IsFinishedFailure = newBusyService.IsFinishedFailure;
            }
            else
            {
                // A null or non-IIsBusyService value clears every mirrored property, so a removed
                // service leaves no stale busy or finished state on screen.
                this.IsBusy = false;
                this.ShowCustomTemplate = false;
                this.CustomContentTemplate = null;
                this.Header = string.Empty;
                this.IsFinishedOk = false;
                this.IsFinishedFailure = false;
            }

            // The control subscribes only when the service raises change notifications. Otherwise
            // the copied values stay fixed until another service is assigned.
            var newValue = newBusyService as INotifyPropertyChanged;
            if (newValue != null)
            {
                newValue.PropertyChanged += this.BaseVmOnPropertyChanged;
            }
        }

        /// <summary>
        /// Builds an action that reads all five values from the current BusyService and applies
        /// only the one whose name matches PropertyName. For example, a notification for
        /// "IsFinishedOk" sets only IsFinishedOk, and names that match nothing change nothing. The
        /// action runs immediately on the UI thread, or is queued to the Dispatcher from any other
        /// thread.
        /// </summary>
        private void BaseVmOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            Action setValueAction = () =>
                {
                    // The action reads BusyService when it runs rather than using the sender. When
                    // it is queued, the service may have been replaced or cleared in the meantime,
                    // and a null service ends the action.
                    var busyService = this.BusyService;
                    if (busyService == null)
                        return;

                    bool isBusy = busyService.IsBusy;
                    bool showCustomTemplate = busyService.ShowCustomContent;
                    string busyHeader = busyService.IsBusyHeader;
                    bool isFinishedOk = busyService.IsFinishedOk;
                    bool isFinishedFailure = busyService.IsFinishedFailure;

                // Names come from PropertyHelper expressions rather than literals, and the
                // comparison is ordinal, so case must match exactly.
                if (propertyChangedEventArgs.PropertyName.Equals(PropertyHelper.GetPropertiesName<IIsBusyService, bool>(p => p.IsBusy), StringComparison.Ordinal))
                    {
                        this.IsBusy = isBusy;
                    }
                    else if (propertyChangedEventArgs.PropertyName.Equals(PropertyHelper.GetPropertiesName<IIsBusyService, bool>(p => p.ShowCustomContent), StringComparison.Ordinal))
                    {
                        this.ShowCustomTemplate = showCustomTemplate;
                    }
                    else if (propertyChangedEventArgs.PropertyName.Equals(PropertyHelper.GetPropertiesName<IIsBusyService, string>(p => p.IsBusyHeader), StringComparison.Ordinal))
                    {
                        this.Header = busyHeader;
                    }
                    else if (propertyChangedEventArgs.PropertyName.Equals(PropertyHelper.GetPropertiesName<IIsBusyService, bool>(p => p.IsFinishedOk), StringComparison.Ordinal))
                    {
                        this.IsFinishedOk = isFinishedOk;
                    }
                    else if (propertyChangedEventArgs.PropertyName.Equals(PropertyHelper.GetPropertiesName<IIsBusyService, bool>(p => p.IsFinishedFailure), StringComparison.Ordinal))
                    {
                        this.IsFinishedFailure = isFinishedFailure;
                    }
                };

            // execute the action directly or via dispatcher
            if (this.Dispatcher.CheckAccess()) 
                setValueAction();
            else
                this.Dispatcher.BeginInvoke(setValueAction);
        }

        /// <summary>
        /// Gets or sets the IIsBusyService for this BusyIndicator.
        /// </summary>
        public IIsBusyService BusyService
        {
            // Assigning this property triggers BusyServicePropertyChangedCallback, which copies
            // the service's values and sets up the change subscription.
            get { return (IIsBusyService)this.GetValue(BusyServiceProperty); }
            set { this.SetValue(BusyServiceProperty, value); }
        }

        #endregion
    }
}
