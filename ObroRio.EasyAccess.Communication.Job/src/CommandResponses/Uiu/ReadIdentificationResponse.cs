/*
 * Decodes an identification reply into device codes, text fields and network settings. ParseData
 * reads from Data in a fixed wire order. The wire order differs from the order in which the
 * properties are declared, so the two must not be aligned with each other. UserAccount and
 * Password are not read from the payload and always return an empty string.
 */
using GalleTec.Protocols.Utility;
using System;
using System.Text;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Uiu
{
    public class ReadIdentificationResponse : CommandResult
    {
        public int CompanyCode { get; private set; }

        public byte SystemCode { get; private set; }

        public int UiuNumber { get; private set; }

        public string Model { get; private set; }

        public string Firmware { get; private set; }

        public byte InterfaceCount { get; private set; }

        public byte CommunicationInterface { get; private set; }

        public byte CommunicationProtocol { get; private set; }

        public byte PhilosophyModel { get; private set; }

        public string EthernetAddress { get; private set; }

        public string IpAddress { get; private set; }

        public int TcpSenderPort { get; private set; }

        public int TcpReceiverPort { get; private set; }

        public string UserAccount
        {
            get { return string.Empty; }
        }

        public string Password
        {
            get { return string.Empty; }
        }

        public ReadIdentificationResponse(byte commandCode, string data64)
            : base(commandCode, data64)
        { }

        public ReadIdentificationResponse(byte commandCode, CommandReader reader)
        : base(commandCode, reader)
        { }

        protected override void ParseData()
        {
            this.CompanyCode = Data.ReadInt(16);
            this.SystemCode = Data.ReadByte();
            this.UiuNumber = Data.ReadInt(16);

            // Model takes 12 bytes and Firmware takes 6, each decoded as ASCII exactly as
            // received, so any padding bytes stay part of the string.
            Byte[] tempBytes = Data.ReadBytes(12);
            this.Model = System.Text.Encoding.ASCII.GetString(tempBytes);

            tempBytes = Data.ReadBytes(6);
            this.Firmware = System.Text.Encoding.ASCII.GetString(tempBytes);

            // CommunicationInterface and CommunicationProtocol come before InterfaceCount on the
            // wire.
            this.CommunicationInterface = Data.ReadByte();
            this.CommunicationProtocol = Data.ReadByte();

            this.InterfaceCount = Data.ReadByte();
            this.PhilosophyModel = Data.ReadByte();

            // The six bytes are reversed and each is written as two uppercase hex digits followed
            // by a space, so the result is 18 characters long and ends with a space.
            tempBytes = Data.ReadBytes(6);
            Array.Reverse(tempBytes);
            this.EthernetAddress = string.Empty;
            foreach (byte temp in tempBytes)
            {
                this.EthernetAddress += string.Format("{0:X2} ", temp);
            }

            // The four bytes are reversed before they are joined as decimal numbers with dots, so
            // the last byte received becomes the first part of the text.
            tempBytes = Data.ReadBytes(4);
            Array.Reverse(tempBytes);
            this.IpAddress = string.Join(".", tempBytes);

            this.TcpSenderPort = Data.ReadInt(16);
            this.TcpReceiverPort = Data.ReadInt(16);
        }
    }
}
