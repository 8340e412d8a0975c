/*
 * An exception type whose only constructor requires a message and the exception that caused it.
 */
using System;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Validators;

public class TransformException : Exception
{
    public TransformException(string message, Exception exception) : base(message, exception)
    {
    }
}
