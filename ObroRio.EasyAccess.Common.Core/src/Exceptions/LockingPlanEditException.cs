/*
 * Defines a serializable exception that carries a locking plan id and a locking plan state. Both
 * values are set only through the constructor, and both are written into the serialization data.
 */
namespace ObroRio.EasyAccess.Common.Core.Exceptions
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    [Serializable]
    public class LockingPlanEditException : Exception
    {
        public int LockingPlanId { get; private set; }

        public int LockingPlanState { get; private set; }

        /// <summary>
        /// No message is passed to the base constructor, so the exception keeps the default
        /// message.
        /// </summary>
        public LockingPlanEditException(int lockingPlanId, int lockingPlanState)
        {
            this.LockingPlanId = lockingPlanId;
            this.LockingPlanState = lockingPlanState;
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Base exception data is written first, and then both values are added under keys that
            // match their property names.
            base.GetObjectData(info, context);
            info.AddValue("LockingPlanId", this.LockingPlanId);
            info.AddValue("LockingPlanState", this.LockingPlanState);
        }
    }
}
