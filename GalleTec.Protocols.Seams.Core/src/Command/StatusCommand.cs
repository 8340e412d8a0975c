using System;
using System.IO;
using GalleTec.Protocols.Seams.Core.Data;
using GalleTec.Protocols.Seams.Core.Utility;

namespace GalleTec.Protocols.Seams.Core.Command
{
   /// <summary>
   /// Status command to send to locations such as ELAs.
   /// </summary>
   public class StatusCommand : CommandBase
   {
      /// <summary>
      /// Creates a new instance of this class.
      /// </summary>
      public StatusCommand()
         : base(CommandCode.StatusCommand)
      {
      }

      /// <summary>
      /// Gets or sets the facility code (location code) of the sender.
      /// </summary>
      public ushort FacilityCode { get; set; }

      /// <summary>
      /// Gets or sets the system code of the sender.
      /// </summary>
      public byte SystemCode { get; set; }

      /// <summary>
      /// Gets or sets the timestamp of this command and its BCR response.
      /// </summary>
      public DateTime Timestamp { get; set; }

      /// <summary>
      /// Serializes the command payload of this telegram.
      /// </summary>
      /// <param name="writer">Writer to use.</param>
      internal override void SerializePayload(BinaryWriter writer)
      {
         // These three fields form the whole payload. Their order must match DeserializePayload
         // exactly: 2-byte facility code, 1-byte system code, then the timestamp.
         writer.Write(FacilityCode);
         writer.Write(SystemCode);
         // The timestamp format is owned by the WriteTimestamp/ReadTimestamp pair, so both ends
         // must use it.
         writer.WriteTimestamp(Timestamp);
      }

      /// <summary>
      /// Deserializes the command payload of this telegram.
      /// </summary>
      /// <param name="reader">Reader to use.</param>
      internal override void DeserializePayload(BinaryReader reader)
      {
         FacilityCode = reader.ReadUInt16();
         SystemCode = reader.ReadByte();
         Timestamp = reader.ReadTimestamp();
      }
   }
}
