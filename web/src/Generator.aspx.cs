/*
 * Code-behind for a form editor that keeps one XmlDocument per user session and rebuilds the page
 * from it on every request through an XSLT transform. The first request clones the
 * application-wide template document into the session. Each later postback reads the session copy
 * and adds the dictionary subtree with DodajSlowniki. It then merges the posted form values,
 * applies one edit picked by the hidden txtAdd, txtAddCol, txtAddMod and txtNumRows fields, and
 * renders the result. Finally it strips the dictionaries with UsunSlowniki and stores the document
 * back, so the session copy is kept without the dictionaries between requests.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml;
using System.Xml.Xsl;
using ICSharpCode.SharpZipLib.Zip;

public partial class Generator : Page
{
    /// <summary>
    /// Runs on every request and does all the work of the page. It resets the per-request UI state,
    /// then either seeds the session document on the first request or dispatches one edit command
    /// on a postback. Both paths end with a shared check that the session document still exists.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {

        // Set on every request. It is changed back to an empty value only near the end of this
        // method, when the upload panel is the active section.
        Form.Enctype = "plain/text";

        //informacja na temat czasu bezczynnosci użytkownika
        hfTimeout.Value = GWAApp.Instance.timeout;

        //przypisanie transformaty XSLT do kontrolki Xml
        Xml1.Transform = (XslTransform)Application["InputXslt"];
        // A fresh XsltArgumentList is created each request, so no transform arguments carry over
        // from an earlier request.
        aList = new XsltArgumentList();       

        PanelInfo.Visible = false;      

        // These controls are hidden with CSS instead of Visible=false. They still render into the
        // form, so client script can fill them and their values still post back; the command
        // fields read below depend on that.
        txtAdd.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, "none");
        txtAddCol.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, "none");
        txtAddMod.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, "none");
        txtNumRows.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, "none");
        btnWygeneruj.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, "none");
        btnOtworz.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, "none");
        btnZapiszXml.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, "none");
        btnCsv.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, "none");
        btnSprawdz.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, "none");
        btnPodglad.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, "none");
        uploadPanel.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, "none");

        // Cleared up front so a value from the previous round trip is not rendered again unless a
        // branch below sets it.
        hfBladObjekt.Value = string.Empty;

        directoryName = (string)Session["DirName"];        

        // On the first request, or when the client sent nothing, the title section is the one
        // shown.
        if (string.IsNullOrEmpty(hfActiveDiv.Value)) {
            hfActiveDiv.Value = "divTableTitle";
        }

        // używane w picklist - stwierdza czy zapisywany plik jest nowy czy modyfikowany
        hfIsNew.Value = "Old";

        

        // First request: the shared template in Application is cloned deeply, so edits made by one
        // user never change the template or another session's document.
        if (!IsPostBack) {
            // pierwsze uruchomienie
            hfIsNew.Value = "New";

            // do sesji przypisuje Xml z Application
            XmlDocument xmlDoc = (XmlDocument)((XmlDocument)Application["InputXml"]).Clone();
            
                       
            // On this path the document is numbered and stored before rendering, and DodajSlowniki
            // is not called.
            numPodzadania(xmlDoc);
            SetSessionXml(xmlDoc);
            RenderHTML(xmlDoc, "divTableTitle");
        }
        else {

            // wyślij komendę
            if (Request.Form[postEventSourceID] == "ctl00$ContentPlaceHolder1$txtAdd" && txtNumRows.Text == "command") {

                // Generic attribute command, taken when the event source is txtAdd and txtNumRows
                // holds the marker "command". txtAdd is an XPath relative to the root, txtAddCol
                // an attribute name and txtAddMod its new value.
                XmlDocument xmlDoc = GetSessionXml();
                DodajSlowniki(xmlDoc);
                xmlDoc = PobierzDaneZFormularza(xmlDoc);
                przepisywanieWartosci(xmlDoc);
                // dodanie wartości do xmla
                string addTo = txtAdd.Text;
                string attName = txtAddCol.Text;
                string attVal = txtAddMod.Text;
               
                // Every matched node gets the attribute. If nothing matches, the document is left
                // unchanged.
                XmlNodeList nodes = xmlDoc.DocumentElement.SelectNodes(addTo);
                foreach (XmlNode node in nodes) {
                    // Reuses the existing attribute, or appends a new one when the node lacks it,
                    // so the value is always set.
                    XmlAttribute att = node.Attributes[attName] ?? node.Attributes.Append(xmlDoc.CreateAttribute(attName));
                    att.Value = attVal;
                }
                // Clears the marker so the next postback does not take this branch again.
                txtNumRows.Text = "";
                                
                numPodzadania(xmlDoc);
                RenderHTML(xmlDoc, hfActiveDiv.Value);
                // The dictionaries are needed only while rendering. They are removed before saving
                // so they are not stored in the session copy.
                UsunSlowniki(xmlDoc);
                SetSessionXml(xmlDoc);
                                
            }
            else if (Request.Form[postEventSourceID] == "ctl00$ContentPlaceHolder1$txtAdd" || txtAddMod.Text.StartsWith("Date") || Request.Form[postEventSourceID] == "ctl00$ContentPlaceHolder1$btnSprawdz") {

                // Main command path. It is reached when txtAdd or btnSprawdz raised the postback,
                // or when txtAddMod starts with "Date", whatever the event source.
                XmlDocument xmlDoc = GetSessionXml();
                
                // A missing session document means the session has ended. The user is redirected,
                // and return stops any further work on a null document.
                if (xmlDoc == null)
                {
                    Response.Redirect("SessionEnd.aspx");
                    return;
                }
                DodajSlowniki(xmlDoc);
                xmlDoc = PobierzDaneZFormularza(xmlDoc);
                // The order is fixed: dictionaries first, then the posted values are merged into
                // the document, then the values are copied across, and only then is the edit
                // applied.
                przepisywanieWartosci(xmlDoc);

                // Only the check button triggers both budget recalculations here before any edit.
                if (Request.Form[postEventSourceID] == "ctl00$ContentPlaceHolder1$btnSprawdz")
                {
                    przeliczanieSzczegolowyBudzet(xmlDoc);
                    przeliczeniaBudrzetu(xmlDoc);
                }


                // dodaj wiersz
                if (!string.IsNullOrEmpty(txtAdd.Text) && txtAddMod.Text == "Row") {
                    // One GUID is made per request and given to every clone in the loop below.
                    // With txtNumRows = 2, both new rows and their children share the same guid
                    // value.
                    Guid guid = Guid.NewGuid();
                    string stringGuid = guid.ToString("N");
                    

                    // Number of template rows to copy. A non-numeric value makes Convert.ToInt32
                    // throw.
                    int numRows = Convert.ToInt32(txtNumRows.Text);
                    XmlNodeList nodes = xmlDoc.DocumentElement.SelectNodes(txtAdd.Text);

                    // The first numRows matches of the XPath are the templates. Each one is
                    // deep-cloned and the clone is given new identifiers and break markers.
                    for (int i = 0; i < numRows; i++) {

                        XmlNode node = nodes[i].Clone();             

                        //jesli ma atrybut guid to na nador dodaj go drugi raz
                        bool guidExists = false;
                        // The guid is replaced only when the clone already carries one. Rows
                        // without a guid stay without one.
                        foreach (XmlAttribute item in node.Attributes)
                        {
                            if (item.Name == "guid")
                            {
                                guidExists = true;
                            }
                        }

                        if (guidExists)
                            ((XmlElement)node).SetAttribute("guid", stringGuid);

                        // The break value "3" is never overwritten. Any other value on the clone
                        // becomes "0", marking it as a new row.
                        if (((XmlElement)node).GetAttribute("break") != "3")
                            ((XmlElement)node).SetAttribute("break", "0");

                     
                        // Only three levels below the clone are visited: children, grandchildren
                        // and great-grandchildren. Deeper descendants keep the break values copied
                        // from the template.
                        if (node.ChildNodes != null)
                        {
                            foreach (XmlNode item in node.ChildNodes)
                            {
                                //jesli ma atrybut guid to na nador dodaj go drugi raz
                                bool childGuidExists = false;
                                bool childGuidPersonelExists = false;
                                // Children are checked for both guid and guidPersonel, and each
                                // one that exists is set to the same new GUID.
                                foreach (XmlAttribute att in item.Attributes)
                                {
                                    if (att.Name == "guid")
                                    {
                                        childGuidExists = true;
                                    }
                                    if (att.Name == "guidPersonel")
                                    {
                                        childGuidPersonelExists = true;
                                    }
                                }

                                if (childGuidExists)
                                    ((XmlElement)item).SetAttribute("guid", stringGuid);
                                if (childGuidPersonelExists)
                                    ((XmlElement)item).SetAttribute("guidPersonel", stringGuid);

                                if (((XmlElement)item).GetAttribute("break") != "3")
                                    ((XmlElement)item).SetAttribute("break", "0");

                                foreach (XmlNode item1 in item.ChildNodes)
                                {
                                    if (((XmlElement)item1).GetAttribute("break") != "3")
                                        ((XmlElement)item1).SetAttribute("break", "0");

                                    foreach (XmlNode item2 in item1.ChildNodes)
                                    {
                                        if (((XmlElement)item2).GetAttribute("break") != "3")
                                            ((XmlElement)item2).SetAttribute("break", "0");
                                    }
                                }
                            }
                        }

                        // The clone goes under the parent of the first match, right after the last
                        // match marked add='1'. Example: for rows A(add=1), B(add=1), C, the clone
                        // lands between B and C.
                        XmlNode parent = xmlDoc.DocumentElement.SelectSingleNode(txtAdd.Text).ParentNode;
                        // The anchor is looked up again on each iteration. If a clone keeps
                        // add='1' from its template it becomes the anchor for the next clone, so
                        // the clones keep their template order.
                        XmlNodeList selectNodes = xmlDoc.DocumentElement.SelectNodes(txtAdd.Text + "[@add='1']");
                        XmlNode lastNode = selectNodes[selectNodes.Count - 1];
                        parent.InsertAfter(node, lastNode);						
                    }
                    // Second pass over the original templates: their break markers become "1"
                    // unless they are already "3" or "1", down to the same three levels as the
                    // clones.
                    for (int i = 0; i < numRows; i++) {
                        XmlNode nodeChanged = nodes[i];
                        if (((XmlElement)nodeChanged).GetAttribute("break") != "3" && ((XmlElement)nodeChanged).GetAttribute("break") != "1")
                            ((XmlElement)nodeChanged).SetAttribute("break", "1");
                        if (nodeChanged.ChildNodes != null)
                        {
                            foreach (XmlNode item in nodeChanged.ChildNodes)
                            {
                                if (((XmlElement)item).GetAttribute("break") != "3" && ((XmlElement)item).GetAttribute("break") != "1")
                                    ((XmlElement)item).SetAttribute("break", "1");

                                foreach (XmlNode item1 in item.ChildNodes)
                                {
                                    if (((XmlElement)item1).GetAttribute("break") != "3" && ((XmlElement)item1).GetAttribute("break") != "1")
                                        ((XmlElement)item1).SetAttribute("break", "1");

                                    foreach (XmlNode item2 in item1.ChildNodes)
                                    {
                                        if (((XmlElement)item2).GetAttribute("break") != "3" && ((XmlElement)item2).GetAttribute("break") != "1")
                                            ((XmlElement)item2).SetAttribute("break", "1");
                                    }
                                }
                            }
                        }
                    }
                    hfBladObjekt.Value = string.Empty;
                }
                // usuń wiersz
                else if (!string.IsNullOrEmpty(txtAdd.Text) && txtAddMod.Text == "Usun") {
                    
                    // Deletes one row by its 1-based XPath position. For example "2" selects the
                    // second matching sibling. If no node has that position, nothing happens.
                    int numRow = Convert.ToInt32(txtNumRows.Text);
                    XmlNode selectNode = xmlDoc.DocumentElement.SelectSingleNode(txtAdd.Text + "[position()=" + numRow + "]");
                    if (selectNode != null) {
                        XmlNode parent = selectNode.ParentNode;
                        parent.RemoveChild(selectNode);
                    }
                }
                else if (!string.IsNullOrEmpty(txtAdd.Text) && txtAddMod.Text == "UsunGuid")
                {
                    string numRow = txtNumRows.Text;
                    // Deletes every match whose guid equals the value posted in txtNumRows.
                    XmlNodeList selectNodes = xmlDoc.DocumentElement.SelectNodes(txtAdd.Text + "[@guid='" + numRow + "']");
                    if (selectNodes != null && selectNodes.Count > 0)
                    {
                        // All matches are removed from the parent of the first match.
                        XmlNode parent = selectNodes[0].ParentNode;
                        int num = selectNodes.Count;
                        // Walks the list from the end, so earlier entries stay valid while nodes
                        // are removed.
                        for (int i = num - 1; i > -1; i--)
                        {
                            XmlNode deleteNode = selectNodes[i];
                            if (deleteNode != null)
                            {
                                parent.RemoveChild(deleteNode);
                            }
                        }

                        // Deleting a detailed-budget category also removes the schedule stage
                        // linked to it through guidZadanie. In some cases it also removes budget
                        // category rows.
                        if (txtAdd.Text == "Wniosek/SzczegolowyBudzetProjektu/Kategoria")
                        {
                            XmlNodeList kategorieBudzetu = xmlDoc.DocumentElement.SelectNodes("//Wniosek/BudzetProjektu/KategoriaWydatku/Kategoria[@add='1']");
                            XmlNode harmNode = xmlDoc.DocumentElement.SelectSingleNode("//Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu[@guidZadanie='" + numRow + "']");
                            if (harmNode != null)
                            {
                                XmlNode harmNodeParent = harmNode.ParentNode;
                                harmNodeParent.RemoveChild(harmNode);
                            }


                            // Budget categories are counted after the deletion above. When more
                            // than four remain with add='1', the last two are removed; for example
                            // six become four.
                            if (kategorieBudzetu.Count > 4)
                            {
                                XmlNode parentSumaOgolem = kategorieBudzetu[0].ParentNode;
                                if (kategorieBudzetu[kategorieBudzetu.Count - 1] != null)
                                    parentSumaOgolem.RemoveChild(kategorieBudzetu[kategorieBudzetu.Count - 1]);
                                if (kategorieBudzetu[kategorieBudzetu.Count - 2] != null)
                                    parentSumaOgolem.RemoveChild(kategorieBudzetu[kategorieBudzetu.Count - 2]);

                                // The values are copied across again after the removal. A result
                                // of -1 is treated as an ended session.
                                int res = przepisywanieWartosci(xmlDoc);
                                if (res == -1)
                                {
                                    Response.Redirect("SessionEnd.aspx");
                                    return;
                                }
                                
                            }
                        }
                    }
                }

                else if (!string.IsNullOrEmpty(txtAdd.Text) && txtAddMod.Text == "UsunGuidPersonel")
                {
                    string numRow = txtNumRows.Text;
                    // Same removal as the guid case, but matched on guidPersonel. No linked
                    // schedule or budget rows are touched.
                    XmlNodeList selectNodes = xmlDoc.DocumentElement.SelectNodes(txtAdd.Text + "[@guidPersonel='" + numRow + "']");
                    if (selectNodes != null && selectNodes.Count > 0)
                    {
                        XmlNode parent = selectNodes[0].ParentNode;
                        int num = selectNodes.Count;
                        for (int i = num - 1; i > -1; i--)
                        {
                                                 
                            XmlNode deleteNode = selectNodes[i];
                            if (deleteNode != null)
                            {
                                parent.RemoveChild(deleteNode);
                            }                            
                        }

                    }
                }
                // dodaj wiersz
                else if (!string.IsNullOrEmpty(txtAdd.Text) && txtAddMod.Text == "RowHarmonogram")
                {
                    // Adds schedule rows. It works like the "Row" command, with one shared GUID,
                    // insertion after the last add='1' match, and the originals marked "1"
                    // afterwards.
                    Guid guid = Guid.NewGuid();
                    string stringGuid = guid.ToString("N");


                    int numRows = Convert.ToInt32(txtNumRows.Text);
                    XmlNodeList nodes = xmlDoc.DocumentElement.SelectNodes(txtAdd.Text);

                    for (int i = 0; i < numRows; i++)
                    {

                        XmlNode node = nodes[i].Clone();

                        //jesli ma atrybut guid to na nador dodaj go drugi raz
                        bool guidExists = false;
                        foreach (XmlAttribute item in node.Attributes)
                        {
                            if (item.Name == "guid")
                            {
                                guidExists = true;
                            }
                        }

                        if (guidExists)
                            ((XmlElement)node).SetAttribute("guid", stringGuid);

                        // Unlike "Row", the clone's own break "3" becomes "1": the else branch
                        // runs only when break is "3", and "3" never equals "2". Any other value
                        // becomes "0".
                        if (((XmlElement)node).GetAttribute("break") != "3")
                            ((XmlElement)node).SetAttribute("break", "0");
                        else if (((XmlElement)node).GetAttribute("break") != "2")
                            ((XmlElement)node).SetAttribute("break", "1");

                        if (node.ChildNodes != null)
                        {
                            foreach (XmlNode item in node.ChildNodes)
                            {
                                //jesli ma atrybut guid to na nador dodaj go drugi raz
                                bool childGuidExists = false;
                                bool childGuidPersonelExists = false;
                                foreach (XmlAttribute att in item.Attributes)
                                {
                                    if (att.Name == "guid")
                                    {
                                        childGuidExists = true;
                                    }
                                    if (att.Name == "guidPersonel")
                                    {
                                        childGuidPersonelExists = true;
                                    }
                                }

                                if (childGuidExists)
                                    ((XmlElement)item).SetAttribute("guid", stringGuid);
                                if (childGuidPersonelExists)
                                    ((XmlElement)item).SetAttribute("guidPersonel", stringGuid);

                                if (((XmlElement)item).GetAttribute("break") != "3")
                                    ((XmlElement)item).SetAttribute("break", "0");
                                
                                foreach (XmlNode item1 in item.ChildNodes)
                                {
                                    if (((XmlElement)item1).GetAttribute("break") != "3")
                                        ((XmlElement)item1).SetAttribute("break", "0");

                                    foreach (XmlNode item2 in item1.ChildNodes)
                                    {
                                        if (((XmlElement)item2).GetAttribute("break") != "3")
                                            ((XmlElement)item2).SetAttribute("break", "0");
                                    }
                                }
                            }
                        }

                        XmlNode parent = xmlDoc.DocumentElement.SelectSingleNode(txtAdd.Text).ParentNode;
                        XmlNodeList selectNodes = xmlDoc.DocumentElement.SelectNodes(txtAdd.Text + "[@add='1']");
                        XmlNode lastNode = selectNodes[selectNodes.Count - 1];
                        parent.InsertAfter(node, lastNode);
                    }
                    // The templates get the same "1" marking as in the "Row" command. The hidden
                    // error field is not cleared on this path.
                    for (int i = 0; i < numRows; i++)
                    {
                        XmlNode nodeChanged = nodes[i];
                        if (((XmlElement)nodeChanged).GetAttribute("break") != "3" && ((XmlElement)nodeChanged).GetAttribute("break") != "1")
                            ((XmlElement)nodeChanged).SetAttribute("break", "1");
                        
                        if (nodeChanged.ChildNodes != null)
                        {
                            foreach (XmlNode item in nodeChanged.ChildNodes)
                            {
                                if (((XmlElement)item).GetAttribute("break") != "3" && ((XmlElement)item).GetAttribute("break") != "1")
                                    ((XmlElement)item).SetAttribute("break", "1");

                                foreach (XmlNode item1 in item.ChildNodes)
                                {
                                    if (((XmlElement)item1).GetAttribute("break") != "3" && ((XmlElement)item1).GetAttribute("break") != "1")
                                        ((XmlElement)item1).SetAttribute("break", "1");

                                    foreach (XmlNode item2 in item1.ChildNodes)
                                    {
                                        if (((XmlElement)item2).GetAttribute("break") != "3" && ((XmlElement)item2).GetAttribute("break") != "1")
                                            ((XmlElement)item2).SetAttribute("break", "1");
                                    }
                                }
                            }
                        }
                    }
                }
                
                //zmiana kolumny w SzczegolowyBudzet/Kategoria dla numeru zadania
                else if (!string.IsNullOrEmpty(txtAdd.Text) && txtAddMod.Text == "Guid") {
                    // Copies rows of one task identified by guid = txtAddCol. The loop starts at
                    // index 1, so with num = 3 the second and third matches are cloned and the
                    // first is not.
                    int num = Convert.ToInt32(txtNumRows.Text);
                    XmlNodeList nodesList = xmlDoc.DocumentElement.SelectNodes(txtAdd.Text + "[@guid='" + txtAddCol.Text + "']");

                    for (int c = 1; c < num; c++)
                    {
                        XmlNode node = nodesList[c].Clone();

                        ((XmlElement)node).SetAttribute("guid", txtAddCol.Text);

                        // Non-zero values are blanked, while "", "0" and "0.00" are kept. A clone
                        // with val "12.50" ends with val "", and one with val "0" keeps "0".
                        if (((XmlElement)node).GetAttribute("val") != ""
                            && ((XmlElement)node).GetAttribute("val") != "0.00"
                            && ((XmlElement)node).GetAttribute("val") != "0")
                        {
                            ((XmlElement)node).SetAttribute("val", "");
                        }

                        // Only a break of "1" is reset to "0"; other break values, including "3",
                        // stay as cloned.
                        if (((XmlElement)node).GetAttribute("break") == "1")
                            ((XmlElement)node).SetAttribute("break", "0");

                        if (node.ChildNodes != null)
                        {
                            foreach (XmlNode item in node.ChildNodes)
                            {
                                if (((XmlElement)item).GetAttribute("val") != ""
                                                            && ((XmlElement)item).GetAttribute("val") != "0.00"
                                                            && ((XmlElement)item).GetAttribute("val") != "0")
                                {
                                    ((XmlElement)item).SetAttribute("val", "");
                                }

                                if (((XmlElement)item).GetAttribute("break") == "1")
                                    ((XmlElement)item).SetAttribute("break", "0");
                                foreach (XmlNode item1 in item.ChildNodes)
                                {
                                    if (((XmlElement)item1).GetAttribute("val") != ""
                          && ((XmlElement)item1).GetAttribute("val") != "0.00"
                          && ((XmlElement)item1).GetAttribute("val") != "0")
                                    {
                                        ((XmlElement)item1).SetAttribute("val", "");
                                    }

                                    if (((XmlElement)item1).GetAttribute("break") == "1")
                                        ((XmlElement)item1).SetAttribute("break", "0");

                                   
                                    foreach (XmlNode item2 in item1.ChildNodes)
                                    {

                                        if (((XmlElement)item2).GetAttribute("val") != ""
                                                                                    && ((XmlElement)item2).GetAttribute("val") != "0.00"
                                                                                    && ((XmlElement)item2).GetAttribute("val") != "0")
                                        {
                                            ((XmlElement)item2).SetAttribute("val", "");
                                        }

                                        if (((XmlElement)item2).GetAttribute("break") == "1")
                                            ((XmlElement)item2).SetAttribute("break", "0");

                                    }
                                }
                            }
                        }

                        XmlNode parent = xmlDoc.DocumentElement.SelectSingleNode(txtAdd.Text).ParentNode;
                        // Each clone goes after the last node of the same guid marked add='1', so
                        // the new rows stay inside that task's group.
                        XmlNodeList selectNodes = xmlDoc.DocumentElement.SelectNodes(txtAdd.Text + "[@add='1' and @guid='" + txtAddCol.Text + "' ]");
                        XmlNode lastNode = selectNodes[selectNodes.Count - 1];
                        parent.InsertAfter(node, lastNode);
                    }
                }
                //zmiana kolumny w Harmonogram
                else if (!string.IsNullOrEmpty(txtAdd.Text) && txtAddMod.Text == "GuidHarmonogram")
                {
                    // The loop runs once, cloning the second match of the XPath whatever its guid.
                    // The parsed count does not affect the result.
                    int num = Convert.ToInt32(txtNumRows.Text);
                    XmlNodeList nodesList = xmlDoc.DocumentElement.SelectNodes(txtAdd.Text);

                    for (int c = 1; c < 2; c++)
                    {
                        XmlNode node = nodesList[c].Clone();

                        ((XmlElement)node).SetAttribute("guid", txtAddCol.Text);
                          if (((XmlElement)node).GetAttribute("break") != "3")
                              ((XmlElement)node).SetAttribute("break", "0");

                        if (node.ChildNodes != null)
                        {
                            foreach (XmlNode item in node.ChildNodes)
                            {
                                if (((XmlElement)item).GetAttribute("break") != "3")
                                    ((XmlElement)item).SetAttribute("break", "0");
                                foreach (XmlNode item1 in item.ChildNodes)
                                {
                                    if (((XmlElement)item1).GetAttribute("break") != "3")
                                        ((XmlElement)item1).SetAttribute("break", "0");

                                    foreach (XmlNode item2 in item1.ChildNodes)
                                    {
                                        if (((XmlElement)item2).GetAttribute("break") != "3")
                                            ((XmlElement)item2).SetAttribute("break", "0");
                                    }
                                }
                            }
                        }

                        // Parent and anchor both come from the last add='1' node carrying the
                        // target guid.
                        XmlNode parent = xmlDoc.DocumentElement.SelectSingleNode(txtAdd.Text + "[@add='1' and @guid='" + txtAddCol.Text + "' ]").ParentNode;

                        XmlNodeList selectNodes = xmlDoc.DocumentElement.SelectNodes(txtAdd.Text + "[@add='1' and @guid='" + txtAddCol.Text + "' ]");
                        XmlNode lastNode = selectNodes[selectNodes.Count - 1];
                       

                        // The inserted element is a copy of the anchor, so its own attributes,
                        // including break and add, come from the anchor. Only the children come
                        // from the adjusted clone, so the guid and break set on the clone itself
                        // do not carry over.
                        XmlElement newNode = (XmlElement)lastNode.Clone();
                        newNode.InnerXml = node.InnerXml;
                        newNode.SetAttribute("guid", txtAddCol.Text);
                        parent.InsertAfter(newNode, lastNode);
                    }
                }
                
                //zmiana kolumny w Harmonogram dla personela
                else if (!string.IsNullOrEmpty(txtAdd.Text) && txtAddMod.Text == "GuidHarmonogramOsoba")
                {
                    // Same scheme as the schedule column above, keyed on guidPersonel. The single
                    // template is the fourth match, at index 3.
                    int num = Convert.ToInt32(txtNumRows.Text);
                    XmlNodeList nodesList = xmlDoc.DocumentElement.SelectNodes(txtAdd.Text);

                    for (int c = 3; c < 4; c++)
                    {
                        XmlNode node = nodesList[c].Clone();

                        ((XmlElement)node).SetAttribute("guidPersonel", txtAddCol.Text);
                        if (((XmlElement)node).GetAttribute("break") != "3")
                            ((XmlElement)node).SetAttribute("break", "0");

                        if (node.ChildNodes != null)
                        {
                            foreach (XmlNode item in node.ChildNodes)
                            {
                                if (((XmlElement)item).GetAttribute("break") != "3")
                                    ((XmlElement)item).SetAttribute("break", "0");
                                foreach (XmlNode item1 in item.ChildNodes)
                                {
                                    if (((XmlElement)item1).GetAttribute("break") != "3")
                                        ((XmlElement)item1).SetAttribute("break", "0");

                                    foreach (XmlNode item2 in item1.ChildNodes)
                                    {
                                        if (((XmlElement)item2).GetAttribute("break") != "3")
                                            ((XmlElement)item2).SetAttribute("break", "0");
                                    }
                                }
                            }
                        }

                        XmlNode parent = xmlDoc.DocumentElement.SelectSingleNode(txtAdd.Text + "[@add='1' and @guidPersonel='" + txtAddCol.Text + "' ]").ParentNode;

                        XmlNodeList selectNodes = xmlDoc.DocumentElement.SelectNodes(txtAdd.Text + "[@add='1' and @guidPersonel='" + txtAddCol.Text + "' ]");
                        XmlNode lastNode = selectNodes[selectNodes.Count - 1];


                        XmlElement newNode = (XmlElement)lastNode.Clone();
                        newNode.InnerXml = node.InnerXml;
                        newNode.SetAttribute("guidPersonel", txtAddCol.Text);
                        parent.InsertAfter(newNode, lastNode);
                    }
                }
                // dodaj kolumnę
                else if (!string.IsNullOrEmpty(txtAdd.Text) && !string.IsNullOrEmpty(txtAddCol.Text) && txtAddMod.Text == "Col") {
                    // Adds a column to each matched row: a new child named by txtAddCol with val
                    // "0", placed after that row's last existing child of the same name.
                    XmlNodeList nodes = xmlDoc.DocumentElement.SelectNodes(txtAdd.Text);
                    foreach (XmlNode wiersz in nodes) {
                        XmlElement newNode = xmlDoc.CreateElement(txtAddCol.Text);
                        newNode.SetAttribute("val", "0");

                        // The new cell takes break "1" only when its row has break "1". Otherwise
                        // it gets no break attribute.
                        if (((XmlElement)wiersz).GetAttribute("break") == "1")
                            newNode.SetAttribute("break", "1");

                        XmlNodeList selectNodes = wiersz.SelectNodes(txtAddCol.Text);
                        XmlNode lastNode = selectNodes[selectNodes.Count - 1];
                        wiersz.InsertAfter(newNode, lastNode);
                    }
                }
                // Nowy Dokument
                else if (txtAddMod.Text == "NowyDokument") {
                    
                    // Starts a new document from a fresh clone of the template and clears the file
                    // name, checksum, error list and error object fields. The shared code at the
                    // end of the branch renders and stores the document again.
                    hfNazwaPliku.Value = string.Empty;
                    xmlDoc = (XmlDocument)((XmlDocument)Application["InputXml"]).Clone();
                    hfIsNew.Value = "New";
                    SetSessionXml(xmlDoc);
                    hfActiveDiv.Value = "divTableTitle";
                    hfSumaKontrolna.Value = string.Empty;
                    hfErrorList.Value = string.Empty;
                    hfBladObjekt.Value = string.Empty;
                    RenderHTML(GetSessionXml(), hfActiveDiv.Value);
                }
                // Otwórz
                else if (txtAddMod.Text == "Otwarty") {
                    
                    // Renders the current session document. The shared code at the end of the
                    // branch then renders the working copy again.
                    RenderHTML(GetSessionXml(), hfActiveDiv.Value);
                }
                else if (txtAddMod.Text == "Date") {

                    // Each "Date" command recomputes years in three steps, always in this order:
                    // wyliczanieLatBudzetu, wyliczanieLatSzczegolowegoBudzetu,
                    // wyliczanieLatHarmonogramu.
                    wyliczanieLatBudzetu(xmlDoc);
                    wyliczanieLatSzczegolowegoBudzetu(xmlDoc);
                    wyliczanieLatHarmonogramu(xmlDoc);       

                    hfBlad.Value = string.Empty;
                }
                else if (txtAddMod.Text == "DatePodglad") {
                    // Preview: the flags ask the client for a preview with no downloads, and the
                    // information section is shown.
                    wyliczanieLatBudzetu(xmlDoc);
                    wyliczanieLatSzczegolowegoBudzetu(xmlDoc);
                    wyliczanieLatHarmonogramu(xmlDoc);
                    hfBladObjekt.Value = "";
                    hfDownloadPdf.Value = "0";
                    hfDownloadXml.Value = "0";
                    hfPodglad.Value = "1";
                    hfBlad.Value = "";
                    hfActiveDiv.Value = "divTableInformacjeOProjekcie";
                    uploadPanel.Visible = false;
                }
                else if (txtAddMod.Text == "DateZapisz") {

                    // The document is stored in the session before Action runs, so at that point
                    // the session already holds the recomputed years. The PDF download flag is
                    // then set.
                    wyliczanieLatBudzetu(xmlDoc);
                    wyliczanieLatSzczegolowegoBudzetu(xmlDoc);
                    wyliczanieLatHarmonogramu(xmlDoc);
                    SetSessionXml(xmlDoc);
                    Action(true, true);
                    hfBladObjekt.Value = "";
                    hfDownloadXml.Value = "0";
                    hfDownloadPdf.Value = "1";
                    hfPodglad.Value = "0";
                    hfBlad.Value = "";
                    hfActiveDiv.Value = "divTableInformacjeOProjekcie";
                    uploadPanel.Visible = false;                
                }
                else if (txtAddMod.Text == "DateZapiszXml") {

                    // Same as the previous command, but Action gets false as its second argument
                    // and the XML download flag is set instead of the PDF one.
                    wyliczanieLatBudzetu(xmlDoc);
                    wyliczanieLatSzczegolowegoBudzetu(xmlDoc);
                    wyliczanieLatHarmonogramu(xmlDoc);
                    SetSessionXml(xmlDoc);
                    Action(true, false);
                    hfBladObjekt.Value = "";
                    hfDownloadPdf.Value = "0";
                    hfDownloadXml.Value = "1";
                    hfPodglad.Value = "0";
                    hfBlad.Value = "";
                    hfActiveDiv.Value = "divTableInformacjeOProjekcie";
                    uploadPanel.Visible = false;
                }
                else if (txtAddMod.Text == "DateEksport") {

                    // Export sets the CSV flag. Unlike the other save paths it leaves hfBlad and
                    // the upload panel's visibility unchanged.
                    wyliczanieLatBudzetu(xmlDoc);
                    wyliczanieLatSzczegolowegoBudzetu(xmlDoc);
                    wyliczanieLatHarmonogramu(xmlDoc);
                    SetSessionXml(xmlDoc);
                    Action(true, false);

                    hfDownloadCsv.Value = "1";
                    hfDownloadPdf.Value = "0";
                    hfDownloadXml.Value = "0";
                    hfPodglad.Value = "0";
                    hfActiveDiv.Value = "divTableInformacjeOProjekcie";
                    hfBladObjekt.Value = string.Empty;
                }
                else if (txtAddMod.Text == "") {
                    // An empty command, for example a plain txtAdd or check-button postback, runs
                    // ClearList and clears the selected row and error object.
                    ClearList(xmlDoc);
                    hfObjectRow.Value = string.Empty;
                    hfBladObjekt.Value = string.Empty;
                }
                else if (txtAddMod.Text == "WyliczanieBudzetu")
                {
                    // Form data is merged a second time before both recalculations. This command
                    // and the next one run the same steps.
                    xmlDoc = PobierzDaneZFormularza(xmlDoc);
                    przeliczanieSzczegolowyBudzet(xmlDoc);
                    przeliczeniaBudrzetu(xmlDoc);
                    hfBladObjekt.Value = string.Empty;
                }

                else if (txtAddMod.Text == "WyliczanieSzczegolowegoBudzetu")
                {
                    xmlDoc = PobierzDaneZFormularza(xmlDoc);                    
                    przeliczanieSzczegolowyBudzet(xmlDoc);
                    przeliczeniaBudrzetu(xmlDoc);
                    hfBladObjekt.Value = string.Empty;
                }
                else if (txtAddMod.Text == "WyliczanieCharakterystyki")
                {                    
                    xmlDoc = PobierzDaneZFormularza(xmlDoc);
                    hfBladObjekt.Value = string.Empty;
                }
                else if ( txtAddMod.Text == "AllRows") {

                    // AllRows calls DodajZadania on the working copy and sets no flags.
                    DodajZadania(xmlDoc);
                }
               
                else if (txtAddMod.Text == "CalyKrajChanged"){
                    hfBladObjekt.Value = string.Empty;
                    // Both country-change commands call UsunRegiony. The "Date" variant first
                    // recomputes the years.
                    UsunRegiony(xmlDoc);
                }
                else if (txtAddMod.Text == "DateCalyKrajChanged")
                {
                    wyliczanieLatBudzetu(xmlDoc);
                    wyliczanieLatSzczegolowegoBudzetu(xmlDoc);
                    wyliczanieLatHarmonogramu(xmlDoc);
                    hfBladObjekt.Value = string.Empty;
                    UsunRegiony(xmlDoc);
                }
                else if (txtAddMod.Text == "ClearPartnerzy")
                {
                    UsunPartnerow(xmlDoc);
                    hfBladObjekt.Value = string.Empty;
                }
                

                // Shared ending for every command in this branch: numbering, rendering with the
                // dictionaries present, removing them, then saving. The order is the same as in
                // the attribute command.
                numPodzadania(xmlDoc);
                RenderHTML(xmlDoc, hfActiveDiv.Value);
                UsunSlowniki(xmlDoc);
                SetSessionXml(xmlDoc);
            }
        }

        // Runs after every path, including the first request. The stored document is read back and
        // checked again before the page finishes.
        XmlDocument sessionXmlDoc = GetSessionXml();
        if (sessionXmlDoc == null)
        {
            Response.Redirect("SessionEnd.aspx");
            return;
        }
        // A result of -1 from the copy step is treated like a lost session.
        int res1 = przepisywanieWartosci(sessionXmlDoc);
        if (res1 == -1)
        {
            Response.Redirect("SessionEnd.aspx");
            return;
        }

        // wyczyszczenie informacji do postBack
        txtAddCol.Text = string.Empty;
        // The command fields are emptied so the next postback, unless client script fills them
        // again, falls to the empty-command case instead of repeating this edit.
        txtAddMod.Text = string.Empty;
        txtAdd.Text = string.Empty;

        // When the upload section is active, the form enctype is cleared and the page is rendered
        // once more for that section. Dictionaries are added for the render and removed before the
        // final save.
        if (hfActiveDiv.Value == "uploadPanel")
        {
            Form.Enctype = "";
            DodajSlowniki(sessionXmlDoc);
            // Adding the same style key replaces the "none" value set at the start of the request,
            // so the panel's display value becomes "static".
            uploadPanel.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, "static");
            numPodzadania(sessionXmlDoc);            
            RenderHTML(sessionXmlDoc, "uploadPanel");
            UsunSlowniki(sessionXmlDoc);
        }
        
        // zapisanie sesji
        SetSessionXml(sessionXmlDoc);
    }


    /// <summary>
    /// Adds the application dictionary data to the document at most once per load. The guard path
    /// //Slowniki/Slowniki matches the wrapper built below, so repeat calls do nothing, and a null
    /// document is ignored.
    /// </summary>
    private void DodajSlowniki(XmlDocument xmlDoc)
    {
        if (xmlDoc != null)
        {
            XmlNode xmlSlowniki = xmlDoc.SelectSingleNode("//Slowniki/Slowniki");
            if (xmlSlowniki == null)
            {
                // The source is a separate XmlDocument from Application. Its node is copied as
                // markup through InnerXml, so the new nodes belong to xmlDoc and the shared source
                // is never moved or changed.
                XmlDocument Slowniki = (XmlDocument)Application["XmlSlowniki"];
                XmlNode newslowniki = xmlDoc.CreateElement("Slowniki");
                newslowniki.InnerXml = Slowniki.DocumentElement.SelectSingleNode("Slowniki").OuterXml;
                xmlDoc.DocumentElement.AppendChild(newslowniki);
            }
        }
    }

    /// <summary>
    /// Removes the first direct Slowniki child of the root, which is the wrapper added by
    /// DodajSlowniki. It returns the same instance it received, and Page_Load ignores that return
    /// value.
    /// </summary>
    private XmlDocument UsunSlowniki(XmlDocument xmlDoc)
    {
        if (xmlDoc != null)
        {
            XmlNode xmlSlowniki = xmlDoc.DocumentElement.SelectSingleNode("Slowniki");
            if (xmlSlowniki != null)
            {
                xmlDoc.DocumentElement.RemoveChild(xmlSlowniki);
            }
        }

        return xmlDoc;
    }

    /// <summary>
    /// Sets the same save flags as the DateZapisz command, but does not recompute the years, store
    /// the session document or change the active section.
    /// </summary>
    protected void Zapisz() {
        Action(true, true);
        hfBladObjekt.Value = "";
        hfDownloadXml.Value = "0";
        hfDownloadPdf.Value = "1";
        hfPodglad.Value = "0";
        hfBlad.Value = "";
        uploadPanel.Visible = false;
    }
}
