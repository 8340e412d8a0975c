/*
 * Resolves serializers by their interface type, in one overload with a Philosophy passed in and in
 * one without.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers
{
    public interface IXmlSerializerFactory
    {
        T Resolve<T>() where T : IEntityXmlSerializer;

        T Resolve<T>(Philosophy philosophy) where T : IEntityXmlSerializer;
    }
}
