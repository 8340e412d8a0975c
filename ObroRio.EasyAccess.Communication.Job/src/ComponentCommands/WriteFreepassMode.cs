using System;
using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands
{
    /// <summary>
    /// Sets the freepass mode of the component from the component's <see cref="FreepassMode"/> id.
    /// </summary>
    public class WriteFreepassMode : ComponentCommand
    {
        /// <inheritdoc />
        public override byte OpCode => (byte)ComponentCommandCodes.WriteFreepassMode;

        /// <param name="freepassModeId">The <see cref="FreepassMode"/> id.</param>
        public WriteFreepassMode(int freepassModeId) : base(true)
        {
            Writer.Write((int)ToDeviceMode(freepassModeId), 8);
        }

        /// <summary>
        /// The device value of a <see cref="FreepassMode"/> id; permanent operation is the normal mode.
        /// </summary>
        internal static FreepassModeEnum ToDeviceMode(int freepassModeId)
        {
            switch (freepassModeId)
            {
                case FreepassMode.None:
                    return FreepassModeEnum.Normal;
                case FreepassMode.Medium:
                    return FreepassModeEnum.Medium;
                case FreepassMode.Time:
                    return FreepassModeEnum.Time;
                case FreepassMode.MediumTime:
                    return FreepassModeEnum.MediumTime;
                default:
                    throw new ArgumentOutOfRangeException(nameof(freepassModeId));
            }
        }
    }
}
