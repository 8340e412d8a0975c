using System.Xml.Linq;

namespace ObroRio.EasyAccess.Data.Model.Extensions
{
    /// <summary>
    /// Serialization takes this interface's Position value into account, so only properties with a
    /// Position of zero or more are written.
    /// </summary>
    internal interface ISerializerAttribute
    {
        /// <summary>
        /// Position of element. All elements with Position >= 0 are considered, 
        /// others are passed (for example some Data Annotations)
        /// </summary>
        int Position { get; }

        /// <summary>
        /// Name to be used as serialized element name. 
        /// If it's not defined, XName.Namespace + PropertyInfo.Name will be used
        /// </summary>
        XName SerializedName { get; }

        /// <summary>
        /// Element serializer type override.
        /// </summary>
        SerializerType SerializerOverride { get; }
    }
}
