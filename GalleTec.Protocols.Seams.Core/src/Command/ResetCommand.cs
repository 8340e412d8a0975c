using System.IO;
using GalleTec.Protocols.Seams.Core.Data;

namespace GalleTec.Protocols.Seams.Core.Command
{
   /// <summary>
   /// <para>Command to clear all queued jobs and media.</para>
   /// <para>If the receiver gets this command it shall delete all its queued jobs.</para>
   /// </summary>
   public class ResetCommand : CommandBase
   {
      /// <summary>
      /// Creates a new instance of this class.
      /// </summary>
      public ResetCommand()
         : base(CommandCode.ResetCommand)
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
