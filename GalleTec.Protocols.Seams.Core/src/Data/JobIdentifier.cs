/*
 * Identifies a job by medium code and job number and compares by value, so instances with equal
 * fields are equal and hash alike. On the wire it is a three-byte little-endian medium code
 * followed by a two-byte job number.
 */
using System;
using System.IO;
using GalleTec.Protocols.Seams.Core.Utility;

namespace GalleTec.Protocols.Seams.Core.Data
{
    public class JobIdentifier
    {
        private uint _mediumCode;

        public uint MediumCode
        {
            get { return _mediumCode; }
            set
            {
                // Values above 101001 throw. Deserialize assigns through this setter, so a larger
                // received code throws too.
                if (value > 101001)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _mediumCode = value;
            }
        }

        public ushort JobNumber { get; set; }

        public override string ToString()
        {
            return string.Format("MC{0}, {1}", MediumCode, JobNumber);
        }

        public override bool Equals(object obj)
        {
            var other = obj as JobIdentifier;
            return other != null && other.MediumCode == MediumCode && other.JobNumber == JobNumber;
        }

        public override int GetHashCode()
        {
            return MediumCode.GetHashCode() ^ JobNumber.GetHashCode();
        }

        internal void Serialize(BinaryWriter writer)
        {
            writer.WriteUInt24(MediumCode);
            writer.Write(JobNumber);
        }

        internal void Deserialize(BinaryReader reader)
        {
            MediumCode = reader.ReadUInt24();
            JobNumber = reader.ReadUInt16();
        }
    }
}
