using System;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace ObroRio.EasyAccess.Common.Services.Utils
{
    /// <inheritdoc />
    public class BlockSizeCalculator : IBlockSizeCalculator
    {
        /// <summary>
        /// Amount of door groups that can be saved in one block. If more are used, an additional block is needed.
        /// </summary>
        public const int AccessProfileDoorGroupBlockCapacity = 3;

        /// <summary>
        /// Amount of door groups that can be saved in one block. If more are used, an additional block is needed.
        /// </summary>
        public const decimal DoorGroupBlockCapacity = 12;

        /// <summary>
        /// Amount of allowed or denied components that can be saved in one block. If more are used, an additional block is needed.
        /// </summary>
        public const decimal AllowedDeniedComponentsBlockCapacity = 7.0m;

        /// <inheritdoc />
        public void CalculateAndSetAccessProfileBlockSizes(AccessProfile accessProfile)
        {
            // The three part sizes are stored separately so they can be read without redoing the
            // sum.
            accessProfile.TimeProfileSize = this.CalculateMediumTimeProfileBlockSize(accessProfile.MediumTimeProfile);
            accessProfile.DoorGroupsSize = this.CalculateDoorGroupBlockSize(accessProfile.AllowedDoorGroups);
            accessProfile.ComponentsSize = this.CalculateAllowedDeniedComponentsBlockSize(accessProfile);
            // Recomputes each part rather than adding the stored values, giving the same total
            // plus the config block.
            accessProfile.BlockSize = this.CalculateAccessProfileBlockSize(accessProfile);
        }

        /// <inheritdoc />
        public int CalculateAccessProfileBlockSize(AccessProfile accessProfile)
        {
            // One config block is always counted, so an empty profile still needs 1 block.
            return 1 // config block
                   + this.CalculateMediumTimeProfileBlockSize(accessProfile.MediumTimeProfile)
                   + this.CalculateDoorGroupBlockSize(accessProfile.AllowedDoorGroups)
                   + this.CalculateAllowedDeniedComponentsBlockSize(accessProfile);
        }

        /// <inheritdoc />
        public int CalculateMediumTimeProfileBlockSize(MediumTimeProfile mediumTimeProfile)
        {
            // ReSharper disable once PossibleNullReferenceException
            if (mediumTimeProfile?.TimeZones == null)
                return 0;

            // Time zones with no active day add no weight.
            var timeZones = mediumTimeProfile.TimeZones
                .Where(tz => TimeZoneHelper.ContainsActiveDay(tz));

            var result = 0.0m;

            foreach (var timeZone in timeZones)
            {
                result += this.CalculateTimeZoneWeight(timeZone);
            }

            // The first weight unit fits in the base block and each extra block holds 3, e.g.
            // weight 5 gives ceil(4 / 3) = 2 blocks.
            result -= 1;
            result = result / 3;
            // A weight of 0 gives ceil(-1 / 3) = 0, so no blocks are added.
            result = Math.Ceiling(result);

            return (int)result;
        }

        /// <inheritdoc />
        public int CalculateTimeZoneWeight(TimeZone timeZone)
        {
            // Forbidden, undefined and inactive zones need no storage.
            if (timeZone == null || timeZone.TimeZoneStateId == TimeZoneState.Forbidden || timeZone.TimeZoneStateId == TimeZoneState.ToBeDefined || timeZone.TimeZoneStateId == TimeZoneState.Inactive)
                return 0;

            // Using the third time range doubles the weight of a zone.
            if (timeZone.Time3.EndTime > TimeRange.MinimumTime)
                return 2;

            return 1;
        }

        /// <inheritdoc />
        public int CalculateDoorGroupBlockSize(System.Collections.Generic.ICollection<DoorGroup> doorGroups)
        {
            var count = doorGroups?.Count ?? 0;
            return this.CalculateDoorGroupBlockSize(count);
        }

        /// <inheritdoc />
        public int CalculateDoorGroupBlockSize(int doorGroupsCount)
        {
            // The first 3 door groups fit in the base block (see
            // AccessProfileDoorGroupBlockCapacity) and every further 12 need one block, e.g. 16
            // groups give ceil(13 / 12) = 2.
            return (int)Math.Ceiling((decimal)Math.Max(0, doorGroupsCount - 3) / DoorGroupBlockCapacity);
        }

        /// <inheritdoc />
        public int CalculateAllowedDeniedComponentsBlockSize(AccessProfile accessProfile)
        {
            // Allowed and denied components share blocks, so their counts are added; null lists
            // count as 0.
            var count = accessProfile.AllowedComponents?.Count ?? 0;
            count += accessProfile.DeniedComponents?.Count ?? 0;

            return this.CalculateAllowedDeniedComponentsBlockSize(count);
        }

        /// <inheritdoc />
        public int CalculateAllowedDeniedComponentsBlockSize(int allowedDeniedComponentsCount)
        {
            // The decimal capacity makes the division exact before rounding up, e.g. 8 components
            // give ceil(8 / 7) = 2.
            return (int)Math.Ceiling((decimal)allowedDeniedComponentsCount / AllowedDeniedComponentsBlockCapacity);
        }
    }
}
