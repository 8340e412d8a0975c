using System.IO;
using GalleTec.Protocols.Seams.Core.Data;

namespace GalleTec.Protocols.Seams.Core.Command
{
   /// <summary>
   /// Command to re-probe the target location (such as ELA).
   /// </summary>
   /// <remarks>
   /// Shall be implemented in MPX and LMX.
   /// </remarks>
   public class UpdateStatusCommand : CommandBase
   {
      /// <summary>
      /// Creates a new instance of this class.
      /// </summary>
      public UpdateStatusCommand()
         : base(CommandCode.UpdateStatusCommand)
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
