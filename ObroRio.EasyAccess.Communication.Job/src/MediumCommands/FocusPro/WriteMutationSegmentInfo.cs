using System;

namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro
{
    /// <summary>
    /// Represents a command for writing mutation segment information into a <see cref="Data.Model.Media.ElectronicMediumBase"/>.
    /// </summary>
    public class WriteMutationSegmentInfo : MediumCommand
    {
        /// <summary>
        /// Constructor for the <see cref="WriteMutationSegmentInfo"/> class.
        /// </summary>
        /// <param name="responseStartAddress">The start address of the communication command response data.</param>
        /// <param name="nextCommandAddress">The address of the next command to answer (to identify this mutation segment).</param>
        /// <param name="nextResponseAddress">The next address available for a response of a communication command.</param>
        public WriteMutationSegmentInfo(int responseStartAddress, int nextCommandAddress, int nextResponseAddress)
        {
            if (responseStartAddress < 0 || responseStartAddress > 65535)
            {
                throw new ArgumentOutOfRangeException(nameof(responseStartAddress));
            }
            if (nextCommandAddress < 0 || nextCommandAddress > 65535)
            {
                throw new ArgumentOutOfRangeException(nameof(nextCommandAddress));
            }
            if (nextResponseAddress < 0 || nextResponseAddress > 65535)
            {
                throw new ArgumentOutOfRangeException(nameof(nextResponseAddress));
            }
            if (nextCommandAddress < 16 || nextCommandAddress > responseStartAddress || responseStartAddress > nextResponseAddress)
            {
                throw new ArgumentException("incorrect address values");
            }

            Writer.Write((int)FocusProMediumCommandCode.WriteMutationSegmentInfo, 8);
            Writer.Write(responseStartAddress, 16);
            Writer.Write(nextCommandAddress, 16);
            Writer.Write(nextResponseAddress, 16);
        }
    }
}
