/*
 * Supplies SchemaLoaderBase with the embedded response schemas, one for each named response
 * processor.
 */
using System.Collections.Generic;
using System.Xml.Schema;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice
{
    public class SchemaLoader : SchemaLoaderBase
    {
        /// <summary>
        /// The iterator is lazy, so each schema is read only when the base class enumerates it, and
        /// the yield order decides which schema keeps a duplicated top-level name: the earlier one
        /// wins.
        /// </summary>
        protected override IEnumerable<XmlSchema> LoadSchemas()
        {
            var type = typeof(SchemaLoader);

            yield return GetSchemaFromAssembly(type, "DoComponentJobResponse.xsd");
            yield return GetSchemaFromAssembly(type, "DoMediumJobResponse.xsd");
            yield return GetSchemaFromAssembly(type, "GetComponentsJobsResultsResponse.xsd");
            yield return GetSchemaFromAssembly(type, "GetComponentsTransactionsResponse.xsd");
            yield return GetSchemaFromAssembly(type, "GetDeviceDateTimeResponse.xsd");
            yield return GetSchemaFromAssembly(type, "GetDeviceInfoResponse.xsd");
            yield return GetSchemaFromAssembly(type, "GetMediaEventsResponse.xsd");
            yield return GetSchemaFromAssembly(type, "GetMediaJobsResultsResponse.xsd");
            // Response.xsd comes last, so any global name it shares with an earlier file is
            // dropped from it.
            yield return GetSchemaFromAssembly(type, "Response.xsd");
        }
    }
}
