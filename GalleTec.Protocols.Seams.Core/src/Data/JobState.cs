namespace GalleTec.Protocols.Seams.Core.Data
{
   /// <summary>
   /// Result state of the job.
   /// </summary>
   public enum JobState
   {
      /// <summary>
      /// Job was skipped.
      /// </summary>
      JobSkipped = 0,

      /// <summary>
      /// Job was executed.
      /// </summary>
      JobExecuted = 1,

      /// <summary>
      /// Job was executed (the name the EasyAccess ELM handling uses).
      /// </summary>
      Completed = JobExecuted
   }
}
