/*
 * Exercises view models with test doubles and no host. A recording browser stands in for script
 * calls, a fixed navigation location is used, and a logger keeps only errors. The tests cover how
 * a form loads, tracks edits and submits, the news tile with a bad address, version parsing and
 * comparison, and the service actions that follow the connection state published through a shared
 * event aggregator.
 */
using System.ComponentModel;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using Microsoft.JSInterop;
using ObroRio.OssAccess.ApplicationUpdate;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data;
using ObroRio.OssAccess.Domain.Devices.Models;
using ObroRio.OssAccess.Domain.Models;
using ObroRio.OssAccess.Infrastructure.Navigation;
using ObroRio.OssAccess.Infrastructure.Services;
using ObroRio.OssAccess.InterCom.InterCom;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.Presentation.Dashboard.ViewModels;
using ObroRio.OssAccess.UI.Duotones;
using Prism.Events;
using Xunit;

namespace OssAccess.Tests;

/// <summary>
/// Rules of the screens' common base (076), the dashboard (077) and the application version (066).
/// </summary>
public class PresentationTests
{
    /// <summary>The browser side: records the script calls.</summary>
    private class Browser : IJSRuntime
    {
        /// <summary>
        /// Holds the identifier of every script call in order; each call returns the default value,
        /// so callers get null or zero back.
        /// </summary>
        public List<string> Calls { get; } = [];

        public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object[] args)
        {
            Calls.Add(identifier);
            return ValueTask.FromResult(default(TValue));
        }

        public ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object[] args) =>
            InvokeAsync<TValue>(identifier, args);
    }

    private class Location : Microsoft.AspNetCore.Components.NavigationManager
    {
        /// <summary>
        /// Sets the base address and a current page of /project-edit/1, so navigation has a real
        /// address to start from.
        /// </summary>
        public Location() => Initialize("http://127.0.0.1/", "http://127.0.0.1/project-edit/1");
    }

    public class ProjectData : INotifyPropertyChanged
    {
        private string name;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name
        {
            get => name;
            set
            {
                name = value;
                // The event is raised on every set, even when the value is unchanged; the form
                // relies on it to notice edits.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name)));
            }
        }
    }

    /// <summary>
    /// Both the navigation manager and the notification service write to the same Browser, so one
    /// Calls list shows notifications and history navigation together.
    /// </summary>
    private class ProjectForm(Func<ProjectData> load, Browser browser)
        : FormViewModel<ProjectData>(new EventAggregator(),
            new NavigationManager(new Location(), new EditFormService(new EventAggregator(), null), browser),
            new NotificationMessageService(browser), NullLogger.Instance)
    {
        protected override ProjectData LoadEditFormData() => load();
    }

    private class ErrorLog<T> : ILogger<T>
    {
        public List<(string Message, Exception Exception)> Errors { get; } = [];

        public IDisposable BeginScope<TState>(TState state) => null;

        public bool IsEnabled(LogLevel logLevel) => true;

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            // Only Error and Critical entries are kept, each with its formatted message and
            // exception.
            if (logLevel >= LogLevel.Error)
                Errors.Add((formatter(state, exception), exception));
        }
    }

    [Fact]
    public async Task AFormWhoseDataCanNotBeLoadedIsDisabledAndSaysSo()
    {
        var browser = new Browser();
        var form = new ProjectForm(() => throw new InvalidOperationException("no project"), browser);

        await form.OnParametersSetAsync();

        Assert.True(form.Disabled);
        // The exception from loading ends as a single notification script call, and the form is
        // disabled rather than the error being thrown on.
        Assert.Equal([InteropFunctions.TriggerNotification], browser.Calls);
    }

    [Fact]
    public async Task AnEditLeavesTheFormPendingUntilItIsSubmittedAndTheFormGoesBack()
    {
        var browser = new Browser();
        var form = new ProjectForm(() => new ProjectData { Name = "Office" }, browser);
        await form.OnParametersSetAsync();
        // ApplicationInformation.FormHasPendingEdits is static, so the pending state can be read
        // without the form.
        Assert.False(ApplicationInformation.FormHasPendingEdits);

        form.Data.Name = "Garage";
        Assert.True(form.FormHasPendingEdits);
        // One property change marks both the form and the global flag as pending.
        Assert.True(ApplicationInformation.FormHasPendingEdits);

        form.OnValidSubmit();
        Assert.False(ApplicationInformation.FormHasPendingEdits);
        // A valid submit clears the global flag and goes back one page through the browser's
        // history.back.
        Assert.Equal(["history.back"], browser.Calls);
    }

    [Fact]
    public async Task TheNewsTileWithNoNewsAddressLogsItsErrorAndStaysEmpty()
    {
        var log = new ErrorLog<NewsViewModel>();
        var news = new NewsViewModel(log, Options.Create(new AppSettings { NewsUrl = "" }));

        await news.OnParametersSetAsync();

        // With an empty address there are no news items: NewsItems stays null and is not set to an
        // empty list.
        Assert.Null(news.NewsItems);
        // The bad address produces exactly one logged error, carrying a UriFormatException.
        Assert.IsType<UriFormatException>(Assert.Single(log.Errors).Exception);
    }

    [Fact]
    public void AnApplicationVersionHasFourNumbersAndComparesThemInOrder()
    {
        // Parts compare as numbers, so 3 < 10 even though "3" sorts after "10" as text. The
        // "+5f2a" suffix is accepted by Parse.
        Assert.True(ApplicationVersion.Parse("1.2.3.4+5f2a") < ApplicationVersion.Parse("1.2.10.0"));
        // A part that is not a number is read as 0.
        Assert.Equal("1.2.0.4", ApplicationVersion.Parse("1.2.x.4").ToString());
        // Fewer than four parts is an ArgumentException.
        Assert.Throws<ArgumentException>(() => ApplicationVersion.Parse("1.2.3"));
    }

    [Fact]
    public void TheServiceActionsStayWhileTheComponentIsConnectedAndGoWithIt()
    {
        var aggregator = new EventAggregator();
        // The state machine and the view model share one aggregator, so the state changes below
        // reach the view model.
        using var peripheral = new PeripheralStateMachine(aggregator);
        var actions = new ServiceFunctionViewModel(null, null, null, aggregator);
        // The peripheral has to be connected and a medium registered before the component
        // connection changes are made.
        peripheral.PeripheralConnectionChanged(true, "0000000000424242");
        peripheral.MediumRegistered();
        actions.SetComponent(new RemoteComponent(null, null, null, null, null, null, 0, 101, 1, null, SetupState.Closed, null, 0, null, null, null, null, null, null));

        peripheral.ComponentConnectionChanged(true);
        // The emergency open action appears only once the component itself is connected.
        Assert.True(actions.ShowEmergencyOpenAction);

        peripheral.ComponentConnectionChanged(false);
        Assert.False(actions.ShowEmergencyOpenAction);
    }
}
