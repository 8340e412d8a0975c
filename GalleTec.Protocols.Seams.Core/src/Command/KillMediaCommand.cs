using System;
using System.Collections.Generic;
using System.IO;
using GalleTec.Protocols.Seams.Core.Data;
using GalleTec.Protocols.Seams.Core.Utility;

namespace GalleTec.Protocols.Seams.Core.Command
{
   /// <summary>
   /// Command for killing media (that is, taking it out of service and not accept it any longer).
   /// </summary>
   public class KillMediaCommand : CommandBase
   {
      /// <summary>
      /// Bit 23 is the top bit of a 24-bit code. On the wire it marks an entry as a range, so a
      /// single code must stay below this bit.
      /// </summary>
      private const uint RangeFlag = 1<<23;

      /// <summary>
      /// Creates a new instance of this class.
      /// </summary>
      public KillMediaCommand()
         : base(CommandCode.KillMediaCommand)
      {
         // Entries keep the order they were added, and SerializePayload writes them in that order.
         MediumCodes = new List<EntryBase>();
      }

      /// <summary>
      /// Gets the collection of medium codes to be killed.
      /// </summary>
      public List<EntryBase> MediumCodes { get; private set; }

      /// <summary>
      /// Adds a collection of medium codes to kill.
      /// </summary>
      /// <param name="mediumCodes">Medium codes to add.</param>
      public void AddMediumCodes(IEnumerable<uint> mediumCodes)
      {
         // uint.MaxValue means no run is open yet. A medium code equal to it is never added as an
         // entry.
         var rangeStart = uint.MaxValue;
         var rangeEnd = uint.MaxValue;

         // determine runs of consecutive medium codes
         foreach (var mediumCode in mediumCodes)
         {
            // Only ascending consecutive codes extend a run. Unsorted or duplicate input starts a
            // new entry each time. Example: 5,6,7,9 gives range 5...7 and single 9; 7,6 gives two
            // singles.
            if (rangeStart != uint.MaxValue && mediumCode - 1 == rangeEnd)
            {
               // part of a run
               rangeEnd++;
            }
            else
            {
               // run ended (or initial value)
               AddEntry(rangeStart, rangeEnd);

               // set up new run
               rangeEnd = rangeStart = mediumCode;
            }
         }

         // add last entry
         AddEntry(rangeStart, rangeEnd);
      }

      /// <summary>
      /// Gets all medium codes to kill.
      /// </summary>
      public IEnumerable<uint> GetMediumCodes()
      {
         // enumerate all entries and produce single medium codes
         foreach (var codeEntry in MediumCodes)
         {
            var singleMediumCode = codeEntry as SingleMediumCode;
            if (singleMediumCode != null)
            {
               yield return singleMediumCode.MediumCode;
            }
            else
            {
               // Any entry that is not a SingleMediumCode is treated as a MediumCodeRange; another
               // EntryBase subtype would throw here.
               var rangeCode = (MediumCodeRange)codeEntry;

               // Ranges are inclusive at both ends, so 5...7 yields 5, 6 and 7.
               for (var v = rangeCode.StartMediumCode; v <= rangeCode.EndMediumCode; v++)
               {
                  yield return v;
               }
            }
         }
      }

      /// <summary>
      /// Serializes the command payload of this telegram.
      /// </summary>
      /// <param name="writer">Writer to use.</param>
      internal override void SerializePayload(BinaryWriter writer)
      {
         // The payload has no count field, so the reader takes entries until the stream ends. A
         // single entry takes 3 bytes, a range takes 6.
         foreach (var mc in MediumCodes)
         {
            mc.Serialize(writer);
         }
      }

