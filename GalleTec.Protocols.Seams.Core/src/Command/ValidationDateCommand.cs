using System;
using System.IO;
using GalleTec.Protocols.Seams.Core.Data;
using GalleTec.Protocols.Seams.Core.Utility;
using GalleTec.Utility.Core.Data;

namespace GalleTec.Protocols.Seams.Core.Command
{
   /// <summary>
   /// Command for sending medium validation information.
   /// </summary>
   public class ValidationDateCommand : CommandBase
   {
      private uint _mediumCode;

      /// <summary>
      /// Creates a new instance of this class.
      /// </summary>
      public ValidationDateCommand()
         : base(CommandCode.ValidationDateCommand)
      {
      }

      /// <summary>
      /// Gets or sets the medium code of the medium.
      /// </summary>
      /// <exception cref="ArgumentOutOfRangeException">The value is greater than 101001.</exception>
      public uint MediumCode
      {
         set
         {
            // Codes above 101001 are rejected. The setter also runs on deserialization, so a
            // larger received code throws there too.
            if (value > 101001)
            {
               throw new ArgumentOutOfRangeException("value");
            }
            _mediumCode = value;
         }
         get
         {
            return _mediumCode;
         }
      }

      /// <summary>
      /// Gets or sets the validation date of the medium, if any.
      /// </summary>
      public DateTime? ValidationDate { get; set; }

      /// <summary>
      /// Serializes the command payload of this telegram.
      /// </summary>
      /// <param name="writer">Writer to use.</param>
      internal override void SerializePayload(BinaryWriter writer)
      {
         writer.WriteUInt24(MediumCode);
         if (ValidationDate.HasValue)
         {
            writer.Write((byte)ValidationDate.Value.Day);
            writer.Write((byte)ValidationDate.Value.Month);
            // Only two year digits are sent, so 2024 goes out as 24 and is read back as 2024.
            writer.Write((byte)(ValidationDate.Value.Year % 100));
         }
         else
         {
            // Three zero bytes stand for "no validation date"; the payload stays 6 bytes either
            // way.
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
         }
      }

      /// <summary>
      /// Deserializes the command payload of this telegram.
      /// </summary>
      /// <param name="reader">Reader to use.</param>
      internal override void DeserializePayload(BinaryReader reader)
      {
         MediumCode = reader.ReadUInt24();
         var day = reader.ReadByte();
         var month = reader.ReadByte();
         int year = reader.ReadByte();
         // The year always comes back as 2000 to 2099. Whatever a zero or impossible day or month
         // yields is up to TryCreate.
         ValidationDate = DateTimeFactory.TryCreate(year + 2000, month, day);
      }
   }
}
