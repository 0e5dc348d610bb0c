/*
 * Renders a preview of the session's WniosekXml through the application-wide XslTransform held by
 * the Xml1 control. Before parsing, CRLF character references are turned into escaped "<br>" text.
 * The dictionary data from application state is added, and picturePath is passed as ".". Any
 * failure, such as a missing session value, redirects to SessionEnd.aspx.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.Xml.Xsl;

public partial class Podglad : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            String xmlApp = (String)Session["WniosekXml"];
            Xml1.Transform = (XslTransform)Application["OutputPodgladXslt"];
            // This replacement runs on the raw string, so "&#xD;&#xA;" becomes "&lt;br&gt;", which
            // parses as the literal text "<br>".
            xmlApp = xmlApp.Replace("&#xD;&#xA;", "&lt;br&gt;");
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlApp);

            DodajSlowniki(xmlDoc);

            XsltArgumentList xslArg = new XsltArgumentList();
            xslArg.Clear();
            xslArg.AddParam("picturePath", "", ".");

            Xml1.TransformArgumentList = xslArg;
            Xml1.Document = xmlDoc;

            UsunSlowniki(xmlDoc);
        }
        catch (Exception){
            Response.Redirect("SessionEnd.aspx");
        }
    }

    private void DodajSlowniki(XmlDocument xmlDoc)
    {
        XmlNode x = xmlDoc.SelectSingleNode("//Slowniki/Slowniki");
        if (x == null)
        {
            XmlDocument slowniki = (XmlDocument)Application["XmlSlowniki"];

            XmlNode s = xmlDoc.CreateElement("Slowniki");
            // The shared Slowniki element is copied through its OuterXml string, so the
            // application-level document is not changed.
            s.InnerXml = ((XmlElement)slowniki.DocumentElement.SelectSingleNode("Slowniki")).OuterXml;

            xmlDoc.DocumentElement.AppendChild(s);
        }
    }
    
    private void UsunSlowniki(XmlDocument xmlDoc)
    {
        XmlNode x = xmlDoc.SelectSingleNode("Slowniki");
        if (x != null)
        {
            xmlDoc.DocumentElement.RemoveChild(x);
        }
    }
}
