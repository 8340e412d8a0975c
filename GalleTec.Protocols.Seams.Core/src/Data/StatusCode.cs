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
      BadParameter = 0x43,

      //
      // The names the EasyAccess ELM handling compares with (same codes as above)
      //

      /// <summary>
      /// Reception and processing ok.
      /// </summary>
      OK = Ok,

      /// <summary>
      /// Reception and processing ok (status response).
      /// </summary>
      Success = Ok,

      /// <summary>
      /// The job to delete is not on the device.
      /// </summary>
      NotAvailableOnDevice = JobNotFound,

      /// <summary>
      /// The device reports a general (software) error.
      /// </summary>
      SoftwareError = GeneralError,

      /// <summary>
      /// The facility code of a status command is not the device's locking plan company.
      /// </summary>
      InvalidLockingPlanCompany = BadParameter
   }
}
