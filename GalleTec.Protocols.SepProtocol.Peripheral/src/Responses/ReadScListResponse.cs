/*
 * Response listing lock codes as a bitmap: an 8-bit part selector, then one bit per code, where
 * bit i stands for code i plus the part's offset. The payload has no fixed size. Loading reads
 * bits until the reader is exhausted, and saving writes only as many bits as the highest listed
 * code needs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class ReadScListResponse : PeripheralResponseBase
    {
        public ReadScListResponse()
            : base(CommandCode.ReadScList)
        {
        }

        public ReadScListSelect Select { get; set; }

        public List<int> LockCodes { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            // Select must be set before GetScOffset runs, because the offset depends on it; an
            // unknown selector throws there. Example: with Part1 (offset 1499), a set bit at index
            // 3 yields code 1502.
            Select = (ReadScListSelect)reader.ReadInt(8);

            var lockCodes = new List<int>();
            var lockCodeOffset = GetScOffset();

            var i = 0;
            while (reader.Position < reader.Size)
            {
                if (reader.ReadBool(1))
                {
                    lockCodes.Add(i + lockCodeOffset);
                }

                i++;
            }

            LockCodes = lockCodes;
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write((int)Select, 8);

            var lockCodeOffset = GetScOffset();
            // ToDictionary throws on duplicate codes; codes below the part offset have no bit in
            // this bitmap and are skipped.
            var lockCodes = LockCodes.Where(sc => sc >= lockCodeOffset).ToDictionary(sc => sc - lockCodeOffset);

            var offsetRightAmount = 0;
            var scBit = 0;

            // The loop ends once every code has been written as a set bit, so no trailing zero
            // bits follow. Example: Part1 codes 1500 and 1502 map to keys 1 and 3 and produce the
            // bits 0,1,0,1. An empty list writes nothing after the selector.
            while (offsetRightAmount < lockCodes.Count)
            {
                if (lockCodes.ContainsKey(scBit))
                {
                    offsetRightAmount++;
                    writer.Write(true, 1);
                }
                else
                {
                    writer.Write(false, 1);
                }

                scBit++;
            }
        }

        private int GetScOffset()
        {
            switch (Select)
            {
                case ReadScListSelect.Part0:
                    return 0;
                case ReadScListSelect.Part1:
                    return 1499;
                case ReadScListSelect.Part2:
                    return 2999;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
