using System.IO;
using GalleTec.Protocols.Seams.Core.Data;

namespace GalleTec.Protocols.Seams.Core.Command
{
   /// <summary>
   /// Command to neutralize media after an emergency stop after the bulk station.
   /// </summary>
   public class NeutralizeCommand : CommandBase
   {
      /// <summary>
      /// Creates a new instance of this class.
      /// </summary>
      public NeutralizeCommand()
         : base(CommandCode.NeutralizeCommand)
      {
      }

      /// <summary>
      /// Serializes the command payload of this telegram.
      /// </summary>
      /// <param name="writer">Writer to use.</param>
      internal override void SerializePayload(BinaryWriter writer)
      {
      }

      /// <summary>
      /// Deserializes the command payload of this telegram.
      /// </summary>
      /// <param name="reader">Reader to use.</param>
      internal override void DeserializePayload(BinaryReader reader)
      {
      }
   }
}
