/*
 * Extends the MvvmLight view model in three ways. A switch drops all PropertyChanged notifications
 * while it is set. A busy flag is backed by the instance's own IsBusyService. Two special property
 * names fan out: an empty name raises PropertyChanged for every property ReflectionHelper lists,
 * and ValidateProperties raises it for the validating properties. Both lists are built once per
 * instance on first use. Turning IsBusy on also turns suppression on, and clearing suppression
 * calls Refresh so bindings catch up.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Reflection;
using System.Resources;
using System.Windows;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using GalaSoft.MvvmLight.Messaging;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public class ViewModelBase : GalaSoft.MvvmLight.ViewModelBase, IViewModelBase
    {
        private bool doNotRaisePropertyChanged;
        /// <summary>
        /// Built from GetType(), so the list covers the concrete derived type rather than this base
        /// class.
        /// </summary>
        private IList<string> completePropertyList;
        private IList<string> validatingPropertyList;
        private readonly IIsBusyService isBusyService = new IsBusyService();

        public ViewModelBase()
        { }

        public ViewModelBase(IMessenger messenger)
            : base(messenger)
        { }

        public bool DoNotRaisePropertyChanged 
        {
            get { return this.doNotRaisePropertyChanged; }
            set
            {
                this.doNotRaisePropertyChanged = value;
                // if somewhere PropertyChanged events are lost, update everything now
                if (!value)
                {
                    this.Refresh();
                }
            }
        }

        protected string LocalizeKeyCode(string keyCode, ResourceManager resourceManager)
        {
            return resourceManager.GetString(keyCode) ?? keyCode;
        }

        /// <summary>
        /// For example, () =&gt; Count passed as Expression&lt;Func&lt;object&gt;&gt; arrives as a
        /// Convert node around Count. It is unwrapped here and yields Count when the member is a
        /// property.
        /// </summary>
        protected string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }

            var body = propertyExpression.Body as MemberExpression;
            // we need to handle UnaryExpressions; those happen when we have a value type as type param
            if (body == null)
            {
                var unaryBody = propertyExpression.Body as UnaryExpression;
                if (unaryBody != null)
                {
                    body = unaryBody.Operand as MemberExpression;
                    if ((body?.Member) is PropertyInfo)
                    {
                        return body.Member.Name;
                    }
                }
            }

            // Reached for plain member bodies and for conversions that do not wrap a property. The
            // library call decides how those are named or rejected.
            return GalaSoft.MvvmLight.ObservableObject.GetPropertyName(propertyExpression);
        }

        public IIsBusyService BusyService
        {
            get { return this.isBusyService; }
        }

        /// <summary>
        /// Setting true calls IsBusyOn and starts suppressing notifications. Setting false calls
        /// IsBusyOff, lifts suppression and refreshes all bindings.
        /// </summary>
        public bool IsBusy
        {
            get { return this.isBusyService.IsBusy; }
            set
            {
                if (value)
                {
                    this.isBusyService.IsBusyOn();
                }
                else
                {
                    this.isBusyService.IsBusyOff();
                }
                this.DoNotRaisePropertyChanged = value;
            }
        }

        /// <summary>Raises the <see cref="PropertyChanged" /> event.</summary>
        /// <param name="propertyExpression">An expression identifying the property that changed.</param>
        public override void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            // Every raise overload checks the flag first. Suppressed notifications are not queued;
            // Refresh later resends every property instead.
            if (this.DoNotRaisePropertyChanged)
                return;

            base.RaisePropertyChanged(propertyExpression);
        }

        public override void RaisePropertyChanged<T>(string propertyName, T oldValue, T newValue, bool broadcast)
        {
            if (this.DoNotRaisePropertyChanged)
                return;

            base.RaisePropertyChanged(propertyName, oldValue, newValue, broadcast);
        }

        public override void RaisePropertyChanged(string propertyName)
        {
            if (this.DoNotRaisePropertyChanged)
                return;

            if (string.IsNullOrEmpty(propertyName))
            {
                if (this.completePropertyList == null)
                {
                    this.completePropertyList = ReflectionHelper.GetPropertyList(this.GetType());
                }

                // Calls base directly so each listed name is raised once and not routed back
                // through this override.
                foreach (var prop in this.completePropertyList)
                {
                    base.RaisePropertyChanged(prop);
                }
            }
            else if (string.Equals("ValidateProperties", propertyName))
            {
                // The ValidateProperties name itself is never raised; only the properties
                // ReflectionHelper reports as validating are raised.
                if (this.validatingPropertyList == null)
                {
                    this.validatingPropertyList = ReflectionHelper.GetValidatingPropertyList(this.GetType());
                }

                foreach (var prop in this.validatingPropertyList)
                {
                    base.RaisePropertyChanged(prop);
                }
            }
            else
            {
                base.RaisePropertyChanged(propertyName);
            }
        }

        public override void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression, T oldValue, T newValue, bool broadcast)
        {
            if (this.DoNotRaisePropertyChanged)
                return;

            base.RaisePropertyChanged(propertyExpression, oldValue, newValue, broadcast);
        }

        /// <summary>
        /// Inform bindings that all properties have changed, especially useful/necessary for IsNull/IsNotNull bindings
        /// </summary>
        public void Refresh()
        {
            // Goes through the empty-name path, so it does nothing while DoNotRaisePropertyChanged
            // is true.
            this.RaisePropertyChanged(string.Empty);
        }

        /// <summary>Cleans up the ViewModel (unregister messages)</summary>
        public override void Cleanup()
        {
            // After the base cleanup, also unregisters this instance from the messenger for all
            // message types.
            base.Cleanup();
            this.MessengerInstance.Unregister(this);
        }
    }
}
