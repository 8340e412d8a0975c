/*
 * Base request for job modifications. Each instance gets a fresh request id and keeps the
 * lockingplan id, the user name and a list copy of the modifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Common.Services;

namespace ObroRio.EasyAccess.Data.WriteStore.Common
{
    public class JobModificationRequestBase : IRequest
    {
        public JobModificationRequestBase(int lockingplanId, string username, IEnumerable<IJobModification> modifications)
        {
            RequestId = Guid.NewGuid();
            LockingplanId = lockingplanId;
            Username = username;
            // ToList evaluates the sequence once, at construction. A null sequence throws
            // ArgumentNullException here.
            Modifications = modifications.ToList();
        }

        public Guid RequestId { get; private set; }
        public int LockingplanId { get; private set; }
        public string Username { get; private set; }
        public IEnumerable<IJobModification> Modifications { get; private set; }
    }
}
