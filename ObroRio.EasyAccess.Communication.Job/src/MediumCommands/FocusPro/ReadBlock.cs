using System;

namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro
{
    /// <summary>
    /// Reads <c>count</c> bytes at an address of the connected segment; the answer is a
    /// <see cref="CommandResponses.Medium.ReadBlockResponse"/>.
    /// </summary>
    public class ReadBlock : MediumCommand
    {
        public ReadBlock(int address, int count)
        {
            if (address < 0 || address > 65535)
            {
                throw new ArgumentOutOfRangeException(nameof(address));
            }

            if (count < 1 || count > 255)
            {
                throw new ArgumentOutOfRangeException(nameof(count));
            }

            Writer.Write((int)FocusProMediumCommandCode.ReadBlock, 8);
            Writer.Write(address, 16);
            Writer.Write(count, 8);
        }
    }
}