      /// <summary>
      /// Deserializes the command payload of this telegram.
      /// </summary>
      /// <param name="reader">Reader to use.</param>
      internal override void DeserializePayload(BinaryReader reader)
      {
         // reset
         MediumCodes.Clear();

         // work as long as we have data
         while (reader.BaseStream.Position != reader.BaseStream.Length)
         {
            // Every entry starts with a 3-byte code. Bit 23 decides whether a second 3-byte end
            // code follows.
            var code = reader.ReadUInt24();
            // Only the start code carries the range flag. The end code is read as written.
            if ((code & RangeFlag) != 0)
            {
               // range
               MediumCodes.Add(new MediumCodeRange(code & 0x7FFFFF, reader.ReadUInt24()));
            }
            else
            {
               // single
               MediumCodes.Add(new SingleMediumCode(code));
            }
         }
      }

      /// <summary>
      /// Adds an entry to the list of medium codes.
      /// </summary>
      /// <param name="start">Start medium code.</param>
      /// <param name="end">End medium code.</param>
      private void AddEntry(uint start, uint end)
      {
         // This is called before the first code, and again at the end for empty input; both times
         // no run is open.
         if (start == uint.MaxValue)
         {
            // no last entry
            return;
         }

         // A run of length one becomes a single entry, which saves 3 bytes on the wire.
         if (start == end)
         {
            MediumCodes.Add(new SingleMediumCode(start));
         }
         else
         {
            MediumCodes.Add(new MediumCodeRange(start, end));
         }
      }

      /// <summary>
      /// Base type for medium code entries.
      /// </summary>
      public abstract class EntryBase
      {
         /// <summary>
         /// Serializes this entry to a binary writer.
         /// </summary>
         /// <param name="writer">Writer to use.</param>
         internal abstract void Serialize(BinaryWriter writer);
      }

      /// <summary>
      /// A single medium code.
      /// </summary>
      public class SingleMediumCode : EntryBase
      {
         /// <summary>
         /// Creates a new instance of this class.
         /// </summary>
         /// <param name="mediumCode">Medium code for this entry.</param>
         public SingleMediumCode(uint mediumCode)
         {
            MediumCode = mediumCode;
         }

         /// <summary>
         /// Gets the medium code for this entry.
         /// </summary>
         public uint MediumCode { get; private set; }

         /// <summary>
         /// Serializes this entry to a binary writer.
         /// </summary>
         /// <param name="writer">Writer to use.</param>
         internal override void Serialize(BinaryWriter writer)
         {
            writer.WriteUInt24(MediumCode);
         }

         /// <summary>
         /// Converts this item to a string.
         /// </summary>
         /// <returns>String representation of this item.</returns>
         public override string ToString()
         {
            return MediumCode.ToString();
         }
      }

      /// <summary>
      /// A medium code range.
      /// </summary>
      public class MediumCodeRange : EntryBase
      {
         /// <summary>
         /// Creates a new instance of this class.
         /// </summary>
         /// <param name="start">First medium code of this range.</param>
         /// <param name="end">Last medium code of this range.</param>
         public MediumCodeRange(uint start, uint end)
         {
            StartMediumCode = start;
            EndMediumCode = end;
         }

         /// <summary>
         /// Gets the first medium code of this range.
         /// </summary>
         public uint StartMediumCode { get; private set; }

         /// <summary>
         /// Gets the last medium code of this range.
         /// </summary>
         public uint EndMediumCode { get; private set; }

         /// <summary>
         /// Serializes the entry of this telegram into a writer.
         /// </summary>
         /// <param name="writer">Writer to use.</param>
         internal override void Serialize(BinaryWriter writer)
         {
            // The flag is merged into the start code only. The end code goes out plain, matching
            // DeserializePayload.
            writer.WriteUInt24(StartMediumCode | RangeFlag);
            writer.WriteUInt24(EndMediumCode);
         }

         /// <summary>
         /// Converts this instance to a string.
         /// </summary>
         /// <returns>String representation of this item.</returns>
         public override string ToString()
         {
            return string.Format("{0}...{1}", StartMediumCode, EndMediumCode);
         }
      }
   }
}
