using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;

/// <summary>
/// Checks an application against the XSD of its version, one file per version named
/// "version.xsd" in the schema folder.
/// </summary>
public class SchemaValidator
{
    private string schemaDir;

    public SchemaValidator(string schemaDir)
    {
        this.schemaDir = schemaDir;
    }

    public bool hasVersionSchema(string version)
    {
        return File.Exists(schemaDir + version + ".xsd");
    }

    /// <summary>
    /// True when the document is valid against its version's schema; false when it breaks the
    /// schema or no schema exists for that version.
    /// </summary>
    public bool ValidateXml(XmlDocument doc, string version)
    {
        if (!hasVersionSchema(version)) return false;
        XmlReaderSettings settings = new XmlReaderSettings();
        settings.ValidationType = ValidationType.Schema;
        settings.Schemas.Add(null, schemaDir + version + ".xsd");
        try
        {
            using (XmlReader reader = XmlReader.Create(new StringReader(doc.OuterXml), settings))
            {
                while (reader.Read()) { }
            }
            return true;
        }
        catch (XmlSchemaValidationException)
        {
            return false;
        }
        catch (XmlException)
        {
            return false;
        }
    }
}
