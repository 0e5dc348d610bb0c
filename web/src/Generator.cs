/*
 * Handles the posted form of an application ('Wniosek') that is kept as an XML document in the
 * session. Action takes the session document and adds the dictionaries. It copies the raw POST
 * fields into matching nodes by XPath, then either validates or calls ClearList. It writes
 * Wniosek.xml to a per-directory folder under workDir and, on request, makes Wniosek.html with the
 * shared XSLT and runs htmldoc to make Wniosek.pdf. Finally it renders the page, removes the
 * dictionaries, stores the document back and publishes the file links in hidden fields. Validation
 * runs the SnTValidation rules through MyValidation and then the 'wal' rules from the
 * application's ValidationXml, adding a Blad element under ListaBledow for each failed check. The
 * first Blad decides which error the hidden fields report.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml;
using System.Xml.Xsl;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Collections;
public partial class Generator : System.Web.UI.Page
{
    // info.txt in workDir is appended to by every session that generates a PDF.
    private static readonly object infoLock = new object();

    /// <summary>
    /// Saves with validation but without a PDF, then sets the hidden fields so the client offers
    /// only the XML download. These assignments run after Action, so they overwrite the error
    /// object and message that Validation may have just set.
    /// </summary>
    protected void ZapiszXml()
    {
        Action(true, false);
        hfBladObjekt.Value = "";
        hfDownloadPdf.Value = "0";
        hfDownloadXml.Value = "1";
        hfPodglad.Value = "0";
        hfBlad.Value = "";
        uploadPanel.Visible = false;
    }

    /// <summary>
    /// Setting sprawdzania before Action lets Validation also move hfActiveDiv to the div of the
    /// first error. No PDF is generated.
    /// </summary>
    protected void Sprawdz()
    {
        sprawdzania = true;
        Action(true, false);
        uploadPanel.Visible = false;
    }

    /// <summary>
    /// Shared pipeline for saving, checking and PDF generation. valid chooses between Validation
    /// and ClearList, and pdfGenerate adds the HTML and PDF steps. The dictionaries are added
    /// before the form data is read and checked, because several 'wal' rules query //Slowniki. They
    /// are removed only after RenderHTML, just before the document goes back into the session.
    /// </summary>
    protected void Action(bool valid, bool pdfGenerate)
    {
        //pobranie dokumentu wniosku z sesji i sprawdzenie, czy sesja nie wygasła
        XmlDocument xmlDoc = GetSessionXml();
        // A null session document is treated as an expired session. return stops the rest of the
        // pipeline from touching a missing document.
        if (xmlDoc == null) { //sesja wygasła - przekieruj stronę na stronę informującą o wygaśnięciu sesji
            Response.Redirect("SessionEnd.aspx");
            return;
        }

        //dodanie węzłów ze słownikami do dokumentu wniosku
        DodajSlowniki(xmlDoc);
        //przepisanie danych z formularza do dokumentu xml
        xmlDoc = PobierzDaneZFormularza(xmlDoc);
        // valid is true for saving, checking and PDF generation in this file's callers. The other
        // branch leaves ListaBledow to ClearList.
        if (valid)
        {
            // Validation fills ListaBledow inside the document itself, so the saved XML, the
            // rendered page and the session copy all carry the current errors.
            Validation(xmlDoc);
        }
        else
        {
            ClearList(xmlDoc);
        }
        //zapisanie dokumentu xml wniosku na dysku serwera
        string wniosekXml = xmlDoc.OuterXml;
        // CreateDirectory does nothing when the folder already exists, so each later save
        // overwrites the same three files. directoryName is appended to workDir with no separator
        // added here.
        Directory.CreateDirectory(GWAApp.Instance.workDir + directoryName);
        // This StreamWriter overload replaces any earlier Wniosek.xml and writes UTF-8.
        StreamWriter writer = new StreamWriter(GWAApp.Instance.workDir + directoryName + "\\Wniosek.xml");
        writer.Write(wniosekXml);
        writer.Close(); writer.Dispose();

        if (pdfGenerate == true)
        {
            // OuterXml writes CR LF inside attribute values as the character references shown.
            // Replacing them with escaped '<br>' means that after reparsing, each such val holds
            // the literal text <br> in place of the line break. This affects only the copy sent to
            // the stylesheet, because Wniosek.xml has already been written.
            wniosekXml = wniosekXml.Replace("&#xD;&#xA;", "&lt;br&gt;");
            // The compiled stylesheet comes from application state, so all sessions use one
            // instance.
            XslTransform myXslTrans = (XslTransform)Application["XSLT"];
            XmlDocument dtXML = new XmlDocument();
            dtXML.LoadXml(wniosekXml);

            // The HTML file is kept next to the XML. htmldoc reads it from there, and hfHtmlLink
            // points to it.
            string htmlPath = GWAApp.Instance.workDir + directoryName + "\\Wniosek.html";
            // The HTML is written in Windows-1250 to match the '--charset cp-1250' given to
            // htmldoc below. Both must change together.
            StreamWriter htmlOut = new StreamWriter(htmlPath, false, System.Text.Encoding.GetEncoding("Windows-1250"));
            XsltArgumentList attrList = new XsltArgumentList();
            attrList.Clear();
            // The application directory is passed to the stylesheet as its picturePath parameter.
            attrList.AddParam("picturePath", "", GWAApp.Instance.appDir);
            // A null XmlResolver means the stylesheet cannot load external documents or includes
            // during the transform.
            myXslTrans.Transform(dtXML, attrList, htmlOut, (XmlResolver)null);
            htmlOut.Close(); htmlOut.Dispose();

            System.Diagnostics.Process proc = new System.Diagnostics.Process();
            // htmlDocDir is joined directly to the executable name.
            proc.StartInfo.FileName = GWAApp.Instance.htmlDocDir + "htmldoc.exe";
            // Builds the htmldoc command line. '--webpage' converts the HTML as one continuous
            // page, '-f' names the output Wniosek.pdf, and the permissions allow printing but not
            // copying, annotating or modifying. Both paths are quoted so spaces in workDir or
            // directoryName survive.
            proc.StartInfo.Arguments = "--webpage --charset cp-1250 --permissions print,no-annotate,no-copy,no-modify -f \"" + GWAApp.Instance.workDir + directoryName + "\\Wniosek.pdf\" \"" + GWAApp.Instance.workDir + directoryName + "\\Wniosek.html\"";
            // info.txt is one file shared by every session. The static lock stops appends from
            // concurrent requests in this process from interleaving.
            lock (infoLock)
            {
                // The second argument true opens info.txt in append mode, so each run adds its
                // command after the earlier ones.
                StreamWriter write = new StreamWriter(GWAApp.Instance.workDir + "\\info.txt", true);
                write.Write(proc.StartInfo.FileName + "\n");
                write.Write(proc.StartInfo.Arguments + "\n\n");
                write.Close();
            }
            // The request blocks until htmldoc exits. The PDF therefore exists before hfPdfLink is
            // set below and the page returns.
            proc.Start();
            proc.WaitForExit();
            proc.Close();
            proc.Dispose();
            // Drops the large string, the parsed copy and the parameters once the PDF exists.
            // xmlDoc itself is untouched.
            wniosekXml = string.Empty;
            dtXML.RemoveAll();
            attrList.Clear();
        }
        // RenderHTML gets the document while it still holds the dictionaries and the fresh
        // ListaBledow, together with the currently active div.
        RenderHTML(xmlDoc, hfActiveDiv.Value);
        // Dictionaries are taken out before storing, so the session keeps only application data.
        // The next Action adds them again.
        UsunSlowniki(xmlDoc);
        SetSessionXml(xmlDoc);
        // The links are built from workDirUrl with forward slashes, while the files above use
        // workDir with backslashes. Both refer to the same folder.
        hfPdfLink.Value = GWAApp.Instance.workDirUrl + directoryName + "/Wniosek.pdf";
        hfXmlLink.Value = GWAApp.Instance.workDirUrl + directoryName + "/Wniosek.xml";
        hfHtmlLink.Value = GWAApp.Instance.workDirUrl + directoryName + "/Wniosek.html";
    }

    /**
     * Pobranie danych z formularza i przepisanie do dokumentu xml
     */
    private XmlDocument PobierzDaneZFormularza(XmlDocument xmlWniosek)
    {
        //wczytanie danych z formularza
        Byte[] bytes = Request.BinaryRead(Request.TotalBytes - (int)Request.InputStream.Position);
        // Reads the rest of the raw body and decodes it as Windows-1250 itself, so posted fields
        // are parsed here rather than through Request.Form.
        String requestString = System.Text.Encoding.GetEncoding("Windows-1250").GetString(bytes);

        // A NameValueCollection keeps every value of a repeated key in posting order. Below, the
        // n-th value goes to the n-th matching node.
        System.Collections.Specialized.NameValueCollection pageParams = new System.Collections.Specialized.NameValueCollection();
        // Splits the body into name=value pairs. A pair with no '=' is skipped, and only the text
        // between the first and second '=' is used as the value.
        string[] splParams = requestString.Split('&');
        if (requestString.Trim() != "")
        {
            // Holds the latest 'XPath' value. It is the prefix for the short field names that
            // follow it, so an XPath pair must come before the fields it covers.
            string tmp_RootName = "";
            for (int i = 0; i < splParams.Length; i++)
            {
                string[] tmp = splParams[i].Split('=');
                if (tmp.Length > 1)
                {
                    tmp[0] = HttpUtility.UrlDecode(tmp[0]);
                    tmp[1] = HttpUtility.UrlDecode(tmp[1]);
                    if (tmp[0] == "XPath") { tmp_RootName = tmp[1]; }
                    // Example: after XPath=Wniosek/Beneficjent/, the field _Nazwa becomes
                    // Wniosek/Beneficjent/Nazwa. Names starting with two underscores, such as
                    // ASP.NET's own fields, keep their names.
                    if (tmp[0].StartsWith("_") && !tmp[0].StartsWith("__"))
                    {
                        tmp[0] = tmp_RootName + tmp[0].Substring(1);
                    }
                    pageParams.Add(tmp[0], tmp[1]);
                }
            }
        }
        try
        { 
            // Every key, including unrelated form fields, is tried as an XPath relative to the
            // root element. A key that matches nothing simply writes nothing.
            XmlElement root = xmlWniosek.DocumentElement;
            foreach (string key in pageParams.AllKeys)
            {
                string[] values = pageParams.GetValues(key);
                string xpath = key;
                // Each key has its own try, so a key whose path or number of values does not fit
                // the document stops only that key. Values already written for that key stay.
                try
                {
                    string[] xpathParts = xpath.Split('-');
                    // A key may end with '-n' carrying a row number. Only the part before the
                    // first '-' is used as the path. Nodes whose break attribute is something
                    // other than absent, 0 or 2 are skipped, so posted values go only to the
                    // visible rows.
                    XmlNodeList nodes = root.SelectNodes(xpathParts[0] + "[not(@break) or @break='0' or @break='2']");
                    int nodePos = 0;
                    // The greedy pattern removes everything from the first '[' to the last ']',
                    // for example 'Wniosek/A[2]/B' becomes 'Wniosek/A/B'. The stripped name is
                    // used only for the amount-field comparison below. A '-n' suffix stays in it,
                    // so suffixed keys never match those paths.
                    xpath = System.Text.RegularExpressions.Regex.Replace(xpath, @"\[.+\]", "");
                    foreach (string value in values)
                    {
                        string tmpValueString = value;
                        // For these budget amounts, spaces are removed and a comma becomes a
                        // period before storing. For example '1 234,50' is stored as '1234.50'.
                        if (xpath == "Wniosek/SzczegolowyBudzetProjektu/Kategoria/Rok/CenaJednostkowa" || xpath == "Wniosek/SzczegolowyBudzetProjektu/Kategoria/Rok/Lacznie" || xpath == "Wniosek/SzczegolowyBudzetProjektu/Kategoria/Razem" || xpath == "Wniosek/SzczegolowyBudzetProjektu/Kategoria/Rok/Suma" || xpath == "Wniosek/BudzetProjektu/KategoriaWydatku/Kategoria/Rok" || xpath == "Wniosek/BudzetProjektu/KategoriaWydatku/Kategoria/Ogolem"
                            || xpath == "Wniosek/BudzetProjektu/KosztNaUczestnika")
                        {
                            tmpValueString = tmpValueString.Replace(" ", "");
                            tmpValueString = tmpValueString.Replace(",", ".");
                        }
                        ((XmlElement)nodes[nodePos]).SetAttribute("val", tmpValueString.Trim());
                        // Example: key 'Wniosek/X/Pozycja-3' gives every matched node
                        // rowNumber='3'.
                        if (xpathParts.Length > 1) {
                            ((XmlElement)nodes[nodePos]).SetAttribute("rowNumber", xpathParts[1]);
                        }
                        nodePos++;
                    }
                }
                catch (Exception)
                {
                }
            }
            // Runs after all posted values are in place, so it works on the current input.
            przeliczeniaCharakterystyki(xmlWniosek);
            return xmlWniosek;
        }
        catch (Exception) //exception is thrown if someone try to manipulate post data 
        {
            // Returns null when the outer block fails. Only a null document also redirects to
            // SessionEnd.aspx.
            if (xmlWniosek == null) Response.Redirect("SessionEnd.aspx");
            return null;
        }
    }

    /// <summary>
    /// Builds a slash-joined path by walking up the parents. It stops when a node has no parent or
    /// its parent is named Dokumenty, and that node's own name starts the path. MyValidation uses
    /// it as nazwaObjektu when a rule names no field.
    /// </summary>
    private string GetNodeFullName(XmlNode node)
    {
        if (node.ParentNode != null && node.ParentNode.Name != "Dokumenty")
            return GetNodeFullName(node.ParentNode) + "/" + node.Name;
        else
            return node.Name;
    }

    /// <summary>
    /// Returns an empty string when the attribute is missing, so rule attributes that are not given
    /// read as empty.
    /// </summary>
    private string GetNodeAttribute (XmlNode node, string name)
    {
        if (node.Attributes[name] != null)
            return node.Attributes[name].Value;
        else
            return string.Empty;
    }

    /// <summary>
    /// Same lookup as the overload above, but the caller chooses the fallback value.
    /// </summary>
    private string GetNodeAttribute(XmlNode node, string name, string defaultVal)
    {
        if (node.Attributes[name] != null)
            return node.Attributes[name].Value;
        else
            return defaultVal;
    }

    /// <summary>
    /// Checks the SnTValidation rules. Each rule names up to nine node lists (nodes1..nodes9, or
    /// nodes for the first). The i-th nodes of all lists are grouped, and the rule XPath must
    /// select something within that group. Errors are appended to ListaBledow, so Validation must
    /// create that element before calling this method.
    /// </summary>
    private void MyValidation(XmlDocument xmlDoc) {
        XmlElement errorList = (XmlElement)xmlDoc.DocumentElement.SelectSingleNode("ListaBledow");
        XmlDocument myValidation = (XmlDocument)Application["ValidationXml"];
        XmlNodeList validationNodes = myValidation.DocumentElement.SelectNodes("SnTValidation");
        foreach (XmlNode validationNode in validationNodes) {            
            List<XmlNodeList> nodes = new List<XmlNodeList>();
            // Tries the attribute names nodes1 to nodes9 in order.
            for (int i = 1; i < 10; i++) {
                string nodesName = GetNodeAttribute(validationNode, "nodes" + i.ToString());
                // The plain 'nodes' attribute is used only when nodes1 is missing.
                if (nodesName == string.Empty && i == 1) nodesName = GetNodeAttribute(validationNode, "nodes");  
                // Collection stops at the first gap, so with nodes1 and nodes3 but no nodes2, only
                // nodes1 is used.
                if (nodesName == string.Empty) break;
                nodes.Add(xmlDoc.DocumentElement.SelectNodes(nodesName));
            }
            string rule = GetNodeAttribute(validationNode, "rule");
            string destinationID = GetNodeAttribute(validationNode, "destinationID");
            string fieldDescription = GetNodeAttribute(validationNode, "fieldDescription");
            string field = GetNodeAttribute(validationNode, "field");
            string errorDescription = GetNodeAttribute(validationNode, "errorDescription");
            string inDiv = GetNodeAttribute(validationNode, "inDiv");
            string type = GetNodeAttribute(validationNode, "type");
            string applyWhenExists = GetNodeAttribute(validationNode, "applyWhenExists");

            //IF applyWhenExists ISN'T EMPTY THEN RULE CHECK ONLY WHEN NODE EXIST
            if (applyWhenExists == string.Empty || xmlDoc.DocumentElement.SelectNodes(applyWhenExists).Count != 0)
            {
                // A detached scratch element. Each group is placed under it so the rule XPath sees
                // exactly one node from each list as its children.
                XmlElement tmpNode = xmlDoc.CreateElement("root");
                // The groups come from the first list. Its length sets how many checks run, and
                // the other lists are read at the same position.
                for (int i = 0; i < nodes[0].Count; i++)
                {
                    // RemoveAll clears the previous group, and any attributes, before the next one
                    // is built.
                    tmpNode.RemoveAll();
                    for (int j = 0; j < nodes.Count; j++)
                    {
                        // Clones are appended because appending the document's own nodes would
                        // move them out of the application document.
                        tmpNode.AppendChild(nodes[j][i].Clone());
                    }
                    // The rule is evaluated relative to the scratch element. If it selects no
                    // node, that group fails.
                    if (tmpNode.SelectNodes(rule).Count == 0)
                    {
                        XmlElement blad = xmlDoc.CreateElement("Blad");
                        errorList.AppendChild(blad);
                        blad.SetAttribute("opisBledu", errorDescription);
                        if (field != string.Empty)
                            blad.SetAttribute("nazwaObjektu", field);
                        else 
                            blad.SetAttribute("nazwaObjektu", GetNodeFullName(nodes[0][i]));
                        // SnTValidation errors get an empty pozycja and id. The hidden-field code
                        // below then uses nazwaObjektu alone for them.
                        blad.SetAttribute("pozycja", "");
                        blad.SetAttribute("id", "");
                        blad.SetAttribute("inDiv", inDiv);
                        blad.SetAttribute("opisPola", fieldDescription);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds ListaBledow. It clears or creates the list, runs MyValidation, then applies each
    /// 'wal' rule once for every visible parent node. Finally it copies the first error, or 'OK',
    /// into the hidden fields, sets Czysty and handles the sumaKontrolna checksum.
    /// </summary>
    private void Validation(XmlDocument xmlDocWniosek)
    {
        // Sequential ids for the 'wal' errors only, starting at 0 on every call.
        int nrBledu = 0;
        XmlElement listaBledow;
        // Reuses an existing ListaBledow rather than adding a second one.
        if (xmlDocWniosek.DocumentElement.SelectNodes("ListaBledow").Count > 0)
        {
            listaBledow = (XmlElement)xmlDocWniosek.DocumentElement.SelectNodes("ListaBledow")[0];
            // RemoveAll clears the errors left from the previous request, so only the current
            // findings remain.
            listaBledow.RemoveAll();
        }
        else
        {
            listaBledow = xmlDocWniosek.CreateElement("ListaBledow");
            xmlDocWniosek.DocumentElement.AppendChild(listaBledow);
        }
        // Called after ListaBledow is ready, so its errors come first in the list and win the
        // 'first error' spot below.
        MyValidation(xmlDocWniosek);
        // The rules are read from a copy of the document held in application state, leaving the
        // shared instance as it is.
        XmlDocument xmlValidation = (XmlDocument)((XmlDocument)Application["ValidationXml"]).Clone();
        XmlNodeList nodes = xmlValidation.DocumentElement.SelectNodes("wal");

        foreach (XmlNode node in nodes)
        {
            // Each 'wal' rule must carry all of these attributes, and 'war' as well. A missing one
            // gives a null entry, and reading its Value throws.
            string part1 = node.Attributes["part1"].Value;
            string part2 = node.Attributes["part2"].Value;
            string parent = node.Attributes["parent"].Value;
            string val1 = node.Attributes["val"].Value;
            string id = node.Attributes["id"].Value;
            string alertBledu = node.Attributes["alertBledu"].Value;
            string alertPoprawnosci = node.Attributes["alertPoprawnosci"].Value;
            string inDiv = node.Attributes["inDiv"].Value;
            string opisPola = node.Attributes["opisPola"].Value;
            string field = node.Attributes["field"].Value;
            // part1 and part2 are lists of child paths separated by semicolons. Empty entries are
            // skipped below.
            string[] listaNazwSTS1 = part1.Split(';');
            string[] listaNazwSTS2 = part2.Split(';');

            double sumStringowSTS1 = 0;
            double sumStringowSTS2 = 0;
            double stringToCompare = 0;
            int dlugoscSTS1 = 0;
            int dlugoscStringu = 0;
            string currentString = string.Empty;
            String xpath = string.Empty;
            string xpath1 = "";

            if (!string.IsNullOrEmpty(val1))
            {
                // val serves both as a number threshold and as a string length. A period is turned
                // into a comma first, and a failed parse gives 0. For example '12' gives 12 and
                // 12, while '2.5' gives an int of 0 because '2,5' is not an integer.
                if (!double.TryParse(val1.Replace(".", ","), out stringToCompare)) stringToCompare = 0;
                if (!int.TryParse(val1.Replace(".", ","), out dlugoscStringu)) dlugoscStringu = 0;
            }

            // Unlike form reading, this filter also skips break='2', so those rows are posted but
            // not checked.
            XmlNodeList filtrowaneWezly = xmlDocWniosek.DocumentElement.SelectNodes(parent + "[not(@break) or @break='0']");
            foreach (XmlNode wezel in filtrowaneWezly)
            {
                // The sums restart for each parent node. dlugoscSTS1 and currentString are
                // overwritten only when a part1 entry is processed.
                sumStringowSTS1 = 0;
                sumStringowSTS2 = 0;
                xpath1 = string.Empty;

                // The parent's Pozycja value becomes the error's pozycja. The client uses it to
                // point at the row.
                if(wezel.SelectNodes("Pozycja").Count > 0) xpath1 = ((XmlElement)wezel.SelectSingleNode("Pozycja")).GetAttribute("val");
                
                // lp counts every part1 entry, empty ones included. Only entry 0 sets the string
                // length when it has a value.
                int lp = 0;

                // For each part1 entry, several visible matches are summed and one match gives its
                // raw val. Numeric results add to the sum. For example, with part1 'A;B', A='abc'
                // and B='12', the sum is 12, the length stays 3 from A, and currentString ends as
                // '12'.
                foreach (string nazwaSTS1 in listaNazwSTS1)
                {
                    if (!string.IsNullOrEmpty(nazwaSTS1))
                    {                        
                        XmlNodeList filtrowaneWezly2 = wezel.SelectNodes(nazwaSTS1 + "[not(@break) or @break='0']");
                        string stringToAdd = "";
                        // With several visible matches, their numeric vals are summed and
                        // non-numeric ones are ignored. The total's text becomes this entry's
                        // value.
                        if (filtrowaneWezly2.Count > 1)
                        {
                            ArrayList arrayWartosci = new ArrayList();
                            foreach (XmlNode wezlik2 in filtrowaneWezly2)
                            {
                                arrayWartosci.Add(wezlik2.Attributes["val"].Value);
                            }
                            double sumaWezlow = 0;
                            foreach (object wartosc in arrayWartosci)
                            {
                                double wartoscDouble = 0;
                                if (double.TryParse(((string)wartosc).Replace(".", ","), out wartoscDouble)) sumaWezlow += wartoscDouble;
                            }
                            stringToAdd = sumaWezlow.ToString();
                        }
                        else if (filtrowaneWezly2.Count == 1)
                        {
                            // A single match reads the first node for this name without the break
                            // filter. The result is used both as the current string and as the
                            // value added.
                            string tmpStr = wezel.SelectNodes(nazwaSTS1)[0].Attributes["val"].Value;
                            currentString = tmpStr;
                            stringToAdd = tmpStr;
                        }

                        if (!string.IsNullOrEmpty(stringToAdd))
                        {
                            double stringToAddDouble = 0;
                            if (double.TryParse(stringToAdd.Replace(".", ","), out stringToAddDouble))
                            {                                
                                sumStringowSTS1 += stringToAddDouble;
                            }
                            if (lp == 0) { dlugoscSTS1 = stringToAdd.Length; currentString = stringToAdd; }
                        }
                        else
                        {
                            // No visible match clears currentString and sets the length to 0,
                            // whatever earlier entries produced.
                            dlugoscSTS1 = stringToAdd.Length;
                            currentString = stringToAdd;
                        }
                    }
                    lp++;
                }
                // part2 is summed the same way, but it never changes currentString or the length.
                foreach (string nazwaSTS2 in listaNazwSTS2)
                {
                    if (!string.IsNullOrEmpty(nazwaSTS2))
                    {
                        //zliczenie wszystkich elementow o danej nazwie wystepujacych w wezle nadrzednym (np. zliczenie 2 wystapien inwestycji w projekcie)
                        XmlNodeList filtrowaneWezly2 = wezel.SelectNodes(nazwaSTS2 + "[not(@break) or @break='0']");
                        string stringToAdd = "";
                        if (filtrowaneWezly2.Count > 1)
                        {
                            ArrayList arrayWartosci = new ArrayList();
                            foreach (XmlNode wezlik2 in filtrowaneWezly2)
                            {
                                arrayWartosci.Add(wezlik2.Attributes["val"].Value);
                            }
                            double sumaWezlow = 0;
                            foreach (object wartosc in arrayWartosci)
                            {
                                double wartoscDouble = 0;
                                if (double.TryParse(((string)wartosc).Replace(".", ","), out wartoscDouble)) sumaWezlow += wartoscDouble;
                            }
                            stringToAdd = sumaWezlow.ToString();
                        }
                        else if (filtrowaneWezly2.Count == 1) stringToAdd = wezel.SelectNodes(nazwaSTS2)[0].Attributes["val"].Value;

                        if (!string.IsNullOrEmpty(stringToAdd))
                        {
                            double stringToAddDouble = 0;
                            if (double.TryParse(stringToAdd.Replace(".", ","), out stringToAddDouble))
                            {
                                sumStringowSTS2 += stringToAddDouble;
                            }
                        }
                    }
                }
                // war chooses the check. A war value with no matching case adds nothing.
                // Comparison errors name parent/part2, and most string and date checks name
                // parent/part1.
                switch (node.Attributes["war"].Value)
                {
                    // Fails unless sum1 > sum2, so equal sums such as 5 and 5 also produce an
                    // error.
                    case "wieksze":
                        if (sumStringowSTS1 <= sumStringowSTS2)
                        {
                            XmlElement blad = xmlDocWniosek.CreateElement("Blad");
                            listaBledow.AppendChild(blad);
                            blad.SetAttribute("opisBledu", alertBledu);
                            blad.SetAttribute("nazwaObjektu", parent + "/" + part2);
                            blad.SetAttribute("pozycja", xpath1);
                            blad.SetAttribute("id", nrBledu.ToString());
                            blad.SetAttribute("inDiv", inDiv);
                            blad.SetAttribute("opisPola", opisPola);
                            nrBledu++;
                        }
                        break;

                    // Fails unless sum1 < sum2.
                    case "mniejsze":
                        if (sumStringowSTS1 >= sumStringowSTS2)
                        {
                            XmlElement blad = xmlDocWniosek.CreateElement("Blad");
                            listaBledow.AppendChild(blad);
                            blad.SetAttribute("opisBledu", alertBledu);
                            blad.SetAttribute("nazwaObjektu", parent + "/" + part2);
                            blad.SetAttribute("pozycja", xpath1);
                            blad.SetAttribute("id", nrBledu.ToString());
                            blad.SetAttribute("inDiv", inDiv);
                            blad.SetAttribute("opisPola", opisPola);
                            nrBledu++;
                        }
                        break;

                    // Uses exact double equality between the two sums.
                    case "rowne":
                        if (sumStringowSTS1 != sumStringowSTS2)
                        {
                            XmlElement blad = xmlDocWniosek.CreateElement("Blad");
                            listaBledow.AppendChild(blad);
                            blad.SetAttribute("opisBledu", alertBledu);
                            blad.SetAttribute("nazwaObjektu", parent + "/" + part2);
                            blad.SetAttribute("pozycja", xpath1);
                            blad.SetAttribute("id", nrBledu.ToString());
                            blad.SetAttribute("inDiv", inDiv);
                            blad.SetAttribute("opisPola", opisPola);
                            nrBledu++;
                        }
                        break;

                    // Fails when the two sums are exactly equal.
                    case "nierowne":
                        if (sumStringowSTS1 == sumStringowSTS2)
                        {
                            XmlElement blad = xmlDocWniosek.CreateElement("Blad");
                            listaBledow.AppendChild(blad);
                            blad.SetAttribute("opisBledu", alertBledu);
                            blad.SetAttribute("nazwaObjektu", parent + "/" + part2);
                            blad.SetAttribute("pozycja", xpath1);
                            blad.SetAttribute("id", nrBledu.ToString());
                            blad.SetAttribute("inDiv", inDiv);
                            blad.SetAttribute("opisPola", opisPola);
                            nrBledu++;
                        }
                        break;

                    // The Val variants compare sum1 to the number parsed from val. For example,
                    // val '100' and a sum of 100 fail here.
                    case "wiekszeVal":
                        if (sumStringowSTS1 <= stringToCompare)
                        {
                            XmlElement blad = xmlDocWniosek.CreateElement("Blad");
                            listaBledow.AppendChild(blad);
                            blad.SetAttribute("opisBledu", alertBledu);
                            blad.SetAttribute("nazwaObjektu", parent + "/" + part2);
                            blad.SetAttribute("pozycja", xpath1);
                            blad.SetAttribute("id", nrBledu.ToString());
                            blad.SetAttribute("inDiv", inDiv);
                            blad.SetAttribute("opisPola", opisPola);
                            nrBledu++;
                        }
                        break;

                    // Fails unless sum1 is below the val threshold.
                    case "mniejszeVal":
                        if (sumStringowSTS1 >= stringToCompare)
                        {
                            XmlElement blad = xmlDocWniosek.CreateElement("Blad");
                            listaBledow.AppendChild(blad);
                            blad.SetAttribute("opisBledu", alertBledu);
                            blad.SetAttribute("nazwaObjektu", parent + "/" + part2);
                            blad.SetAttribute("pozycja", xpath1);
                            blad.SetAttribute("id", nrBledu.ToString());
                            blad.SetAttribute("inDiv", inDiv);
                            blad.SetAttribute("opisPola", opisPola);
                            nrBledu++;
                        }
                        break;

                    // Fails unless sum1 exactly equals the val threshold.
                    case "rowneVal":
                        if (sumStringowSTS1 != stringToCompare)
                        {
                            XmlElement blad = xmlDocWniosek.CreateElement("Blad");
                            listaBledow.AppendChild(blad);
                            blad.SetAttribute("opisBledu", alertBledu);
                            blad.SetAttribute("nazwaObjektu", parent + "/" + part2);
                            blad.SetAttribute("pozycja", xpath1);
                            blad.SetAttribute("id", nrBledu.ToString());
                            blad.SetAttribute("inDiv", inDiv);
                            blad.SetAttribute("opisPola", opisPola);
                            nrBledu++;
                        }
                        break;

                    // Fails when sum1 exactly equals the val threshold.
                    case "nierowneVal":
                        if (sumStringowSTS1 == stringToCompare)
                        {
                            XmlElement blad = xmlDocWniosek.CreateElement("Blad");
                            listaBledow.AppendChild(blad);
                            blad.SetAttribute("opisBledu", alertBledu);
                            blad.SetAttribute("nazwaObjektu", parent + "/" + part2);
                            blad.SetAttribute("pozycja", xpath1);
                            blad.SetAttribute("id", nrBledu.ToString());
                            blad.SetAttribute("inDiv", inDiv);
                            blad.SetAttribute("opisPola", opisPola);
                            nrBledu++;
                        }
                        break;

                    // Compares the length of the first part1 entry's text with the integer from
                    // val. For example, val '11' and '123' give 3, which fails.
                    case "dlogoscStringuRown":
                        if (dlugoscSTS1 != dlugoscStringu)
                        {
                            XmlElement blad = xmlDocWniosek.CreateElement("Blad");
                            listaBledow.AppendChild(blad);
                            blad.SetAttribute("opisBledu", alertBledu);
                            blad.SetAttribute("nazwaObjektu", parent + "/" + part1);
                            blad.SetAttribute("pozycja", xpath1);
                            blad.SetAttribute("id", nrBledu.ToString());
                            blad.SetAttribute("inDiv", inDiv);
                            blad.SetAttribute("opisPola", opisPola);
                            nrBledu++;
                        }
                        break;

                    // Fails unless the length is strictly below val.
                    case "dlogoscStringuMniej":
                        if (dlugoscSTS1 >= dlugoscStringu)
                        {
                            XmlElement blad = xmlDocWniosek.CreateElement("Blad");
                            listaBledow.AppendChild(blad);
                            blad.SetAttribute("opisBledu", alertBledu);
                            blad.SetAttribute("nazwaObjektu", parent + "/" + part1);
                            blad.SetAttribute("pozycja", xpath1);
                            blad.SetAttribute("id", nrBledu.ToString());
                            blad.SetAttribute("inDiv", inDiv);
                            blad.SetAttribute("opisPola", opisPola);
                            nrBledu++;
                        }
                        break;

                    // Fails unless the length is strictly above val.
                    case "dlogoscStringuWiecej":
                        if (dlugoscSTS1 <= dlugoscStringu)
                        {
                            XmlElement blad = xmlDocWniosek.CreateElement("Blad");
                            listaBledow.AppendChild(blad);
                            blad.SetAttribute("opisBledu", alertBledu);
                            blad.SetAttribute("nazwaObjektu", parent + "/" + part1);
                            blad.SetAttribute("pozycja", xpath1);
                            blad.SetAttribute("id", nrBledu.ToString());
                            blad.SetAttribute("inDiv", inDiv);
                            blad.SetAttribute("opisPola", opisPola);
                            nrBledu++;
                        }
                        break;

                    // Fails when the current string does not contain val as a substring. An empty
                    // val always passes.
                    case "zawartoscZnaku":
                        if (!currentString.Contains(val1))
                        {
                            XmlElement blad = xmlDocWniosek.CreateElement("Blad");
                            listaBledow.AppendChild(blad);
                            blad.SetAttribute("opisBledu", alertBledu);
                            blad.SetAttribute("nazwaObjektu", parent + "/" + part2);
                            blad.SetAttribute("pozycja", xpath1);
                            blad.SetAttribute("id", nrBledu.ToString());
                            blad.SetAttribute("inDiv", inDiv);
                            blad.SetAttribute("opisPola", opisPola);
                            nrBledu++;
                        }
                        break;

                    // A value made only of whitespace counts as empty.
                    case "niePusty":
                        if (currentString.Trim().Length < 1)
                        {
                            XmlElement blad = xmlDocWniosek.CreateElement("Blad");
                            listaBledow.AppendChild(blad);
                            blad.SetAttribute("opisBledu", alertBledu);
                            blad.SetAttribute("nazwaObjektu", parent + "/" + part1);
                            blad.SetAttribute("pozycja", xpath1);
                            blad.SetAttribute("id", nrBledu.ToString());
                            blad.SetAttribute("inDiv", inDiv);
                            blad.SetAttribute("opisPola", opisPola);
                            nrBledu++;
                        }
                        break;
                    // The same emptiness check, but the error names the rule's field attribute
                    // instead of a built path.
                    case "niePustyField":
                        if (currentString.Trim().Length < 1)
                        {
                            XmlElement blad = xmlDocWniosek.CreateElement("Blad");
                            listaBledow.AppendChild(blad);
                            blad.SetAttribute("opisBledu", alertBledu);
                            blad.SetAttribute("nazwaObjektu", field);
                            blad.SetAttribute("pozycja", xpath1);
                            blad.SetAttribute("id", nrBledu.ToString());
                            blad.SetAttribute("inDiv", inDiv);
                            blad.SetAttribute("opisPola", opisPola);
                            nrBledu++;
                        }
                        break;
                    // Needs exactly dd.MM.yyyy with two-digit day and month. '05.03.2021' passes
                    // and '5.03.2021' fails.
                    case "formatDaty":
                        {
                            DateTime wynik = new DateTime();
                            if (!DateTime.TryParseExact(currentString, "dd.MM.yyyy", null, System.Globalization.DateTimeStyles.None, out wynik))
                            {
                                XmlElement blad = xmlDocWniosek.CreateElement("Blad");
                                listaBledow.AppendChild(blad);
                                blad.SetAttribute("opisBledu", alertBledu);
                                blad.SetAttribute("nazwaObjektu", parent + "/" + part1);
                                blad.SetAttribute("pozycja", xpath1);
                                blad.SetAttribute("id", nrBledu.ToString());
                                blad.SetAttribute("inDiv", inDiv);
                                blad.SetAttribute("opisPola", opisPola);
                                nrBledu++;
                            }
                            break;
                        }
                    // Runs only when the document's PolskiNip val is 'T'. That node must exist,
                    // because it is cast and read unconditionally.
                    case "nip":
                        //jesli w zaznaczono pole, mowiace o tym, zeby walidowac podany NIP, to nastepuje walidacja.
                        if (((XmlElement)xmlDocWniosek.DocumentElement.SelectSingleNode("//Wniosek/Beneficjent/PolskiNip")).GetAttribute("val") == "T")
                        {
                            // Dashes are removed before the check, so '123-456-32-18' is passed as
                            // '1234563218'.
                            if (!Weryfikacja.NIP(currentString.Replace("-", "")))
                            {
                                XmlElement blad = xmlDocWniosek.CreateElement("Blad");
                                listaBledow.AppendChild(blad);
                                blad.SetAttribute("opisBledu", alertBledu);
                                blad.SetAttribute("nazwaObjektu", parent + "/" + part1);
                                blad.SetAttribute("pozycja", xpath1);
                                blad.SetAttribute("id", nrBledu.ToString());
                                blad.SetAttribute("inDiv", inDiv);
                                blad.SetAttribute("opisPola", opisPola);
                                nrBledu++;
                            }
                        }
                        break;
                    // Fails when either date does not parse, or when the value is after val. For
                    // example, val '31.12.2020' with '01.01.2021' fails.
                    case "dataMax":
                        {
                            bool wynikCompare = false;
                            DateTime wynik1 = new DateTime();
                            DateTime wynik2 = new DateTime();
                            if (DateTime.TryParseExact(currentString, "dd.MM.yyyy", null, System.Globalization.DateTimeStyles.None, out wynik1) && DateTime.TryParseExact(val1, "dd.MM.yyyy", null, System.Globalization.DateTimeStyles.None, out wynik2))
                            {
                                if (wynik1 <= wynik2) wynikCompare = true;
                            }
                            if (!wynikCompare)
                            {
                                XmlElement blad = xmlDocWniosek.CreateElement("Blad");
                                listaBledow.AppendChild(blad);
                                blad.SetAttribute("opisBledu", alertBledu);
                                blad.SetAttribute("nazwaObjektu", parent + "/" + part1);
                                blad.SetAttribute("pozycja", xpath1);
                                blad.SetAttribute("id", nrBledu.ToString());
                                blad.SetAttribute("inDiv", inDiv);
                                blad.SetAttribute("opisPola", opisPola);
                                nrBledu++;
                            }
                            break;
                        }
                    // Mirror of dataMax. It fails when either date does not parse or the value is
                    // before val.
                    case "dataMin":
                        {
                            bool wynikCompare = false;
                            DateTime wynik1 = new DateTime();
                            DateTime wynik2 = new DateTime();
                            if (DateTime.TryParseExact(currentString, "dd.MM.yyyy", null, System.Globalization.DateTimeStyles.None, out wynik1) && DateTime.TryParseExact(val1, "dd.MM.yyyy", null, System.Globalization.DateTimeStyles.None, out wynik2))
                            {
                                if (wynik1 >= wynik2) wynikCompare = true;
                            }
                            if (!wynikCompare)
                            {
                                XmlElement blad = xmlDocWniosek.CreateElement("Blad");
                                listaBledow.AppendChild(blad);
                                blad.SetAttribute("opisBledu", alertBledu);
                                blad.SetAttribute("nazwaObjektu", parent + "/" + part1);
                                blad.SetAttribute("pozycja", xpath1);
                                blad.SetAttribute("id", nrBledu.ToString());
                                blad.SetAttribute("inDiv", inDiv);
                                blad.SetAttribute("opisPola", opisPola);
                                nrBledu++;
                            }
                            break;
                        }
                    // The field is required only when the dictionary lists Poddzialanie entries
                    // under the Dzialanie chosen in NumerINazwaDzialania. Action's dictionary step
                    // must have run for this to see them.
                    case "poddzialanie":
                        {
                            if (xmlDocWniosek.DocumentElement.SelectNodes("//Slowniki/Slowniki/Priorytety/Priorytet/Dzialanie[@val=//Wniosek/DaneProjektu/NumerINazwaDzialania/@val]/Poddzialanie").Count > 0)
                            {
                                if (currentString.Trim().Length < 1)
                                {
                                    XmlElement blad = xmlDocWniosek.CreateElement("Blad");
                                    listaBledow.AppendChild(blad);
                                    blad.SetAttribute("opisBledu", alertBledu);
                                    blad.SetAttribute("nazwaObjektu", parent + "/" + part1);
                                    blad.SetAttribute("pozycja", xpath1);
                                    blad.SetAttribute("id", nrBledu.ToString());
                                    blad.SetAttribute("inDiv", inDiv);
                                    blad.SetAttribute("opisPola", opisPola);
                                    nrBledu++;
                                }
                            }
                            break;
                        }
                    // Required only when the chosen priority's dictionary entry has id_key
                    // 'priorytet2'. If no entry matches, the id is empty and nothing is checked.
                    case "wojewodztwo":
                        {
                            XmlNode priorytetNode = xmlDocWniosek.DocumentElement.SelectSingleNode("//Slowniki/Slowniki/Priorytety/Priorytet[@val=//Wniosek/DaneProjektu/NumerINazwaPriorytetu/@val]");
                            string idPriorytetu = priorytetNode != null ? ((XmlElement)priorytetNode).GetAttribute("id_key") : "";
                            if (idPriorytetu == "priorytet2")
                            {
                                if (currentString.Trim().Length < 1)
                                {
                                    XmlElement blad = xmlDocWniosek.CreateElement("Blad");
                                    listaBledow.AppendChild(blad);
                                    blad.SetAttribute("opisBledu", alertBledu);
                                    blad.SetAttribute("nazwaObjektu", parent + "/" + part1);
                                    blad.SetAttribute("pozycja", xpath1);
                                    blad.SetAttribute("id", nrBledu.ToString());
                                    blad.SetAttribute("inDiv", inDiv);
                                    blad.SetAttribute("opisPola", opisPola);
                                    nrBledu++;
                                }
                            }
                            break;
                        }
                    // Required only when CalyKraj has val 'N'. That node must exist in the
                    // document.
                    case "miejsce":
                        {
                            //element sekcji <Wniosek><DaneProjektu> - <CalyKraj>
                            
                            System.Xml.XmlNode CalyKraj = xmlDocWniosek.DocumentElement.SelectSingleNode("//Wniosek/DaneProjektu/CalyKraj");
                            string flagCalyKraj = ((XmlElement)CalyKraj).GetAttribute("val");
                            if (flagCalyKraj == "N")
                            {
                                if (currentString.Trim().Length < 1)
                                {
                                    XmlElement blad = xmlDocWniosek.CreateElement("Blad");
                                    listaBledow.AppendChild(blad);
                                    blad.SetAttribute("opisBledu", alertBledu);
                                    blad.SetAttribute("nazwaObjektu", parent + "/" + part1);
                                    blad.SetAttribute("pozycja", xpath1);
                                    blad.SetAttribute("id", nrBledu.ToString());
                                    blad.SetAttribute("inDiv", inDiv);
                                    blad.SetAttribute("opisPola", opisPola);
                                    nrBledu++;
                                }
                            }
                            break;
                        }
                    // When CzyPartnerzy is 'T', at least two Partnerzy elements are required. This
                    // check ignores currentString.
                    case "partnerzyCount":
                        {
                            //element sekcji <Wniosek>-<Beneficjent> - CzyPartnerzy
                            System.Xml.XmlNode Partnerzy = xmlDocWniosek.DocumentElement.SelectSingleNode("//Wniosek/Beneficjent/CzyPartnerzy");
                            string flagPartnerzy = ((XmlElement)Partnerzy).GetAttribute("val");
                            if (flagPartnerzy == "T")
                            {
                                if (xmlDocWniosek.DocumentElement.SelectNodes("//Wniosek/Beneficjent/Partnerzy").Count <= 1)
                                {
                                    XmlElement blad = xmlDocWniosek.CreateElement("Blad");
                                    listaBledow.AppendChild(blad);
                                    blad.SetAttribute("opisBledu", alertBledu);
                                    blad.SetAttribute("nazwaObjektu", field);
                                    blad.SetAttribute("pozycja", xpath1);
                                    blad.SetAttribute("id", nrBledu.ToString());
                                    blad.SetAttribute("inDiv", inDiv);
                                    blad.SetAttribute("opisPola", opisPola);
                                    nrBledu++;
                                }
                            }

                            break;
                        }
                    
                }
            }
        }

        // Only the first Blad drives the single-error fields. SnTValidation errors come before
        // 'wal' errors.
        if (listaBledow.ChildNodes != null && listaBledow.ChildNodes.Count > 0)
        {
            // Example: nazwaObjektu 'Wniosek/Partnerzy/Nazwa' with pozycja '2' gives
            // 'Wniosek/Partnerzy/Nazwa-2'. An empty pozycja leaves the name alone.
            if (!string.IsNullOrEmpty(((XmlElement)listaBledow.ChildNodes[0]).GetAttribute("pozycja")))
            {
                hfBladObjekt.Value = ((XmlElement)listaBledow.ChildNodes[0]).GetAttribute("nazwaObjektu") + "-" + ((XmlElement)listaBledow.ChildNodes[0]).GetAttribute("pozycja");
            }
            else
            {
                hfBladObjekt.Value = ((XmlElement)listaBledow.ChildNodes[0]).GetAttribute("nazwaObjektu");
            }
            // The message is 'Pole:' plus the field description, a <br/>, then the error text.
            hfBlad.Value = "Pole:" + ((XmlElement)listaBledow.ChildNodes[0]).GetAttribute("opisPola") + "<br/>" + ((XmlElement)listaBledow.ChildNodes[0]).GetAttribute("opisBledu");
            hfInDiv.Value = ((XmlElement)listaBledow.ChildNodes[0]).GetAttribute("inDiv");
            // Only a check via Sprawdz switches the visible div to the one holding the first
            // error.
            if (sprawdzania) hfActiveDiv.Value = ((XmlElement)listaBledow.ChildNodes[0]).GetAttribute("inDiv");

            // Rebuilt from scratch as every error's field description followed by <br/>, with
            // repeated descriptions kept.
            hfErrorList.Value = string.Empty;
            foreach (XmlNode bladek in listaBledow.ChildNodes)
            {
                XmlElement el = (XmlElement)bladek;
                hfErrorList.Value += el.GetAttribute("opisPola") + "<br/>";
            }

            ((XmlElement)xmlDocWniosek.DocumentElement.SelectSingleNode("//Wniosek/Czysty")).SetAttribute("val", "0");
            // Called even when there are errors, but its return value is discarded and the
            // checksum field is cleared.
            sumaKontrolna(xmlDocWniosek);
            hfSumaKontrolna.Value = string.Empty;
        }
        else
        {
            // 'OK' in both fields tells the client that no errors were found.
            hfBladObjekt.Value = "OK";
            hfBlad.Value = string.Empty;
            hfErrorList.Value = "OK";

            ((XmlElement)xmlDocWniosek.DocumentElement.SelectSingleNode("//Wniosek/Czysty")).SetAttribute("val", "1");
            // With no errors, Czysty is set to 1 just before this call, and the checksum is
            // published.
            hfSumaKontrolna.Value = sumaKontrolna(xmlDocWniosek);
        }
    }

    /// <summary>
    /// The button handler delegates to Zapisz.
    /// </summary>
    protected void btnWygeneruj_Click(object sender, EventArgs e)
    {
        Zapisz();
    }
}
