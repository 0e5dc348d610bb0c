/*
 * Serves one of four per-session files as a download, chosen by the "type" query value: p, x, h or
 * c. For p and x the file is read whole from the session's directory under GWAApp.Instance.workDir
 * and sent as an attachment. For h the file is decoded as Windows-1250 and written without an
 * attachment header, and for c the CSV is built by exportToCsv from the XML held in
 * Session["WniosekXml"]. An exception thrown inside the try block redirects the user to
 * SessionEnd.aspx.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

public partial class DownloadCsv : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // With no query parameters at all, nothing is written here.
            if (Request.QueryString.Count > 0)
            {
                String wClick = Request.QueryString["type"];
                String wDirName = (String)Session["DirName"];
                String wFile = String.Empty;
                // No separator is added between workDir and DirName, so workDir has to end with
                // one; for example "C:\work\" plus "abc" gives "C:\work\abc\Wniosek.pdf".
                if (wClick == "p") wFile = GWAApp.Instance.workDir + wDirName + "\\Wniosek.pdf";
                else if (wClick == "x") wFile = GWAApp.Instance.workDir + wDirName + "\\Wniosek.xml";
                else if (wClick == "h") wFile = GWAApp.Instance.workDir + wDirName + "\\Wniosek.html";
                else if (wClick == "c") wFile = GWAApp.Instance.workDir + wDirName + "\\Wniosek.csv";
                else return;
                
                if (wClick == "p" || wClick == "x")
                {
                    FileInfo wFi = new FileInfo(wFile);
                    FileStream wFs = wFi.Open(FileMode.Open, FileAccess.Read);
                    // The cast to int limits the file to int.MaxValue bytes.
                    int wFlen = (int)wFi.Length;
                    Byte[] wByteArray = new byte[wFlen];
                    wFs.Read(wByteArray, 0, wFlen);

                    wFs.Close();
                    wFs.Dispose();

                    Response.Clear();
                    Response.AddHeader("Content-Type", "binary/octet-stream");
                    // The header carries the file name and its length in bytes.
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + wFi.Name + "; size=" + wFi.Length.ToString());
                    // This flush sends the headers before the body is written.
                    Response.Flush();
                    Response.BinaryWrite(wByteArray);
                    Response.Flush();
                }
                else if (wClick == "c")
                {
                    // The CSV is produced in memory; for this type no file on disk is opened.
                    StringBuilder wSb = exportToCsv();
                    char[] wCArray = wSb.ToString().ToCharArray();

                    Response.Clear();
                    // Header text is encoded with the system's default ANSI code page.
                    Response.HeaderEncoding = Encoding.Default;
                    Response.AddHeader("Content-Type", "binary/octet-stream");
                    // The size given here is the character count of the CSV, not a byte count.
                    Response.AddHeader("Content-Disposition", "attachment; filename=Wniosek.csv; size=" + wCArray.Length.ToString());
                    Response.Flush();
                    Response.Write(wCArray, 0, wCArray.Length);
                    Response.Flush();

                }
                else if (wClick == "h")
                {
                    FileInfo wFi = new FileInfo(wFile);
                    // Action writes the page in Windows-1250.
                    StreamReader wFs = new StreamReader(wFile, Encoding.GetEncoding("Windows-1250"));
                    // Sizes the buffer by the file's byte length; only the characters read are
                    // written.
                    int wFlen = (int)wFi.Length;
                    Char[] wCArray = new Char[wFlen];
                    wFlen = wFs.Read(wCArray, 0, wFlen);
                    wFs.Close();
                    wFs.Dispose();

                    Response.Clear();
                    Response.Flush();
                    // Only the characters actually read are written, and since no
                    // Content-Disposition is set the content is served as the response body.
                    Response.Write(wCArray, 0, wFlen);
                    Response.Flush();
                }
            }
        }
        catch (Exception)
        {
            // This catches a missing file, a missing session value or malformed XML alike, sending
            // the user to the session-end page instead of an error.
            Response.Redirect("SessionEnd.aspx");
        }
    }
    /// <summary>
    /// Turns each Kategoria under SzczegolowyBudzetProjektu into one semicolon-separated line, and
    /// the layout of that line depends on the element's csvType attribute. Each line ends with ";".
    /// Failures propagate to the catch in Page_Load.
    /// </summary>
    protected StringBuilder exportToCsv()
    {
        string wWniosekXml = (string)Session["WniosekXml"];
        XmlDocument xDoc = new XmlDocument();
        xDoc.LoadXml(wWniosekXml);
        
        // The "//" path searches the whole document and takes the first match; if nothing matches,
        // xRoot is null and the next call throws.
        XmlNode xRoot = xDoc.DocumentElement.SelectSingleNode("//Wniosek/SzczegolowyBudzetProjektu");
        StringBuilder wCsv = new StringBuilder();
        XmlNodeList xWskNodes = xRoot.SelectNodes("Kategoria");
        int i = 0;
        foreach (XmlNode xWnStruc in xWskNodes)
        {
            string wLine = String.Empty;
            // The first two Kategoria elements still produce lines, but those lines are empty, so
            // the output always has one line per element.
            if (i > 1)
            {
                // A Kategoria without a csvType attribute throws here. An unknown value falls
                // through every branch and yields an empty line.
                if (xWnStruc.Attributes["csvType"].Value == "1")
                {
                    wLine += ((XmlElement)xWnStruc.SelectSingleNode("Kategoria")).GetAttribute("val"); wLine += ";";
                    // "T" becomes "TAK"; any other value, including a missing attribute, becomes
                    // "NIE".
                    if (((XmlElement)xWnStruc.SelectSingleNode("CrossFinancing")).GetAttribute("val") == "T") wLine += "TAK"; else wLine += "NIE"; wLine += ";";
                    if (((XmlElement)xWnStruc.SelectSingleNode("PomocPubliczna")).GetAttribute("val") == "T") wLine += "TAK"; else wLine += "NIE"; wLine += ";";
                    wLine += ((XmlElement)xWnStruc.SelectSingleNode("JednostkaMiary")).GetAttribute("val"); wLine += ";";
                    foreach (XmlNode xRok in xWnStruc.SelectNodes("Rok"))
                    {
                        // Each Rok gets two empty columns followed by the val of its first child
                        // node, so the columns line up with the three values per Rok in type 2.
                        wLine += ""; wLine += ";";
                        wLine += ""; wLine += ";";
                        wLine += ((XmlElement)xRok.ChildNodes[0]).GetAttribute("val"); wLine += ";";
                    }
                    wLine += ((XmlElement)xWnStruc.SelectSingleNode("Razem")).GetAttribute("val"); wLine += ";";
                }
                else if (xWnStruc.Attributes["csvType"].Value == "2")
                {
                    wLine += ((XmlElement)xWnStruc.SelectSingleNode("Kategoria")).GetAttribute("val"); wLine += ";";
                    if (((XmlElement)xWnStruc.SelectSingleNode("CrossFinancing")).GetAttribute("val") == "T") wLine += "TAK"; else wLine += "NIE"; wLine += ";";
                    if (((XmlElement)xWnStruc.SelectSingleNode("PomocPubliczna")).GetAttribute("val") == "T") wLine += "TAK"; else wLine += "NIE"; wLine += ";";
                    wLine += ((XmlElement)xWnStruc.SelectSingleNode("JednostkaMiary")).GetAttribute("val"); wLine += ";";
                    foreach (XmlNode xRok in xWnStruc.SelectNodes("Rok"))
                    {
                        // A dot becomes a comma, so with CrossFinancing "T", PomocPubliczna "N",
                        // Ilosc "2", CenaJednostkowa "1.5", Lacznie "3.0" and Razem "3.0" the line
                        // reads "A;TAK;NIE;u;2;1,5;3,0;3,0;".
                        wLine += ((XmlElement)xRok.SelectSingleNode("Ilosc")).GetAttribute("val").Replace(".", ","); wLine += ";"; 
                        wLine += ((XmlElement)xRok.SelectSingleNode("CenaJednostkowa")).GetAttribute("val").Replace(".", ","); wLine += ";"; 
                        wLine += ((XmlElement)xRok.SelectSingleNode("Lacznie")).GetAttribute("val").Replace(".", ","); wLine += ";"; 
                    }
                    wLine += ((XmlElement)xWnStruc.SelectSingleNode("Razem")).GetAttribute("val").Replace(".", ","); wLine += ";"; 
                }
                else if (xWnStruc.Attributes["csvType"].Value == "3")
                {
                    wLine += ((XmlElement)xWnStruc.SelectSingleNode("Kategoria")).GetAttribute("val"); wLine += ";";
                    // Unlike types 1 and 2, the flag values here are copied as stored, with no
                    // TAK/NIE mapping.
                    wLine += ((XmlElement)xWnStruc.SelectSingleNode("CrossFinancing")).GetAttribute("val"); wLine += ";";
                    wLine += ((XmlElement)xWnStruc.SelectSingleNode("PomocPubliczna")).GetAttribute("val"); wLine += ";";
                    wLine += ((XmlElement)xWnStruc.SelectSingleNode("JednostkaMiary")).GetAttribute("val"); wLine += ";";
                    foreach (XmlNode xRok in xWnStruc.SelectNodes("Rok"))
                    {
                        wLine += ""; wLine += ";";
                        wLine += ""; wLine += ";";
                        // Here the value is read from the Rok element itself rather than from a
                        // child.
                        wLine += ((XmlElement)xRok).GetAttribute("val"); wLine += ";";
                    }
                    wLine += ((XmlElement)xWnStruc.SelectSingleNode("Razem")).GetAttribute("val"); wLine += ";";
                }
                else if (xWnStruc.Attributes["csvType"].Value == "4")
                {
                    // The first four columns are left empty, and the numbers that follow keep
                    // their dots.
                    wLine += ";;;;"; 
                    foreach (XmlNode xRok in xWnStruc.SelectNodes("Rok"))
                    {
                        wLine += ((XmlElement)xRok.SelectSingleNode("Ilosc")).GetAttribute("val"); wLine += ";";
                        wLine += ((XmlElement)xRok.SelectSingleNode("CenaJednostkowa")).GetAttribute("val"); wLine += ";";
                        wLine += ((XmlElement)xRok.SelectSingleNode("Lacznie")).GetAttribute("val"); wLine += ";";
                    }
                    // This adds an empty Razem column so the line still ends with ";".
                    wLine += ";";
                }
                else if (xWnStruc.Attributes["csvType"].Value == "5")
                {
                    wLine += ((XmlElement)xWnStruc.SelectSingleNode("Kategoria")).GetAttribute("val");
                    // Kategoria followed by ";;;;" yields Kategoria plus three empty columns,
                    // which keeps this row aligned with the four leading columns of the other
                    // types.
                    wLine += ";;;;";
                    foreach (XmlNode xRok in xWnStruc.SelectNodes("Rok"))
                    {
                        wLine += ""; wLine += ";";
                        wLine += ""; wLine += ";";
                        wLine += ((XmlElement)xRok.ChildNodes[0]).GetAttribute("val").Replace(".", ","); wLine += ";";
                    }
                    wLine += ((XmlElement)xWnStruc.SelectSingleNode("Razem")).GetAttribute("val").Replace(".", ","); wLine += ";";
                }
            }
            // AppendLine also runs for the skipped and unmatched rows, which adds their blank
            // lines.
            wCsv.AppendLine(wLine);
            i++;
        }
        return wCsv;
    }

}
