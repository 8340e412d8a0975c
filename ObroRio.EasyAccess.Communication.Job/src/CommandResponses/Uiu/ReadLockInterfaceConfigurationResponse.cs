/*
 * Decodes a lock interface configuration reply into slot settings, check flags, timing values and
 * the interface type. ParseData reads every field in wire order from Data, mostly in 8-unit
 * widths. The only exceptions are a 16-unit LED pulse time, a 2/6 split byte and a trailing
 * 32-unit property value.
 */
using GalleTec.Protocols.Utility;
using System;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Uiu
{
    public class ReadLockInterfaceConfigurationResponse : CommandResult
    {
        public int SlotMode { get; private set; }

        public int SlotValue1 { get; private set; }

        public int SlotValue2 { get; private set; }

        public int SlotValue3 { get; private set; }

        public int SlotValue4 { get; private set; }

        public int SlotValue5 { get; private set; }

        public int SlotValue6 { get; private set; }

        public bool DoorConfiguration { get; private set; }

        public bool EnableExtendedAccessData { get; private set; }

        public bool CompanyCodeCheck { get; private set; }

        public bool IdentificationCheck { get; private set; }

        public bool GlobalOnlineOffline { get; private set; }

        public int LedPulseTime { get; private set; }

        public bool EvaluateRejectedMedium { get; private set; }

        public int NumberOfAccepts { get; private set; }

        public bool KemaKeySelection { get; private set; }

        public int SwoVisibilityAndConfiguration { get; private set; }

        public int SlotGroup { get; private set; }

        public int TroubleInAndOut { get; private set; }

        public byte SecurityMode { get; private set; }

        public int OnlineState { get; private set; }

        public UiuInterface Interface { get; private set; }

        public Int32 UiuInterfaceProperties { get; private set; }

        public ReadLockInterfaceConfigurationResponse(byte commandCode, string data64)
            : base(commandCode, data64)
        { }

        public ReadLockInterfaceConfigurationResponse(byte commandCode, CommandReader reader)
        : base(commandCode, reader)
        { }

        protected override void ParseData()
        {
            // The slot mode is followed by six slot values, each read with width 8.
            this.SlotMode = Data.ReadInt(8);
            this.SlotValue1 = Data.ReadInt(8);
            this.SlotValue2 = Data.ReadInt(8);
            this.SlotValue3 = Data.ReadInt(8);
            this.SlotValue4 = Data.ReadInt(8);
            this.SlotValue5 = Data.ReadInt(8);
            this.SlotValue6 = Data.ReadInt(8);
            this.DoorConfiguration = Data.ReadBool(8);
            this.EnableExtendedAccessData = Data.ReadBool(8);
            this.CompanyCodeCheck = Data.ReadBool(8);
            this.IdentificationCheck = Data.ReadBool(8);
            this.GlobalOnlineOffline = Data.ReadBool(8);
            // LedPulseTime is the only 16-wide field among the settings.
            this.LedPulseTime = Data.ReadInt(16);
            this.EvaluateRejectedMedium = Data.ReadBool(8);
            this.NumberOfAccepts = Data.ReadInt(8);
            this.KemaKeySelection = Data.ReadBool(8);
            this.SwoVisibilityAndConfiguration = Data.ReadInt(8);
            this.SlotGroup = Data.ReadInt(8);
            this.TroubleInAndOut = Data.ReadInt(8);
            this.SecurityMode = (byte)Data.ReadInt(8);

            // The width arguments 2 and 6 add up to one 8-wide unit, so OnlineState shares a
            // single byte with the following value. Interface then starts at the next byte
            // boundary.
            this.OnlineState = Data.ReadInt(2);
            int temp = Data.ReadInt(6);
            this.Interface = (UiuInterface)Data.ReadInt(8);

            // The 32-wide property value is read last, after the interface type.
            this.UiuInterfaceProperties = Data.ReadInt(32);
        }
    }
}
