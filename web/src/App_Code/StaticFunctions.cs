/*
 * Loads the editor's data files, validation rules, schema validator and three XSLT stylesheets
 * from the application directory, then publishes them into ASP.NET application state under fixed
 * keys. Every file is read before the lock is taken, so a failed load throws before any entry is
 * replaced.
 */
using System;
using System.Web;
using System.Xml;
using System.Xml.Xsl;

public static class StaticFunctions
{
    /// <summary>
    /// Loads the empty application, the dictionaries, the validation rules, the schemas and the
    /// three stylesheets from appDir into application state. Called at start and by Reload.aspx.
    /// </summary>
    public static void InitGWA(HttpApplicationState application)
    {
        string dir = GWAApp.Instance.appDir;

        XmlDocument inputXml = LoadXml(dir + "InputXml.xml");
        XmlDocument xmlSlowniki = LoadXml(dir + "XmlSlowniki.xml");
        XmlDocument validationXml = LoadXml(dir + "ValidationXml.xml");
        // The trailing backslash is needed because SchemaValidator appends version + ".xsd"
        // straight onto this path.
        SchemaValidator schemaValidator = new SchemaValidator(dir + "Schemas\\");
        XslTransform inputXslt = LoadXslt(dir + "InputXslt.xslt");
        XslTransform outputPodgladXslt = LoadXslt(dir + "OutputPodgladXslt.xslt");
        XslTransform xslt = LoadXslt(dir + "XSLT.xslt");

        // Locking keeps other writers from interleaving with these eight assignments.
        application.Lock();
        application["InputXml"] = inputXml;
        application["XmlSlowniki"] = xmlSlowniki;
        application["ValidationXml"] = validationXml;
        application["SchemaValidator"] = schemaValidator;
        application["InputXslt"] = inputXslt;
        application["OutputPodgladXslt"] = outputPodgladXslt;
        application["XSLT"] = xslt;
        application["workDir"] = GWAApp.Instance.workDir;
        application.UnLock();
    }

    private static XmlDocument LoadXml(string path)
    {
        XmlDocument doc = new XmlDocument();
        // With no resolver, external DTDs and entities are not fetched while loading.
        doc.XmlResolver = null;
        doc.Load(path);
        return doc;
    }

    private static XslTransform LoadXslt(string path)
    {
        XslTransform xslt = new XslTransform();
        xslt.Load(path);
        return xslt;
    }
}
