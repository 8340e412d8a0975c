/*
 * Base for edit forms. When parameters are set, it gets a model from the subclass's
 * LoadEditFormData. If that throws or returns null, it disables the form and shows an error
 * notification. Once a model is loaded, any property change on it marks the form as having pending
 * edits. That flag is published on PendingEditsEvent and copied into ApplicationInformation. Valid
 * submit and reset both clear the flag and navigate back.
 */
using Prism.Events;
using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Domain.Models;
using ObroRio.OssAccess.Infrastructure.Navigation;
using ObroRio.OssAccess.Infrastructure.Services;
using System.ComponentModel;
using Microsoft.Extensions.Logging;

namespace ObroRio.OssAccess.Presentation.Common.ViewModels;

public abstract class FormViewModel<TDataModel> : ViewModel, IFormViewModel<TDataModel>
    where TDataModel : class, INotifyPropertyChanged, new()
{
    private readonly IEventAggregator eventAggregator;
    private readonly INavigationManager navigationManager;
    private readonly INotificationMessageService notificationMessageService;
    private readonly ILogger logger;

    protected FormViewModel(IEventAggregator eventAggregator, INavigationManager navigationManager, INotificationMessageService notificationMessageService, ILogger logger)
    {
        this.eventAggregator = eventAggregator;
        this.navigationManager = navigationManager;
        this.notificationMessageService = notificationMessageService;
        this.logger = logger;
        // Data starts as an empty model, so it is non-null before InitializeEditFormAsync replaces
        // it.
        Data = new TDataModel();
    }

    public bool FormHasPendingEdits { get; private set; } = false;
    public virtual string FormTitle { get; } = default!;
    public virtual string SubmitText { get; } = default!;
    public TDataModel Data { get; private set; }


    public virtual string[] ImportFileExtensions => new string[] { ".sod", ".xml" };


    public bool Disabled { get => GetValue<bool>(); protected set => SetValue(value); }


    public override async Task OnParametersSetAsync()
    {
        // The form is loaded before the base handler runs.
        await InitializeEditFormAsync();

        await base.OnParametersSetAsync();
    }


    public virtual void OnValidSubmit() => NavigateBack();

    public virtual void OnInvalidSubmit() { }


    public virtual void OnReset() => NavigateBack();


    protected virtual async Task InitializeEditFormAsync()
    {
        TDataModel? data = null;

        try
        {
            data = LoadEditFormData();
        }
        catch (Exception exception)
        {
            logger.LogError(exception, "Failed to load the form data");
        }

        // Null here means the loader either threw or returned null. In both cases Data keeps its
        // earlier value and no change handler is attached.
        if (data == null)
        {
            Disabled = true;

            await notificationMessageService.ErrorAsync("Failed to load the form data", false);

            return;
        }

        Data = data;
        // The flag is cleared after Data is replaced and before the handler is attached, so
        // loading the model does not count as an edit.
        SetFormHasPendingEdits(false);

        Data.PropertyChanged += OnPropertyChanged;
    }

    protected abstract TDataModel LoadEditFormData();


    protected virtual async void NavigateBack()
    {
        // Cleared first, so PendingEditsEvent subscribers see no pending edits before navigation
        // starts.
        SetFormHasPendingEdits(false);

        await navigationManager.NavigateBackAsync();
    }


    protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        SetFormHasPendingEdits(true);
    }

    /// <summary>
    /// Publishes on every call, even if the status has not changed, then updates the local and
    /// application-wide flags.
    /// </summary>
    protected void SetFormHasPendingEdits(bool status)
    {
        eventAggregator.GetEvent<PendingEditsEvent>().Publish(status);
        FormHasPendingEdits = status;
        ApplicationInformation.FormHasPendingEdits = status;
    }
}
