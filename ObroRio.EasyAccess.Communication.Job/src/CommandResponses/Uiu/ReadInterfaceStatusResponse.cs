/*
 * Decodes an interface status reply into at most six InterfaceStatus entries. Each entry comes
 * from a status value and an error value, numbered 1 to 6 in the order read. A reader failure
 * stops the loop early instead of failing the whole parse.
 */
using GalleTec.Protocols.Utility;
using System;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Uiu
{
    public class ReadInterfaceStatusResponse : CommandResult
    {
        public InterfaceStatus[] Statuses { get; private set; }

        public ReadInterfaceStatusResponse(byte commandCode, string data64)
            : base(commandCode, data64)
        { }

        public ReadInterfaceStatusResponse(byte commandCode, CommandReader reader)
        : base(commandCode, reader)
        { }

        protected override void ParseData()
        {
            var statuses = new List<InterfaceStatus>();
            // If the reader throws InvalidOperationException, the entries completed so far are
            // kept. A pair that fails on its error read is not added, so Statuses may hold fewer
            // than six entries.
            try
            {
                for (int i = 0; i < 6; i++)
                {
                    int status = Data.ReadInt(8);
                    int error = Data.ReadInt(8);
                    statuses.Add(new InterfaceStatus(i+1, status, error));
                }
            }
            catch (InvalidOperationException)
            { }

            Statuses = statuses.ToArray();
        }
    }
}
