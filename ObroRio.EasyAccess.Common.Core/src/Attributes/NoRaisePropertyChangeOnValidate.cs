/*
 * Declares an empty marker attribute that can be applied only to properties.
 */
namespace ObroRio.EasyAccess.Common.Core.Attributes
{
    using System;

    [AttributeUsage(System.AttributeTargets.Property)]
    public class NoRaisePropertyChangeOnValidate : Attribute
    {
    }
}
