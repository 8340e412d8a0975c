/*
 * Runs a medium search against a peripheral through a Stateless state machine. The states
 * LaunchDone, SearchDone and Error each complete one shared TaskCompletionSource, with a bool, a
 * Medium or an error string. HandleMediumSearchAsync sends either one Legic search command or
 * batched Desfire search commands. From the reply or the error sub-code it fires MediumFound,
 * MediumNotFound, LegicLaunchStart or SetError. Peripheral indications, a one-shot timer and
 * Cancel feed more triggers into the same machine, all through the locked FireTransition
 * overloads. Callers await WaitForCompletionAsync, and after a launch they can call
 * LaunchDoneResponseAsync to diff the Legic stamps.
 */
using Microsoft.Extensions.Localization;

using NLog;

using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Indications;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;
using GalleTec.Utility.Core;
using GalleTec.Utility.Logging;
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Settings;
using ObroRio.OssAccess.Domain.Devices.Models;
using ObroRio.OssAccess.Localization.Strings;

using Stateless;

using System.Timers;

using Timer = System.Timers.Timer;

namespace ObroRio.OssAccess.Peripherals.Domain.Devices.Models;

internal abstract class MediumSearchWorkflowBase
    : CommunicationGenerateDeviceCommands<Medium>, IDisposable
{
    public enum State
    {
        SearchMedium,
        LegicLaunch,
        Error,
        SearchDone,
        LaunchDone
    }

    public enum Trigger
    {
        SearchMedium,
        MediumFound,
        MediumNotFound,
        LegicLaunchStart,
        LegicLaunchStarted,
        LegicLaunchDone,
        SetError
    }

    /// <summary>
    /// Timer interval in milliseconds, so 60000 is 60 seconds before OnTimedEvent raises the
    /// LegicLaunchTimeout error.
    /// </summary>
    private const int TIMEOUT = 60000;
    private readonly NLog.Logger logger;
    private readonly IPeripheralController deviceCommunicationHandler;
    private readonly IPeripheralService peripheralService;
    private readonly ISettingsService settingService;
    private readonly IProjectService projectService;
    private readonly IStringLocalizer<CommonStrings> localizer;
    /// <summary>
    /// Fire calls can come from the async search, the indication event and the timer callback. This
    /// lock makes them run one at a time against the state machine.
    /// </summary>
    private readonly object fireLockObj = new();
    /// <summary>
    /// The result is a Medium, a bool or a string, depending on which state completed it. SetResult
    /// throws if the task is already completed, so only the first of these state entries can
    /// complete it.
    /// </summary>
    private readonly TaskCompletionSource<object> completionSource = new();

    /// <summary>
    /// With AutoReset false, Elapsed is raised once per start and not repeatedly.
    /// </summary>
    private readonly Timer timer = new(TIMEOUT)
    {
        AutoReset = false,
        Enabled = true
    };

    public MediumSearchWorkflowBase(
        IPeripheralController deviceCommunicationHandler,
        IPeripheralService peripheralService,
        IStringLocalizer<CommonStrings> localizer,
        ISettingsService settingService,
        IProjectService projectService)
    {
        logger = LogHelper.GetLogger(GetType());
        this.localizer = localizer;
        this.settingService = settingService;
        this.projectService = projectService;
        this.deviceCommunicationHandler = deviceCommunicationHandler;
        this.peripheralService = peripheralService;
        // Stays subscribed until Dispose removes this handler.
        this.deviceCommunicationHandler.IndicationReceived += IndicationReceived;
        timer.Elapsed += OnTimedEvent;

        StateMachine = new StateMachine<State, Trigger>(State.SearchMedium);
        // These parameterized triggers carry a value into OnEntryFrom handlers and are fired
        // through FireTransition<T>.
        ErrorTrigger = StateMachine.SetTriggerParameters<string>(Trigger.SetError);
        LegicDoneTrigger = StateMachine.SetTriggerParameters<bool>(Trigger.LegicLaunchDone);
        MediumResponseTrigger = StateMachine.SetTriggerParameters<Medium>(Trigger.MediumFound);

        // Stateless would otherwise throw on a trigger the current state does not accept. Here it
        // is only logged, so late indications, timer ticks or Cancel in another state fire
        // nothing.
        StateMachine.OnUnhandledTrigger((s, t) =>
        {
            logger.Debug($"Unhandled trigger: {t} : {s}");
        });

        // Entering LegicLaunch starts the timer, and leaving it stops and disposes the timer.
        // LegicLaunchStarted is accepted without changing state.
        StateMachine.Configure(State.LegicLaunch)
            .OnEntry(TimerStart)
            .Ignore(Trigger.LegicLaunchStarted)
            .PermitIf(ErrorTrigger, State.Error)
            .PermitIf(LegicDoneTrigger, State.LaunchDone)
            .OnExit(DisposeTimer);

        StateMachine.Configure(State.LaunchDone)
            .OnEntryFrom(LegicDoneTrigger, (bool success, StateMachine<State, Trigger>.Transition t) =>
            {
                // The launch success flag becomes the completion result.
                completionSource.SetResult(success);
            });

        StateMachine.Configure(State.SearchDone)
            .OnEntryFrom(MediumResponseTrigger, (Medium response, StateMachine<State, Trigger>.Transition t) =>
            {
                completionSource.SetResult(response);
            });

        StateMachine.Configure(State.Error)
            .OnEntryFrom(ErrorTrigger, (string error, StateMachine<State, Trigger>.Transition t) =>
            {
                logger.Debug("LegicWorkflow error: " + error);
                completionSource.SetResult(error);
            });
    }

    public StateMachine<State, Trigger> StateMachine { get; private set; }

    protected StateMachine<State, Trigger>.TriggerWithParameters<string> ErrorTrigger { get; init; }

    protected StateMachine<State, Trigger>.TriggerWithParameters<bool> LegicDoneTrigger { get; init; }

    protected StateMachine<State, Trigger>.TriggerWithParameters<Medium> MediumResponseTrigger { get; init; }

    protected LegicLaunchData[]? PreStampList { get; private set; }

    public void Dispose()
    {
        deviceCommunicationHandler.IndicationReceived -= IndicationReceived;
        DisposeTimer();
    }

    public override void Cancel()
    {
        // In a state without a SetError transition, this trigger is only logged as unhandled.
        FireTransition(ErrorTrigger, "aborted");
    }

    protected async Task<Medium> LaunchDoneResponseAsync()
    {
        // Waits one second before reading the peripheral, then compares its stamps with the
        // snapshot from HandleMediumSearchAsync.
        await Task.Delay(1000);

        Peripheral? peripheral = await peripheralService.GetPeripheral(false);
        List<LegicLaunchData> postStamps = peripheral?.LegicLaunchData.ToList() ?? new List<LegicLaunchData>();

        // A stamp in the snapshot but gone afterwards counts as removed. A stamp present only
        // afterwards counts as added. Membership is decided by Contains.
        LegicLaunchData? removedStamp = PreStampList?.FirstOrDefault(a => postStamps?.Contains(a) == false);
        LegicLaunchData? addedStamp = postStamps.FirstOrDefault(a => PreStampList?.Contains(a) == false);

        // Example: pre [A,B], post [A,B,C] gives Launched with stamp C. Pre [A,B], post [A] gives
        // RequiresNewibutton with stamp B. Equal lists give AlreadyExists with an empty stamp.
        // With no snapshot, addedStamp stays null because null == false is false.
        LegicLaunchCompletion launchCompletion = LegicLaunchCompletion.AlreadyExists;
        if (addedStamp is not null)
        {
            launchCompletion = LegicLaunchCompletion.Launched;
        }
        else if (removedStamp is not null)
        {
            launchCompletion = LegicLaunchCompletion.RequiresNewibutton;
        }

        return new Medium([
            new Identifier(addedStamp?.Stamp ?? removedStamp?.Stamp ?? string.Empty, null)
        ], null, new LegicLaunchInfo(launchCompletion, postStamps));
    }

    protected async Task HandleMediumSearchAsync()
    {
        try
        {
            if (settingService.Get().ApplicationMode == MediumTechnology.Legic)
            {
                Peripheral? peripheral = await peripheralService.GetPeripheral(true);
                // Snapshots the stamps before the search so LaunchDoneResponseAsync can tell what
                // the launch changed.
                PreStampList = peripheral?.LegicLaunchData;

                var response =
                    await deviceCommunicationHandler
                        .SendReceiveAsync<SearchOssStartupMediumResponse>(
                            new SearchOssStartupMediumCommand());

                FireTransition(MediumResponseTrigger,
                    new Medium(
                        response.OssStampList.Select(x => new Identifier(x, null)).ToList(),
                        response.TransponderUid,
                        null));
                return;
            }

            // Non-Legic mode: searches for the distinct identifiers of all Desfire projects.
            var projects = projectService.GetAll(false);

            var ids = projects
                .Where(a => a.Mode == MediumTechnology.Desfire)
                .Select(x => x.GetIdentifier())
                .Distinct()
                .ToList();

            List<Identifier> foundIdentifiers = new List<Identifier>();
            string? transponderUid = null;
            // Sends identifiers in batches of 12. For example, 30 ids go out as batches 0-11,
            // 12-23 and 24-29.
            for (int i = 0; i < ids.Count; i += 12)
            {
                try
                {
                    var group = ids.Skip(i).Take(12).ToList();

                    var response =
                         await deviceCommunicationHandler
                            .SendReceiveAsync<SearchDesStartupMediumResponse>(
                                new SearchDesStartupMediumCommand()
                                {
                                    Identities = group.Select(x => new DesfireIdentifier()
                                    {
                                        Aid = x.Identity,
                                        Key = x.Key
                                    }).ToList(),
                                });

                    foreach (var index in response.FoundIndexes)
                    {
                        // FoundIndexes are positions within the current batch, so they index into
                        // group, not ids.
                        foundIdentifiers.Add(group[index]);
                    }
                    // Each successful batch overwrites the UID, so the last successful reply wins.
                    transponderUid = response.TransponderUid;
                }
                catch (ErrorMessageException)
                {
                }
            }
            // A UID is set only if at least one batch replied. With no Desfire projects the loop
            // never runs, and the result is MediumNotFound.
            if (transponderUid is not null)
            {
                FireTransition(MediumResponseTrigger, new Medium(foundIdentifiers, transponderUid, null));
            }
            else
            {
                FireTransition(Trigger.MediumNotFound);
            }
        }
        catch (ErrorMessageException e)
        {
            // ObjectNotFound errors are mapped by sub-code. A missing signing key starts a Legic
            // launch, empty RFID data means no medium, and a transponder timeout becomes a
            // localized error.
            if (e.Error == CommandError.ObjectNotFound)
            {
                switch (e.Response.ErrorData.ToCommandErrorSubCode<CommandErrorSubCode>())
                {
                    case CommandErrorSubCode.NoSigningKeyFound:
                    {
                        FireTransition(Trigger.LegicLaunchStart);
                        return;
                    }
                    case CommandErrorSubCode.EmptyRfidData:
                        FireTransition(Trigger.MediumNotFound);
                        return;
                    case CommandErrorSubCode.TransponderTimeout:
                    {
                        FireTransition(ErrorTrigger, localizer["SearchMediumTimeout"]);
                        return;
                    }
                    default:
                        // Any other ObjectNotFound sub-code returns without firing a trigger.
                        return;
                }
            }

            // All other command errors become a generic localized error.
            FireTransition(ErrorTrigger, localizer["MediumSearchUnhandledResponseError"]);
        }
    }

    protected Task<object> WaitForCompletionAsync()
    {
        // The same task is returned on every call and completes when the machine enters
        // LaunchDone, SearchDone or Error.
        return completionSource.Task;
    }

    protected void TimerStart()
    {
        timer.Start();
    }

    protected void DisposeTimer()
    {
        // Called both on leaving LegicLaunch and from Dispose.
        timer.Stop();
        timer.Dispose();
    }

    protected void FireTransition(Trigger trigger)
    {
        lock (fireLockObj)
        {
            StateMachine.Fire(trigger);
        }
    }

    protected void FireTransition<T>(StateMachine<State, Trigger>.TriggerWithParameters<T> trigger, T parameter)
    {
        lock (fireLockObj)
        {
            StateMachine.Fire(trigger, parameter);
        }
    }

    private void IndicationReceived(object? sender, DataEventArgs<PeripheralIndicationBase> e)
    {
        // LegicLaunchStarted is ignored in LegicLaunch and only logged in states that do not
        // accept it.
        if (e.Data.CommandCode == CommandCode.IndicateLegicLaunchStart)
        {
            FireTransition(Trigger.LegicLaunchStarted);
            return;
        }

        if (e.Data.CommandCode == CommandCode.IndicateLegicLaunchDone)
        {
            var telegram = e.Data as LegicLaunchDoneIndication;
            // A telegram that is not a LegicLaunchDoneIndication reports false.
            FireTransition(LegicDoneTrigger, telegram?.Success ?? false);
        }
    }

    private void OnTimedEvent(Object? source, ElapsedEventArgs e)
    {
        // Runs on a timer thread, so it goes through the same lock as the other Fire calls.
        FireTransition(ErrorTrigger, localizer["LegicLaunchTimeout"]);
    }
}
