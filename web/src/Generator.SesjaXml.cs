/*
 * Keeps the application XML as a string in session state, parsing it into a new XmlDocument on
 * each read and storing its OuterXml on each write; a missing session entry sends the user to
 * SessionEnd.aspx, and RenderHTML hands a copy of a document to the page's Xml control with a mode
 * parameter.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.Schema;
using System.Xml.Serialization;

public partial class Generator : System.Web.UI.Page
{
    #region XML

    private XmlDocument GetSessionXml()
    {
        if (Session["WniosekXml"] == null)
        {
            // Redirect with one argument ends the response by default, so callers normally never
            // receive this null.
            Response.Redirect("SessionEnd.aspx");
            return null;
        }
        string xmlString = (string)Session["WniosekXml"];

        XmlDocument xmlDoc = new XmlDocument();
        // LoadXml throws if the stored string is not well-formed XML.
        xmlDoc.LoadXml(xmlString);
        return xmlDoc;
    }

    private void SetSessionXml(XmlDocument xmlDoc)
    {
        string xmlString = xmlDoc.OuterXml;

        Session["WniosekXml"] = xmlString;
    }

    #endregion

    /// <summary>
    /// Render HTML with specified mode
    /// </summary>
    protected void RenderHTML(XmlDocument xmlDoc, string mode)
    {
        // Deep copy, so the objects added below change neither the caller's document nor what is
        // stored in session.
        XmlDocument xmlDocHtml = (XmlDocument)xmlDoc.Clone();

        // Add dictionaries Objects
        DodajSlowniki(xmlDocHtml);

        // A fresh list each call matters because AddParam throws when a list already holds a
        // parameter with that name.
        Xml1.TransformArgumentList = new XsltArgumentList();
        Xml1.TransformArgumentList.AddParam("mode", "", mode);

        Xml1.Document = xmlDocHtml;
    }

    protected XsltArgumentList aList;
    protected bool sprawdzania;
    protected XmlDocument workXmlDoc;
}
