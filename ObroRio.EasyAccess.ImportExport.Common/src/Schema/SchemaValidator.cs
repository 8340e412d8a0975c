using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml;

namespace ObroRio.EasyAccess.ImportExport.Common.Schema
{
    /// <summary>
    /// Represent a schema validator that validates xml documents against one or more schemas.
    /// </summary>
    public class SchemaValidator : ISchemaValidator
    {
        private readonly IExportSchemaLocator schemaLocator;
        /// <summary>
        /// Messages from the last validation only; the list is cleared at the start of each run, so
        /// one validator instance is not meant for parallel calls.
        /// </summary>
        private readonly List<string> schemaValidationErrorsAndWarnings = new List<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="SchemaValidator"/> class.
        /// </summary>
        /// <param name="schemaLocator">The factory.</param>
        public SchemaValidator(IExportSchemaLocator schemaLocator)
        {
            if (schemaLocator == null)
            {
                throw new ArgumentNullException("schemaLocator");
            }

            this.schemaLocator = schemaLocator;
        }

        /// <summary>
        /// Gets the description of an element.
        /// </summary>
        /// <value>The description of one element identified for validation, as given by the validation process.</value>
        public string[] ValidationErrorsAndWarnings
        {
            get { return this.schemaValidationErrorsAndWarnings.ToArray(); }
        }

        /// <summary>
        /// Determines whether the specified XML <see cref="Stream"/> represents a valid file.
        /// </summary>
        /// <param name="xmlFileStream">The XML file stream.</param>
        /// <param name="type">The schema for the export.</param>
        /// <returns>True if the file is a valid document; otherwise false</returns>
        public bool IsValidFile(Stream xmlFileStream, SchemaType type)
        {
            var schema = this.schemaLocator.GetSchema(type);

            this.schemaValidationErrorsAndWarnings.Clear();

            var readerSettings = new XmlReaderSettings();

            readerSettings.Schemas.Add(schema);
            readerSettings.ValidationType = ValidationType.Schema;
            // Warnings count as failures too: any message makes the file invalid.
            readerSettings.ValidationEventHandler += (sender, args) =>
            {
                if ((args.Severity == XmlSeverityType.Error) || (args.Severity == XmlSeverityType.Warning))
                {
                    this.schemaValidationErrorsAndWarnings.Add(args.Message);
                }
            };

            var r = XmlReader.Create(xmlFileStream, readerSettings);

            // Reading to the end is what drives validation; the content itself is not used.
            while (r.Read())
            {
                // just parse the document
            }

            // The stream is rewound so the caller can read it again; it must therefore be
            // seekable.
            xmlFileStream.Position = 0;

            return !this.schemaValidationErrorsAndWarnings.Any();
        }

        /// <summary>
        /// Determines whether the specified XML document is a valid document.
        /// </summary>
        /// <param name="document">The document to check.</param>
        /// <param name="type">The schema for the export.</param>
        /// <returns>
        ///   True if the specified document is valid; otherwise, false.
        /// </returns>
        public bool IsValidDocument(XDocument document, SchemaType type)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            using (var xmlStreamCopy = new MemoryStream())
            {
                // The document is saved to a memory stream so it goes through the same
                // reader-based validation as a file.
                document.Save(xmlStreamCopy);
                xmlStreamCopy.Position = 0;

                return this.IsValidFile(xmlStreamCopy, type);
            }
        }
    }
}
