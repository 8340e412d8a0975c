namespace GalleTec.Protocols.Seams.Core.Data
{
   /// <summary>
   /// Describes status of an antenna.
   /// </summary>
   public enum AntennaStatus
   {
      /// <summary>
      /// No ELA connected.
      /// </summary>
      NoElaConnected = 0,

      /// <summary>
      /// Connection status is OK.
      /// </summary>
      ConnectionOk = 1,

      /// <summary>
      /// No ELA connected (the name the EasyAccess ELM handling uses).
      /// </summary>
      NotConnected = NoElaConnected,

      /// <summary>
      /// Connection status is OK (the name the EasyAccess ELM handling uses).
      /// </summary>
      Connected = ConnectionOk
   }
}
