/*
 * Rewrites a document in place with an XSLT stylesheet embedded in this assembly, replacing the
 * document's root with the transformed root.
 */
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Xsl;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Validators;

internal class Transformation : ITransformation
{
    private readonly string xsltFile;

    public Transformation(string xsltFile)
    {
        this.xsltFile = xsltFile;
    }

    public void Transform(XDocument document)
    {
        if (document.Root == null)
        {
            return;
        }

        var xslt = new XslCompiledTransform();
        // The resource name is HostSystemManager's namespace, a dot, then the file name. A missing
        // resource, like a document with no root, leaves the document unchanged.
        using var xsltFileStream = typeof(HostSystemManager).Assembly.GetManifestResourceStream(typeof(HostSystemManager).Namespace + "." + xsltFile);
        if (xsltFileStream == null)
        {
            return;
        }

        using var xsltReader = XmlReader.Create(xsltFileStream);

        xslt.Load(xsltReader);

        var writerSettings = new XmlWriterSettings
        {
            Indent = true
        };

        var sb = new StringBuilder();
        using var resultWriter = XmlWriter.Create(sb, writerSettings);

        xslt.Transform(document.CreateReader(), resultWriter);

        resultWriter.Close();
        resultWriter.Flush();

        var resultXdoc = XDocument.Parse(sb.ToString());

        // The transformed output must contain a root element. The caller's document object is
        // modified; no copy is returned.
        document.Elements().First().ReplaceWith(resultXdoc.Elements().First());
    }
}
