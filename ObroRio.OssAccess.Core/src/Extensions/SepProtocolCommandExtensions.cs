/*
 * Converts raw SEP protocol values into app-side types. The first four bytes of a payload become a
 * chosen enum, a firmware version string becomes a ComponentType, and the battery, setup, LEGIC
 * launch and event transaction enums become localizer keys. Each ToLocalizerKey is a fixed switch,
 * and any value without an arm, including a newly added enum member, throws
 * ArgumentOutOfRangeException. Adding a member to one of these enums therefore needs a matching
 * arm here.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data;
using ObroRio.OssAccess.Domain.Core.Entities.Components;

namespace ObroRio.OssAccess.Core.Extensions;

public static class SepProtocolCommandExtensions
{
    /// <summary>
    /// Reads bytes 0 to 3 as an Int32 in the machine's byte order and converts it to T. The value
    /// need not be a defined member of T, and an array shorter than four bytes throws.
    /// </summary>
    public static T ToCommandErrorSubCode<T>(this byte[] data) where T : Enum
    {
        return (T) Enum.ToObject(typeof(T), BitConverter.ToInt32(data, 0));
    }

    /// <summary>
    /// Each key is the member name with "Battery" widened to "BatteryState"; for example,
    /// BatteryGood gives BatteryStateGood.
    /// </summary>
    public static string ToLocalizerKey(this BatteryState batteryState)
    {
        return batteryState switch
               {
                   BatteryState.BatteryGood        => "BatteryStateGood",
                   BatteryState.BatteryReplace     => "BatteryStateReplace",
                   BatteryState.BatteryAlmostEmpty => "BatteryStateAlmostEmpty",
                   _                        => throw new ArgumentOutOfRangeException($"Icon {batteryState} not found")
               };
    }

    /// <summary>
    /// Each key is "SetupState" followed by the member name; for example, Sealed gives
    /// SetupStateSealed.
    /// </summary>
    public static string ToLocalizerKey(this SetupState setupState)
    {
        return setupState switch
               {
                   SetupState.Neutral    => "SetupStateNeutral",
                   SetupState.Initialized   => "SetupStateInitialized",
                   SetupState.Sealed        => "SetupStateSealed",
                   SetupState.Bootloader    => "SetupStateBootloader",
                   SetupState.Lockdown      => "SetupStateLockdown",
                   _                        => throw new ArgumentOutOfRangeException($"Icon {setupState} not found")
               };
    }
    
    /// <summary>
    /// A version shorter than three characters maps to Unknown. Otherwise Enum.Parse reads the
    /// first three characters as a member name or a number. A numeric prefix such as "042" becomes
    /// the value 42 even if it is undefined, and an unmatched non-numeric prefix throws
    /// ArgumentException.
    /// </summary>
    public static ComponentType ToComponentType(this string firmwareVersion)
    {
        if(firmwareVersion.Length < 3)
            return ComponentType.Unknown;
        
        return (ComponentType)Enum.Parse(typeof(ComponentType), firmwareVersion[..3]);
    }

    public static string ToLocalizerKey(this LegicLaunchZone legicLaunchZone)
    {
        return legicLaunchZone switch
               {
                   LegicLaunchZone.MasterTokenZoneA         => "MasterTokenZoneA",
                   LegicLaunchZone.MasterTokenZoneB         => "MasterTokenZoneB",
                   LegicLaunchZone.MasterTokenZoneC         => "MasterTokenZoneC",
                   _                                        => throw new ArgumentOutOfRangeException($"Icon {legicLaunchZone} not found")
               };
    }

    public static string ToLocalizerKey(this LegicLaunchRecordType legicLaunchRecordType)
    {
        return legicLaunchRecordType switch
               {
                   LegicLaunchRecordType.NoValidLaunchDataRecord           => "NoValidLaunchDataRecord ",
                   LegicLaunchRecordType.PrimeZoneA                        => "PrimeZoneA",
                   LegicLaunchRecordType.AdvantZoneA                       => "AdvantZoneA",
                   LegicLaunchRecordType.AdvantZoneBC                      => "AdvantZoneBC",
                   _                                                       => throw new ArgumentOutOfRangeException($"Icon {legicLaunchRecordType} not found")
               };
    }

    public static string ToLocalizerKey(this EventTransactionType eventTransactionType)
    {
        // Each key is "Event" followed by the member name, except CrcError, which becomes
        // "EventCRCError".
        return eventTransactionType switch
               {
                   EventTransactionType.Empty                       => "EventEmpty",
                   EventTransactionType.BatteryLow                  => "EventBatteryLow",
                   EventTransactionType.BatteryReplaced             => "EventBatteryReplaced",
                   EventTransactionType.LockJammed                  => "EventLockJammed",
                   EventTransactionType.SystemEvent                 => "EventSystemEvent",
                   EventTransactionType.InternalError               => "EventInternalError",
                   EventTransactionType.FailedToUnlock              => "EventFailedToUnlock",
                   EventTransactionType.TamperingDetected           => "EventTamperingDetected",
                   EventTransactionType.BlacklistedCredentialDetected => "EventBlacklistedCredentialDetected",
                   EventTransactionType.BlacklistFull               => "EventBlacklistFull",
                   EventTransactionType.AccessGranted               => "EventAccessGranted",
                   EventTransactionType.AccessDenied                => "EventAccessDenied",
                   EventTransactionType.CrcError                    => "EventCRCError",
                   _                                                => throw new ArgumentOutOfRangeException($"Icon {eventTransactionType} not found")
               };
    }
}
