/*
 * Encodes up to seven cylinder codes, each marked allowed or denied, into a fixed block. Allowed
 * codes are always written first and denied codes after them, whatever the order of the Add calls.
 * A bit mask at bit 112, before the checksum, tells how many of the leading entries are allowed.
 */
using System;
using System.Collections.Generic;
using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro.DataBlocks
{
    public class SpecialPermissionsBlock : IBlock
    {
        private CommandWriter writer;
        private readonly List<int> allowedComponents;
        private readonly List<int> deniedComponents;

        public BlockType BlockType => BlockType.SpecialPermissions;

        public bool IsEmpty => allowedComponents.Count == 0 && deniedComponents.Count == 0;

        public int Count => allowedComponents.Count + deniedComponents.Count;

        public byte[] GetData()
        {
            if (writer.Position < 128)
            {
                foreach (int cylinderCode in allowedComponents)
                {
                    writer.Write(cylinderCode, 16);
                }

                foreach (int cylinderCode in deniedComponents)
                {
                    writer.Write(cylinderCode, 16);
                }

                // Seven 16-bit codes fill bits 0 to 111; with fewer codes, this jump skips the
                // remaining space.
                writer.Position = 112;
                // The mask sets one low bit per allowed entry: 3 allowed gives 127 >> 4 = 7, none
                // gives 0, and seven gives 127.
                writer.Write(127 >> (7 - allowedComponents.Count), 8);
                writer.WriteCheckSum();
            }
            else
            {
                writer = new CommandWriter();
                return GetData();
            }

            return writer.GetBinaryData();
        }

        public SpecialPermissionsBlock()
        {
            writer = new CommandWriter();
            allowedComponents = new List<int>();
            deniedComponents = new List<int>();
        }

        public void AddAllowedComponent(int cylinderCode)
        {
            if (cylinderCode < 1 || cylinderCode > 65535)
            {
                throw new ArgumentOutOfRangeException(nameof(cylinderCode));
            }

            // The combined count is checked before adding, so allowed and denied codes together
            // are capped at seven.
            if (allowedComponents.Count + deniedComponents.Count > 6)
            {
                throw new InvalidOperationException("Maximum component count exceeded.");
            }

            allowedComponents.Add(cylinderCode);
        }

        public void AddDeniedComponent(int cylinderCode)
        {
            if (cylinderCode < 1 || cylinderCode > 65535)
            {
                throw new ArgumentOutOfRangeException(nameof(cylinderCode));
            }

            if (allowedComponents.Count + deniedComponents.Count > 6)
            {
                throw new InvalidOperationException("Maximum component count exceeded.");
            }

            deniedComponents.Add(cylinderCode);
        }
    }
}
