using GalleTec.Protocols.Seams.Core.Data;

namespace GalleTec.Protocols.Seams.Core.Command
{
   /// <summary>
   /// Base class for command telegrams.
   /// </summary>
   public abstract class CommandBase : TelegramBase
   {
      /// <summary>
      /// Creates a new instance of this class.
      /// </summary>
      /// <param name="commandCode">Command code of this command.</param>
      protected CommandBase(CommandCode commandCode)
         : base(commandCode)
      {
      }
   }
}
