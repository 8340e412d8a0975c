using System;

namespace ObroRio.EasyAccess.Data.Model.Extensions
{
    /// <summary>
    /// Each flag is a distinct bit, so options combine with bitwise OR and are tested with HasFlag
    /// or a mask; zero names no option.
    /// </summary>
    [Flags] 
    public enum SerializerType
    {
        PassThrough = 0x1,
        AsString = 0x4,
        BoolAsInteger = 0x8,
        AsEnum = 0x10,
        AsEntityId = 0x20,
        SkipIfEmpty = 0x100,
        HasPriority = 0x200,
        ContainsElement = 0x400,
        MultipleOccurences = 0x800,

        /// <summary>
        /// Mask of the bits that say how a value is written (PassThrough to AsEntityId); the bits
        /// above it only modify that.
        /// </summary>
        SerializerTypeFlag = 0xFF,

        // The names the medium serializer's rules give three of the options above: an optional
        // element, a rule that reads and writes the whole element, one element per language.
        Default = SkipIfEmpty,
        Complex = ContainsElement,
        Localized = MultipleOccurences,
        SerializeFromEntity = 0x8000,
        Serializer = 0x10000,
        Xml = 0x20000
    }
}
