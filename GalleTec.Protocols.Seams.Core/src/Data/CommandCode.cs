namespace GalleTec.Protocols.Seams.Core.Data
{
   /// <summary>
   /// Codes for SEAMS commands.
   /// </summary>
   public enum CommandCode
   {
      //
      // Communication test commands
      //

      /// <summary>
      /// Status command.
      /// </summary>
      StatusCommand = 0x0000,

      /// <summary>
      /// Status response.
      /// </summary>
      StatusResponse = 0x0001,

      /// <summary>
      /// Command to force a new ELA status reading.
      /// </summary>
      UpdateStatusCommand = 0x0002,

      /// <summary>
      /// Response to status update command.
      /// </summary>
      UpdateStatusResponse = 0x0003,

      //
      // State management commands
      //

      /// <summary>
      /// Reset MPX or LMX.
      /// </summary>
      ResetCommand = 0x0010,

      /// <summary>
      /// Reset response.
      /// </summary>
      ResetResponse = 0x0011,

      /// <summary>
      /// Neutralize after an EMS passed the ELA.
      /// </summary>
      NeutralizeCommand = 0x0012,

      /// <summary>
      /// Response to neutralize command.
      /// </summary>
      NeutralizeResponse = 0x0013,

      /// <summary>
      /// Announce that we're up and running again.
      /// </summary>
      AnnounceCommand = 0x0014,

      /// <summary>
      /// Response to announce command.
      /// </summary>
      AnnounceResponse = 0x0015,

      //
      // Job data commands
      //

      /// <summary>
      /// Command for job transfer.
      /// </summary>
      JobTransferCommand = 0x0020,

      /// <summary>
      /// Response to job transfer command.
      /// </summary>
      JobTransferResponse = 0x0021,

      /// <summary>
      /// Command to remove a queued job.
      /// </summary>
      DeleteJobCommand = 0x0022,

      /// <summary>
      /// Response to job deletion command.
      /// </summary>
      DeleteJobResponse = 0x0023,

      /// <summary>
      /// Command to remove a queued medium.
      /// </summary>
      KillMediaCommand = 0x0024,

      /// <summary>
      /// Response to medium removal command.
      /// </summary>
      KillMediaResponse = 0x0025,

      //
      // Reporting commands
      //

      /// <summary>
      /// Command to indicate that a job has been completed.
      /// </summary>
      JobDoneCommand = 0x0040,

      /// <summary>
      /// Response to job done command.
      /// </summary>
      JobDoneResponse = 0x0041,

      /// <summary>
      /// Command used for event data transfer.
      /// </summary>
      EventsCommand = 0x0042,

      /// <summary>
      /// Response to events command.
      /// </summary>
      EventsResponse = 0x0043,

      /// <summary>
      /// Command used for medium validation information.
      /// </summary>
      ValidationDateCommand = 0x0044,

      /// <summary>
      /// Response to medium information command.
      /// </summary>
      ValidationDateResponse = 0x0045
   }
}
