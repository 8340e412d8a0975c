namespace GalleTec.Protocols.Seams.Core.Data
{
   /// <summary>
   /// Status codes for command responses.
   /// </summary>
   public enum StatusCode
   {
      /// <summary>
      /// Reception and processing ok.
      /// </summary>
      Ok = 0x00,

      /// <summary>
      /// Job not found in delete job command.
      /// </summary>
      JobNotFound = 0x01,

      /// <summary>
      /// Incorrect length.
      /// </summary>
      BadLength = 0x40,

      /// <summary>
      /// General error.
      /// </summary>
      GeneralError = 0x41,

      /// <summary>
      /// Storage error.
      /// </summary>
      StorageError = 0x42,

      /// <summary>
      /// Bad parameter.
      /// </summary>
      BadParameter = 0x43
   }
}
