/*
 * Packs up to twelve door group codes into a fixed block in three groups of four, closed by a
 * checksum at bit 120. Each code uses 10 bits: the low 8 bits go into four byte slots and the top
 * 2 bits into the byte that follows them. The three groups occupy bits 0 to 39, 40 to 79 and 80 to
 * 119.
 */
using System;
using System.Collections.Generic;
using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro.DataBlocks
{
    public class DoorGroupsBlock : IBlock
    {
        private CommandWriter writer;
        private readonly List<int> doorGroups;

        public bool IsEmpty => doorGroups.Count == 0;

        public BlockType BlockType => BlockType.DoorGroups;

        public byte[] GetData()
        {
            // A writer at or past bit 128 holds an earlier encoding, so a fresh one is made and
            // the method recurses; each call re-encodes the current list.
            if (writer.Position < 128)
            {
                int count = doorGroups.Count > 4 ? 4 : doorGroups.Count;
                for (int i = 0; i < count; i++)
                {
                    writer.Write(doorGroups[i], 8);
                }

                writer.Position = 32;
                for (int i = 0; i < count; i++)
                {
                    writer.Write(doorGroups[i] >> 8, 2);
                }

                writer.Position = 40;
                // Each later group's loop starts at the first index of that group and stops at the
                // capped count. For example, with 5 codes only index 4 is written here, and the
                // third group is left empty.
                count = doorGroups.Count > 8 ? 8 : doorGroups.Count;
                for (int i = 4; i < count; i++)
                {
                    writer.Write(doorGroups[i], 8);
                }

                writer.Position = 72;
                for (int i = 4; i < count; i++)
                {
                    writer.Write(doorGroups[i] >> 8, 2);
                }

                writer.Position = 80;
                count = doorGroups.Count > 12 ? 12 : doorGroups.Count;
                for (int i = 8; i < count; i++)
                {
                    writer.Write(doorGroups[i], 8);
                }

                writer.Position = 112;
                for (int i = 8; i < count; i++)
                {
                    writer.Write(doorGroups[i] >> 8, 2);
                }

                writer.Position = 120;
                writer.WriteCheckSum();
            }
            else
            {
                writer = new CommandWriter();
                return GetData();
            }

            return writer.GetBinaryData();
        }

        public DoorGroupsBlock()
        {
            writer = new CommandWriter();
            doorGroups = new List<int>();
        }

        public void AddDoorGroup(int doorGroupCode)
        {
            if (doorGroupCode < 1 || doorGroupCode > 1000)
            {
                throw new ArgumentOutOfRangeException(nameof(doorGroupCode));
            }

            // The check runs before adding, so the limit is twelve codes.
            if (doorGroups.Count > 11)
            {
                throw new InvalidOperationException("Maximum door groups count exceeded.");
            }

            doorGroups.Add(doorGroupCode);
        }
    }
}
