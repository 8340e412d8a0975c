/*
 * An Exception subtype that only passes its message to the base constructor.
 */
using System;

namespace ObroRio.OssAccess.Domain.Core
{
    public class ServiceException : Exception
    {
        public ServiceException(string message) : base(message)
        {
        }
    }
}
