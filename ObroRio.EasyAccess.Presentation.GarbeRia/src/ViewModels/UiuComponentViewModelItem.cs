namespace ObroRio.EasyAccess.Presentation.GarbeRia.ViewModels
{
   using System;
   using System.Collections.Generic;
   using System.Collections.ObjectModel;
   using System.ComponentModel;
   using System.Globalization;
   using System.Linq;
   using System.Linq.Expressions;
   using System.Windows.Input;

   using ObroRio.EasyAccess.Common.Core.Helpers;
   using ObroRio.EasyAccess.Common.Services;
   using ObroRio.EasyAccess.Data.Model.GarbeRia;
   using ObroRio.EasyAccess.Presentation.Common.Commands;
   using ObroRio.EasyAccess.Presentation.Common.Helpers;
   using ObroRio.EasyAccess.Presentation.Common.Messages;
   using ObroRio.EasyAccess.Presentation.Common.ViewModels;

   /// <summary>
   /// The UIU component view model item.
   /// </summary>
   public class UiuComponentViewModelItem : ViewModelBase, IDataErrorInfo
   {
      #region Fields

      private Communication.Job.CommandResponses.Uiu.InterfaceStatus interfaceStatus;
      private readonly int uiuDeviceId;
      private readonly JobTriggeringHandler jobTriggeringHandler;
      private readonly ValidationErrorMessageStack errorStack;
      private readonly UiuComponent uiuComponent;
      private readonly ICommand uiuComponentAssignmentChanged;
      private readonly ICommand validateCommand;
      private readonly IDictionary<string, string> viewModelToModelPropertyNamesMap = new Dictionary<string, string>();
      private ObservableCollection<ElectronicComponentItem> availableComponents;

      /// <summary>
      /// Indexed by InterfaceNumber - 1, so interface numbers 1 to 6 map to UiuComponent1 to
      /// UiuComponent6; any other number makes GetComponentPropertyName throw
      /// IndexOutOfRangeException.
      /// </summary>
      private readonly string[] componentPropertyNames =
         {
            PropertyHelper.GetPropertyName((UiuDevice d) => d.UiuComponent1),
            PropertyHelper.GetPropertyName((UiuDevice d) => d.UiuComponent2),
            PropertyHelper.GetPropertyName((UiuDevice d) => d.UiuComponent3),
            PropertyHelper.GetPropertyName((UiuDevice d) => d.UiuComponent4),
            PropertyHelper.GetPropertyName((UiuDevice d) => d.UiuComponent5),
            PropertyHelper.GetPropertyName((UiuDevice d) => d.UiuComponent6)
         };

      #endregion

      #region Constructors and Destructors

      /// <summary>
      /// Initializes a new instance of the <see cref="UiuComponentViewModelItem"/> class.
      /// </summary>
      /// <param name="uiuDeviceId">The id of the UIU device that uses this UIU component</param>
      /// <param name="uiuComponent">The UIU component object</param>
      /// <param name="uiuComponentAssignmentChanged">The UIU component assignment changed command</param>
      /// <param name="validateCommand">The validation command executed if a viewmodel-property changed.</param>
      /// <param name="propertyPrefix">The property prefix to to identify the entity-validation errors</param>
      /// <param name="errorMessageStack">The error message stack</param>
      /// <param name="jobTriggeringHandler">The job triggering handler that sends job messages</param>
      /// <param name="enabled">indicates whether the component is enabled or not</param>
      public UiuComponentViewModelItem(
         int uiuDeviceId, 
         UiuComponent uiuComponent, 
         ICommand uiuComponentAssignmentChanged,
         ICommand validateCommand,
         string propertyPrefix,
         ValidationErrorMessageStack errorMessageStack, 
         JobTriggeringHandler jobTriggeringHandler,
         bool enabled)
      {
         // The component is dereferenced right away to build the initial interface status and the
         // property-name map, so null is rejected before any field is set.
         if (uiuComponent == null)
         {
            throw new ArgumentNullException("uiuComponent");
         }

         this.uiuDeviceId = uiuDeviceId;
         this.uiuComponent = uiuComponent;
         this.uiuComponentAssignmentChanged = uiuComponentAssignmentChanged;
         this.validateCommand = validateCommand;
         this.errorStack = errorMessageStack;
         this.Enabled = enabled;
         // Starts as InvalidStatus/NoError, so UiuComponentStatus and UiuComponentErrorStatus both
         // report null (unknown) until SetUiuComponentStatus supplies a queried status.
         this.interfaceStatus = new Communication.Job.CommandResponses.Uiu.InterfaceStatus(
            uiuComponent.InterfaceNumber,
            (int)Communication.Job.CommandResponses.Uiu.InterfaceStatusCode.NoComponent,
            (int)Communication.Job.CommandResponses.Uiu.InterfaceStatusErrorCode.Ok);
         this.jobTriggeringHandler = jobTriggeringHandler;

         // Runs last because it reads property names through this instance; a duplicate key here
         // would throw ArgumentException from Dictionary.Add.
         this.InitializeViewModelPropertyNamesMap(propertyPrefix);
      }

      #endregion

      #region Public Properties

      /// <summary>
      /// Gets the interface number (i.e. the index of the component).
      /// </summary>
      public int InterfaceNumber => this.uiuComponent.InterfaceNumber;

      /// <summary>
      /// Gets or sets the electronic component id.
      /// </summary>
      public int? ElectronicComponentId
      {
         get => this.uiuComponent.ElectronicComponentId;

         set
         {
            // Old values are captured before the model is changed, because the assignment command
            // and the job modification both need the previous id and cylinder code.
            int? oldElectronicComponentId = this.uiuComponent.ElectronicComponentId;
            int? oldCylinderCode = this.uiuComponent.CylinderCode;

            this.uiuComponent.ElectronicComponentId = value;
            // Single throws if AvailableComponents is null or does not hold exactly one item with
            // this id, so the list must be set and contain the chosen component before a non-null
            // id is assigned.
            this.uiuComponent.CylinderCode = this.uiuComponent.ElectronicComponentId == null ? (int?)null : this.AvailableComponents.Single(ac => ac.Id == value).CylinderCode;

            // Receives the pair (old id, new id) after the model already holds the new id and
            // cylinder code.
            this.uiuComponentAssignmentChanged.Execute(new Tuple<int?, int?>(oldElectronicComponentId, this.uiuComponent.ElectronicComponentId));

            int? newCylinderCode = this.uiuComponent.CylinderCode;

            // Values are encoded as "interface|cylinder|id", with an empty field for null; for
            // example, interface 2 moving from nothing to cylinder 17 with id 5 gives old "2||"
            // and new "2|17|5".
            this.jobTriggeringHandler.SetJobValueModification(
               ModifiedEntityType.UiuDevice,
               this.uiuDeviceId,
               this.GetComponentPropertyName(() => this.ElectronicComponentId),
               $"{this.InterfaceNumber}|{this.FormatNumber(oldCylinderCode)}|{this.FormatNumber(oldElectronicComponentId)}",
               $"{this.InterfaceNumber}|{this.FormatNumber(newCylinderCode)}|{this.FormatNumber(value)}");

            this.RaisePropertyChanged(() => this.ElectronicComponentId);
            // CylinderCode is derived from the assigned component, so it has to be raised together
            // with the id.
            this.RaisePropertyChanged(() => this.CylinderCode);
         }
      }

      /// <summary>
      /// Gets the cylinder code.
      /// </summary>
      public int? CylinderCode => this.uiuComponent.CylinderCode;

      /// <summary>
      /// Gets or sets a value indicating whether the UIU component is activated or deactivated.
      /// </summary>
      public bool Status
      {
         get => this.uiuComponent.Status;

         set
         {
            // Read before the model is updated so the job records the previous value;
            // InvariantCulture keeps the text "True"/"False" the same on every locale.
            string oldValue = this.Status.ToString(CultureInfo.InvariantCulture);
            string newValue = value.ToString(CultureInfo.InvariantCulture);

            this.jobTriggeringHandler.SetJobValueModification(
               ModifiedEntityType.UiuDevice,
               this.uiuDeviceId,
               this.GetComponentPropertyName(() => this.Status),
               $"{this.InterfaceNumber}|{oldValue}",
               $"{this.InterfaceNumber}|{newValue}");

            // Validation runs only after the model holds the new value, so it checks the edited
            // state.
            this.uiuComponent.Status = value;
            this.validateCommand.Execute(null);

            this.RaisePropertyChanged(() => this.Status);
         }
      }

      /// <summary>
      /// Gets or sets the open timeout in 10 ms steps.
      /// </summary>
      public int OpenTimeout
      {
         get => this.uiuComponent.OpenTimeout;

         set
         {
            // The old value must be taken before the model is overwritten a few lines below; the
            // job entry reads, for example, "3|150" for interface 3 with 150 × 10 ms = 1.5 s.
            string oldValue = this.OpenTimeout.ToString(CultureInfo.InvariantCulture);
            string newValue = value.ToString(CultureInfo.InvariantCulture);

            this.jobTriggeringHandler.SetJobValueModification(
               ModifiedEntityType.UiuDevice,
               this.uiuDeviceId,
               this.GetComponentPropertyName(() => this.OpenTimeout),
               $"{this.InterfaceNumber}|{oldValue}",
               $"{this.InterfaceNumber}|{newValue}");

            this.uiuComponent.OpenTimeout = value;
            this.validateCommand.Execute(null);

            this.RaisePropertyChanged(() => this.OpenTimeout);
         }
      }

      /// <summary>
      /// Gets or sets the lock timeout in 10 ms steps.
      /// </summary>
      public int LockTimeout
      {
         get => this.uiuComponent.LockTimeout;

         set
         {
            // Same order as OpenTimeout: record the job with the old value first, then write the
            // model, then validate.
            string oldValue = this.LockTimeout.ToString(CultureInfo.InvariantCulture);
            string newValue = value.ToString(CultureInfo.InvariantCulture);

            this.jobTriggeringHandler.SetJobValueModification(
               ModifiedEntityType.UiuDevice,
               this.uiuDeviceId,
               this.GetComponentPropertyName(() => this.LockTimeout),
               $"{this.InterfaceNumber}|{oldValue}",
               $"{this.InterfaceNumber}|{newValue}");

            this.uiuComponent.LockTimeout = value;
            this.validateCommand.Execute(null);

            this.RaisePropertyChanged(() => this.LockTimeout);
         }
      }

      public bool Enabled { get; private set; }
      
      public ObservableCollection<ElectronicComponentItem> AvailableComponents
      {
         get => this.availableComponents;

         set
         {
            this.availableComponents = value;
            this.RaisePropertyChanged(() => this.AvailableComponents);
         }
      }

      /// <summary>
      /// Gets the job modifications.
      /// </summary>
      public IJobModification[] JobModifications => this.jobTriggeringHandler.JobModifications.ToArray();

      /// <summary>
      /// UIU component status: True - started, False - stopped or fault, NULL - unknown
      /// </summary>
      public bool? UiuComponentStatus
      {
         get
         {
            switch (this.interfaceStatus.Status)
            {
               case Communication.Job.CommandResponses.Uiu.InterfaceStatusCode.CommunicationOk:
                  return true;
               case Communication.Job.CommandResponses.Uiu.InterfaceStatusCode.CommunicationNotOk:
                  return false;
               // Every code other than Started or Stopped, InvalidStatus included, is shown as
               // unknown.
               default:
                  return null;
            }
         }
      }

      /// <summary>
      /// Indicates whether the UIU component has an error. True - no error, False - error, NULL - unknown error
      /// </summary>
      public bool? UiuComponentErrorStatus
      {
         get
         {
            bool? uiuComponentStatus = this.UiuComponentStatus;
            // Error codes count only when the run status is known; an unknown status hides any
            // error code as unknown too.
            if (!uiuComponentStatus.HasValue)
            {
               return null;
            }

            switch (this.interfaceStatus.Error)
            {
               case Communication.Job.CommandResponses.Uiu.InterfaceStatusErrorCode.Ok:
                  return true;
               case Communication.Job.CommandResponses.Uiu.InterfaceStatusErrorCode.ConnectionError:
               case Communication.Job.CommandResponses.Uiu.InterfaceStatusErrorCode.FcSystemCodeError:
               case Communication.Job.CommandResponses.Uiu.InterfaceStatusErrorCode.CylinderCodeError:
               case Communication.Job.CommandResponses.Uiu.InterfaceStatusErrorCode.ReadDataError:
                  return false;
               // Unlisted error codes are treated as unknown instead of as a fault.
               default:
                  return null;
            }
         }
      }

      private UiuComponent recentComponent;

      /// <summary>
      /// Gets or sets the recently queried values of this component.
      /// </summary>
      public UiuComponent RecentUiuComponent
      {
         get => recentComponent;
         set
         {
            recentComponent = value;
            // Only the warning flag depends on the queried values, so only it is raised.
            this.RaisePropertyChanged(() => this.UiuComponentWarningVisible);
         }
      }

      /// <summary>
      /// Indicates whether the recently queried values of this component are different to the current component's properties.
      /// </summary>
      public bool UiuComponentWarningVisible
      {
         get
         {
            // A null cylinder code compares as 0 on both sides, so null and 0 count as equal and
            // raise no warning. The electronic component id is not compared.
            bool hasWarning = this.recentComponent != null &&
               ((this.recentComponent.CylinderCode ?? default(int)) != (this.uiuComponent.CylinderCode ?? default(int)) ||
               this.recentComponent.Status != this.uiuComponent.Status ||
               this.recentComponent.OpenTimeout != this.uiuComponent.OpenTimeout ||
               this.recentComponent.LockTimeout != this.uiuComponent.LockTimeout);

            return hasWarning;
         }
      }

      /// <summary>
      /// Gets the error message of the property with the specified name.
      /// </summary>
      public string this[string columnName]
      {
         get
         {
            // Bound view-model names are translated to prefixed model names, because entity
            // validation stores errors under names like "prefix.OpenTimeout"; unmapped names are
            // looked up unchanged.
            if (this.viewModelToModelPropertyNamesMap.ContainsKey(columnName))
            {
               string modelPropertyName = this.viewModelToModelPropertyNamesMap[columnName];
               return this.errorStack[modelPropertyName];
            }

            return this.errorStack[columnName];
         }
      }

      /// <summary>
      /// Gets the summarized validation error message.
      /// </summary>
      public string Error => this.errorStack.Summary;

      #endregion

      #region IdLinkClicked

      private SafeRelayCommand idLinkClickedCommand;

      public ICommand IdLinkClicked => this.idLinkClickedCommand ??
                                     (this.idLinkClickedCommand = new SafeRelayCommand(
                                        this.OnIdLinkClicked,
                                        () => this.ElectronicComponentId != 0));

      private void OnIdLinkClicked()
      {
         this.MessengerInstance.Send(new OpenViewWithFocusMessage("ElectronicComponentsGrid", this.ElectronicComponentId));
      }

      #endregion

      #region Methods

      private string GetComponentPropertyName<T>(Expression<Func<T>> propertyExpression)
      {
         // For example, interface 3 and OpenTimeout give "UiuComponent3.OpenTimeout", the property
         // path the job modification is stored under.
         return $"{this.componentPropertyNames[this.InterfaceNumber - 1]}.{this.GetPropertyName(propertyExpression)}";
      }

      /// <summary>
      /// Sets the validation message with the specified property name.
      /// </summary>
      /// <param name="property">The property name whose error message property is to be set.</param>
      /// <param name="message">The error message.</param>
      public void SetValidationMessage(string property, string message)
      {
         this.errorStack.AppendErrorMessage(property, message);
      }

      /// <summary>
      /// Clears the validation messages.
      /// </summary>
      public void ClearValidationMessages()
      {
         this.errorStack.Clear();
      }

      /// <summary>
      /// Sets the UIU component status.
      /// </summary>
      /// <param name="uiuInterfaceStatus">The UIU component status.</param>
      public void SetUiuComponentStatus(Communication.Job.CommandResponses.Uiu.InterfaceStatus uiuInterfaceStatus)
      {
         if (uiuInterfaceStatus == null)
         {
            throw new ArgumentNullException(nameof(uiuInterfaceStatus));
         }

         this.interfaceStatus = uiuInterfaceStatus;

         this.RaisePropertyChanged(() => this.UiuComponentStatus);
         this.RaisePropertyChanged(() => this.UiuComponentErrorStatus);
      }

      /// <summary>
      /// Maps the view model property names to the prefixed model property names.
      /// </summary>
      /// <param name="propertyPrefix">The property prefix.</param>
      private void InitializeViewModelPropertyNamesMap(string propertyPrefix)
      {
         this.viewModelToModelPropertyNamesMap.Add(
            this.GetPropertyName(() => this.ElectronicComponentId),
            propertyPrefix + "." + this.GetPropertyName(() => this.uiuComponent.ElectronicComponentId));

         this.viewModelToModelPropertyNamesMap.Add(
            this.GetPropertyName(() => this.OpenTimeout),
            propertyPrefix + "." + this.GetPropertyName(() => this.uiuComponent.OpenTimeout));

         this.viewModelToModelPropertyNamesMap.Add(
            this.GetPropertyName(() => this.LockTimeout),
            propertyPrefix + "." + this.GetPropertyName(() => this.uiuComponent.LockTimeout));

         // Unlike the other entries, these two map to the view-model status property names under
         // the prefix, not to a model property.
         this.viewModelToModelPropertyNamesMap.Add(
            this.GetPropertyName(() => this.UiuComponentStatus),
            propertyPrefix + "." + this.GetPropertyName(() => this.UiuComponentStatus));

         this.viewModelToModelPropertyNamesMap.Add(
            this.GetPropertyName(() => this.UiuComponentErrorStatus),
            propertyPrefix + "." + this.GetPropertyName(() => this.UiuComponentErrorStatus));
      }

      private string FormatNumber(int? number)
      {
         if (!number.HasValue)
         {
            // Null becomes an empty field, so the pipe-separated job text keeps the same number of
            // fields.
            return string.Empty;
         }

         return number.Value.ToString(CultureInfo.InvariantCulture);
      }

      #endregion
   }
}
