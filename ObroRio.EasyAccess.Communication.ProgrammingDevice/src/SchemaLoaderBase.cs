/*
 * Builds and caches one compiled XmlSchemaSet from the schemas a subclass yields. Before a schema
 * is added, ProcessSchema strips top-level elements and simple types whose names were already
 * declared by an earlier schema, so Compile sees each global name once.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Schema;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice
{
    public abstract class SchemaLoaderBase : ISchemaLoader
    {
        /// <summary>
        /// Holds the names seen so far during one build. Elements and simple types share this one
        /// key space, and it also serves as the lock object.
        /// </summary>
        private readonly Dictionary<string, XmlSchemaObject> elementDictionary =
            new Dictionary<string, XmlSchemaObject>();

        private XmlSchemaSet set;

        protected abstract IEnumerable<XmlSchema> LoadSchemas();

        /// <inheritdoc />
        public XmlSchemaSet GetXsdSchemas()
        {
            // The first caller builds the set under the lock, and any concurrent or later caller
            // gets the cached instance.
            lock (this.elementDictionary)
            {
                if (this.set != null)
                {
                    return this.set;
                }

                var schemas = new XmlSchemaSet();

                foreach (var schema in this.LoadSchemas())
                {
                    schemas.Add(this.ProcessSchema(schema));
                }

                schemas.Compile();

                // The names are needed only while the set is being built, so they are cleared once
                // the set is cached.
                this.elementDictionary.Clear();
                this.set = schemas;

                return this.set;
            }
        }

        protected static XmlSchema GetSchemaFromAssembly(System.Type type, string schemaName)
        {
            // This overload prefixes the type's namespace, so "Response.xsd" is looked up as
            // "<namespace>.Schemas.Response.xsd".
            var schemaStream = type.Assembly.GetManifestResourceStream(type, string.Format("Schemas.{0}", schemaName));

            if (schemaStream == null)
            {
                throw new FileNotFoundException(schemaName);
            }

            return XmlSchema.Read(schemaStream, DummyValidator);
        }

        /// <summary>
        /// For example, if two schemas both declare a top-level element A, the second schema's A is
        /// removed. A simple type named like an earlier element also counts as a duplicate.
        /// </summary>
        private XmlSchema ProcessSchema(XmlSchema schema)
        {
            var duplicateLocalElements = new List<XmlSchemaObject>();

            foreach (var xmlSchemaObject in schema.Items)
            {
                var element = xmlSchemaObject as XmlSchemaElement;
                var simpleType = xmlSchemaObject as XmlSchemaSimpleType;

                if (element != null)
                {
                    if (this.elementDictionary.ContainsKey(element.Name))
                    {
                        duplicateLocalElements.Add(xmlSchemaObject);
                    }
                    else
                    {
                        this.elementDictionary.Add(element.Name, element);
                    }
                }
                else if (simpleType != null)
                {
                    if (this.elementDictionary.ContainsKey(simpleType.Name))
                    {
                        duplicateLocalElements.Add(xmlSchemaObject);
                    }
                    else
                    {
                        this.elementDictionary.Add(simpleType.Name, simpleType);
                    }
                }
            }

            // Removal happens after the loop, because changing Items during the foreach would
            // throw.
            duplicateLocalElements.ForEach(e => schema.Items.Remove(e));

            return schema;
        }

        /// <summary>
        /// This handler discards every event raised while reading a schema.
        /// </summary>
        private static void DummyValidator(object sender, ValidationEventArgs e)
        {
        }
    }
}
