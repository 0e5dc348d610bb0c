/*
 * Sends one of four files (PDF, XML, HTML or CSV) to the client, chosen by the "type" query value
 * and located under GWAApp.Instance.workDir plus the session's DirName. The PDF is sent byte for
 * byte. The XML is loaded and has its Slowniki and ListaBledow nodes removed in memory before
 * being sent as UTF-8. The HTML is decoded from Windows-1250 and written as the response body. The
 * CSV is not read from disk: exportToCsv builds it from the session's WniosekXml. Any exception
 * clears and closes the response.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.IO;
using System.Text;

public partial class Download: System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // With no query string at all, nothing is written here and the page renders its own
            // markup.
            if (Request.QueryString.Count > 0)
            {
                String parametr = Request.QueryString["type"];
                // The path is joined by plain concatenation as workDir + DirName +
                // "\\Wniosek.ext", with no separator added between workDir and DirName.
                String dirName = (String)Session["DirName"];
                String plikDoPobrania = String.Empty;

                // Any type other than p, x, h or c returns before a header is written. For "c" the
                // path is built but never used.
                if (parametr == "p")
                    plikDoPobrania = GWAApp.Instance.workDir + dirName + "\\Wniosek.pdf";
                else if (parametr == "x")
                    plikDoPobrania = GWAApp.Instance.workDir + dirName + "\\Wniosek.xml";
                else if (parametr == "h")
                    plikDoPobrania = GWAApp.Instance.workDir + dirName + "\\Wniosek.html";
                else if (parametr == "c")
                    plikDoPobrania = GWAApp.Instance.workDir + dirName + "\\Wniosek.csv";
                else
                    return;

                if (parametr == "x")
                {
                    System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                    // A null resolver keeps XmlDocument from fetching any external DTD or entity
                    // while loading.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(plikDoPobrania);

                    // The XPath "Slowniki" finds only a direct child of the root, so removing it
                    // from DocumentElement matches where it was found.
                    XmlNode slowniki = xmlDoc.DocumentElement.SelectSingleNode("Slowniki");
                    if (slowniki != null)
                        xmlDoc.DocumentElement.RemoveChild(slowniki);

                    // "//ListaBledow" searches the whole document, but RemoveChild on the root
                    // succeeds only if the node is a direct child of it. Otherwise RemoveChild
                    // throws and the catch below ends the response.
                    XmlElement listaBledow = (XmlElement)xmlDoc.DocumentElement.SelectSingleNode("//ListaBledow");
                    if (listaBledow != null)
                        xmlDoc.DocumentElement.RemoveChild(listaBledow);

                    // The removals change only this in-memory copy, and Wniosek.xml on disk is
                    // left as it was.
                    String strXmlDoc = xmlDoc.OuterXml;
                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(strXmlDoc);
                    // Clear drops any page output buffered so far, so the body holds only the
                    // attachment bytes.
                    Response.Clear();
                    Response.AddHeader("Content-Type", "binary/octet-stream");
                    // Content-Length is the UTF-8 byte count, not the char count, so each
                    // non-ASCII letter adds two bytes or more.
                    Response.AddHeader("Content-Length", bytes.Length.ToString());
                    Response.AddHeader("Content-Disposition", "attachment; filename=Wniosek.xml; size=" + bytes.Length);
                    // The first Flush sends the headers, and the second pushes the body after
                    // BinaryWrite.
                    Response.Flush();
                    Response.BinaryWrite(bytes);
                    Response.Flush();
                }
                else if (parametr == "p")
                {
                    FileInfo file = new FileInfo(plikDoPobrania);
                    FileStream contents = file.Open(FileMode.Open, FileAccess.Read);

                    // file.Length is a long, and the cast limits this branch to files whose size
                    // fits in an int.
                    int length = (Int32)file.Length;
                    byte[] buffer = new byte[length];

                    contents.Read(buffer, 0, length);
                    // The file handle is released before any response output starts.
                    contents.Close();
                    contents.Dispose();

                    Response.Clear();
                    Response.AddHeader("Content-Type", "binary/octet-stream");
                    Response.AddHeader("Content-Length", buffer.Length.ToString());
                    // file.Name holds only the last path part, here Wniosek.pdf, without the
                    // directory.
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + file.Name + "; size=" + buffer.Length.ToString());
                    Response.Flush();
                    Response.BinaryWrite(buffer);
                    Response.Flush();
                }
                else if (parametr == "c")
                {
                    // The CSV content comes from the session XML, so it reflects the session's
                    // current state rather than anything saved under workDir.
                    StringBuilder csvContent = exportToCsv();
                    // Encoding.Unicode is UTF-16 little-endian, and GetBytes adds no byte-order
                    // mark. A 10-char line with its CRLF (12 chars) therefore becomes 24 bytes.
                    byte[] bytes = System.Text.Encoding.Unicode.GetBytes(csvContent.ToString());
                    Response.Clear();
                    // Headers for this response are encoded with the system's default ANSI code
                    // page.
                    Response.HeaderEncoding = System.Text.Encoding.Default;
                    Response.AddHeader("Content-Type", "binary/octet-stream");
                    Response.AddHeader("Content-Length", bytes.Length.ToString());
                    Response.AddHeader("Content-Disposition", "attachment; filename=Wniosek.csv; size=" + bytes.Length.ToString());
                    Response.Flush();
                    Response.BinaryWrite(bytes);
                    Response.Flush();
                }
                else if (parametr == "h")
                {
                    FileInfo file = new FileInfo(plikDoPobrania);
                    // Action writes the page in Windows-1250.
                    StreamReader reader = new StreamReader(plikDoPobrania, System.Text.Encoding.GetEncoding("Windows-1250"));

                    // The buffer is sized by the file's length in bytes, and only the chars read
                    // from it are written out.
                    int length = (Int32)file.Length;
                    char[] buffer = new char[length];

                    length = reader.Read(buffer, 0, length);
                    reader.Close();
                    reader.Dispose();

                    Response.Clear();
                    Response.Flush();
                    // No Content-Disposition is added in this branch, so the HTML goes out as the
                    // page body rather than as an attachment, re-encoded with the response's own
                    // encoding.
                    Response.Write(buffer, 0, length);
                    Response.Flush();
                }

            }

        }
        catch (System.Exception)
        {
            // A missing file, a missing session value or a failed XML load all end here. The
            // client gets a closed connection rather than an error page.
            Response.Clear();
            Response.Close();
        }
    }

    /// <summary>
    /// Builds the CSV from the session's WniosekXml, writing one line per Kategoria under
    /// SzczegolowyBudzetProjektu. Fields are separated by ";", and each line also ends with ";". If
    /// the budget node is missing, budzet is null and the exception reaches Page_Load's catch.
    /// </summary>
    protected StringBuilder exportToCsv()
    {
        String xmlApp = (String)Session["WniosekXml"];

        XmlDocument xmlDocApp  = new XmlDocument();
        xmlDocApp.XmlResolver = null;
        xmlDocApp.LoadXml(xmlApp);

        XmlNode budzet = xmlDocApp.DocumentElement.SelectSingleNode("//Wniosek/SzczegolowyBudzetProjektu");

        StringBuilder csv = new StringBuilder();

        XmlNodeList Kategorie = budzet.SelectNodes("Kategoria");
        // n counts Kategoria nodes. The first two (n = 0 and 1) still append a line, but an empty
        // one, so the output always starts with two blank lines when there are at least two
        // categories.
        int n = 0;
        foreach (XmlNode k in Kategorie)
        {
            string line = string.Empty;
            if (n > 1)
            {
                // A Kategoria without csvType makes Attributes["csvType"] null and throws. A
                // csvType other than 1 to 5 yields an empty line.
                if (k.Attributes["csvType"].Value == "1")
                {                    
                    // Type 1 writes Kategoria;CrossFinancing;PomocPubliczna;JednostkaMiary; then
                    // three fields per Rok with only the third filled, then Razem. With two Rok
                    // elements the result is "A;B;C;D;;;x;;;y;R;".
                    line += ((XmlElement)k.SelectSingleNode("Kategoria")).GetAttribute("val");
                    line += ";";
                    line += ((XmlElement)k.SelectSingleNode("CrossFinancing")).GetAttribute("val");
                    line += ";";
                    line += ((XmlElement)k.SelectSingleNode("PomocPubliczna")).GetAttribute("val");
                    line += ";";
                    line += ((XmlElement)k.SelectSingleNode("JednostkaMiary")).GetAttribute("val");
                    line += ";";

                    XmlNodeList xn = k.SelectNodes("Rok");
                    foreach (XmlNode xk in xn)
                    {
                        line += ";";
                        line += ";";
                        // Takes the first child node of Rok, whatever its name, and casts it to an
                        // element.
                        line += ((XmlElement)xk.ChildNodes[0]).GetAttribute("val");
                        line += ";";
                    }

                    line += ((XmlElement)k.SelectSingleNode("Razem")).GetAttribute("val");
                    line += ";";
                }
                else if (k.Attributes["csvType"].Value == "2")
                {
                    // Type 2 writes the same four leading fields, then the
                    // Ilosc;CenaJednostkowa;Lacznie triplet for each Rok, then Razem.
                    line += ((XmlElement)k.SelectSingleNode("Kategoria")).GetAttribute("val");
                    line += ";";
                    line += ((XmlElement)k.SelectSingleNode("CrossFinancing")).GetAttribute("val");
                    line += ";";
                    line += ((XmlElement)k.SelectSingleNode("PomocPubliczna")).GetAttribute("val");
                    line += ";";
                    line += ((XmlElement)k.SelectSingleNode("JednostkaMiary")).GetAttribute("val");
                    line += ";";

                    XmlNodeList xn = k.SelectNodes("Rok");
                    foreach (XmlNode xk in xn)
                    {
                        line += ((XmlElement)xk.SelectSingleNode("Ilosc")).GetAttribute("val");
                        line += ";";
                        line += ((XmlElement)xk.SelectSingleNode("CenaJednostkowa")).GetAttribute("val");
                        line += ";";
                        line += ((XmlElement)xk.SelectSingleNode("Lacznie")).GetAttribute("val");
                        line += ";";
                    }

                    line += ((XmlElement)k.SelectSingleNode("Razem")).GetAttribute("val");
                    line += ";";
                }
                else if (k.Attributes["csvType"].Value == "3")
                {
                    line += ((XmlElement)k.SelectSingleNode("Kategoria")).GetAttribute("val");
                    line += ";";
                    line += ((XmlElement)k.SelectSingleNode("CrossFinancing")).GetAttribute("val");
                    line += ";";
                    line += ((XmlElement)k.SelectSingleNode("PomocPubliczna")).GetAttribute("val");
                    line += ";";
                    line += ((XmlElement)k.SelectSingleNode("JednostkaMiary")).GetAttribute("val");
                    line += ";";

                    XmlNodeList xn = k.SelectNodes("Rok");
                    foreach (XmlNode xk in xn)
                    {
                        line += ";";
                        line += ";";
                        // Type 3 reads val from the Rok element itself rather than from a child.
                        line += ((XmlElement)xk).GetAttribute("val");
                        line += ";";
                    }

                    line += ((XmlElement)k.SelectSingleNode("Razem")).GetAttribute("val");
                    line += ";";
                }
                else if (k.Attributes["csvType"].Value == "4")
                {
                    // Type 4 leaves the four leading fields empty and writes an empty field in
                    // place of Razem. With one Rok the line is ";;;;2;10;20;;".
                    line += ";;;;";

                    XmlNodeList xn = k.SelectNodes("Rok");
                    foreach (XmlNode xk in xn)
                    {
                        line += ((XmlElement)xk.SelectSingleNode("Ilosc")).GetAttribute("val");
                        line += ";";
                        line += ((XmlElement)xk.SelectSingleNode("CenaJednostkowa")).GetAttribute("val");
                        line += ";";
                        line += ((XmlElement)xk.SelectSingleNode("Lacznie")).GetAttribute("val");
                        line += ";";
                    }

                    line += ";";
                }
                else if (k.Attributes["csvType"].Value == "5")
                {
                    // Type 5 fills only Kategoria among the leading four, then follows the type 1
                    // layout for Rok and Razem.
                    line += ((XmlElement)k.SelectSingleNode("Kategoria")).GetAttribute("val");
                    line += ";;;;";

                    XmlNodeList xn = k.SelectNodes("Rok");
                    foreach (XmlNode xk in xn)
                    {
                        line += ";";
                        line += ";";
                        line += ((XmlElement)xk.ChildNodes[0]).GetAttribute("val");
                        line += ";";
                    }

                    line += ((XmlElement)k.SelectSingleNode("Razem")).GetAttribute("val");
                    line += ";";
                }
            }
            // AppendLine adds Environment.NewLine even to an empty line, keeping one line per
            // Kategoria.
            csv.AppendLine(line);
            n++;
        }
        return csv;
    }

}
