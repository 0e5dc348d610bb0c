/*
 * Opens an uploaded application file and decides whether it replaces the session document. The XML
 * comes either straight from the upload or from the first .xml entry of a ZIP archive that parses.
 * The code then checks the document's version and schema and computes its checksum from the
 * untouched input. Next it tests whether the budget and schedule year sequences agree with the
 * project dates, and patches older documents in memory with missing nodes and corrected texts. If
 * the budget sections fail those tests, they are replaced by copies from the application's
 * template document; otherwise the stored and computed checksums decide whether the file is
 * accepted. Every path that reaches the end passes through UsunSlowniki and a schema validation
 * against the current generator version before SetSessionXml and RenderHTML run.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using System.Data.SqlClient;

public partial class Generator : System.Web.UI.Page
{
    /// <summary>
    /// Every exit from this handler does one of two things: it returns early after writing an error
    /// into errorLabel, or it stores a document in the session and renders it at the end.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)
    {
        // A zero-length upload, including no file at all, skips everything, so the click produces
        // no message.
        if (fuPlikXml.FileBytes.Length > 0)
        {
            // Any exception below lands in the final catch, which shows only a generic text. This
            // includes the explicit one thrown for an archive without usable XML, so the message
            // written there is never displayed.
            try
            {
                XmlDocument aXml = new XmlDocument();
                // With the resolver cleared, LoadXml does not fetch external DTDs or entities that
                // the uploaded file refers to; the plain-XML branch sets this again on its own
                // fresh document.
                aXml.XmlResolver = null;

                // The extension test ignores case, so "WNIOSEK.ZIP" is also opened as an archive;
                // any other name is parsed as plain XML text.
                if (fuPlikXml.FileName.ToLower().EndsWith(".zip"))
                {
                    bool foundXml = false;
                    using (ZipInputStream stream = new ZipInputStream(fuPlikXml.FileContent))
                    {
                        ZipEntry entry;
                        // Entries are scanned in archive order, and the first one whose name ends
                        // in .xml and parses successfully wins; the break stops the scan, so later
                        // entries are never read.
                        while ((entry = stream.GetNextEntry()) != null)
                        {
                            // Only the file-name part of the entry path is tested, so an XML file
                            // stored inside a folder of the archive also qualifies.
                            string filename = Path.GetFileName(entry.Name);

                            if (filename.ToLower().EndsWith(".xml"))
                            {
                                // The reader consumes only the decompressed data of the current
                                // entry, because ZipInputStream reports end of data at the entry
                                // boundary.
                                StreamReader xmlStreamReader = new StreamReader(stream);
                                string xmlFromZipText = xmlStreamReader.ReadToEnd();
                                try
                                {
                                    // A malformed XML entry throws here; the empty catch ignores
                                    // it and the loop moves on to the next entry, leaving foundXml
                                    // false until some entry parses.
                                    aXml.LoadXml(xmlFromZipText);
                                    foundXml = true;
                                    break;
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        stream.Close();
                    }
                    // Reached for an empty archive, an archive with no .xml names, or one where
                    // every .xml entry failed to parse.
                    if (!foundXml)
                    {
                        throw new Exception("Nie znaleziono prawidłowego pliku XML w archiwum ZIP.");
                    }
                }
                else
                {
                    // Plain-file path: a parse error in LoadXml is not caught locally and goes
                    // straight to the final catch.
                    StreamReader reader = new StreamReader(fuPlikXml.FileContent);
                    string text = reader.ReadToEnd();
                    aXml = new XmlDocument();
                    aXml.XmlResolver = null;
                    aXml.LoadXml(text);
                    reader.Close();
                }

                // The version is the val attribute of Wniosek/NumerWersji under the root element.
                // If that element is missing, the cast yields null, GetAttribute throws, and the
                // upload ends with the generic error.
                var wersja = ((XmlElement)aXml.DocumentElement.SelectSingleNode("Wniosek/NumerWersji")).GetAttribute("val");

                // A result of 0 from stringVersionToInt is treated as an unreadable version, and
                // the file is refused before anything else is examined.
                if (stringVersionToInt(wersja) == 0)
                {
                    errorLabel.Text = "Wniosek jest uszkodzony i nie może zostac otwarty w tym programie. (" + HttpUtility.HtmlEncode(wersja) + ").";
                    hfSumaKontrolna.Value = string.Empty;
                    hfErrorList.Value = string.Empty;
                    aXml = GetSessionXml();
                    return;
                }

                // Files whose version converts to a larger number than GWAApp.Instance.versionNo
                // are refused before any migration below can touch them.
                if (stringVersionToInt(wersja) > stringVersionToInt(GWAApp.Instance.versionNo))
                {
                    errorLabel.Text = "Wniosek został utworzony w nowszej wersji generatora (" + HttpUtility.HtmlEncode(wersja) + "). <br/> Aby móc edytować ten wniosek należy zaktualizować generator.";
                    hfSumaKontrolna.Value = string.Empty;
                    hfErrorList.Value = string.Empty;
                    aXml = GetSessionXml();
                    return;
                }

                SchemaValidator sv = (SchemaValidator)Application["SchemaValidator"];
                // Input validation happens only when schema checking is enabled globally and the
                // validator has a schema for the file's own version. A version with no registered
                // schema passes here and is checked only by the final validation against the
                // current version.
                bool hasSchemaValidation = sv.hasVersionSchema(wersja);

                if (GWAApp.Instance.schemaValidation)
                {
                    if (hasSchemaValidation && !sv.ValidateXml(aXml, wersja))
                    {
                        errorLabel.Text = "Wczytanie pliku nie było możliwe, plik jest niezgodny ze schematem.";
                        hfSumaKontrolna.Value = string.Empty;
                        hfErrorList.Value = string.Empty;
                        aXml = GetSessionXml();
                        return;
                    }
                }

                // The stored checksum is read before any in-memory change; a document without a
                // SumaKontrolna element fails here with the generic error.
                var sumaKontrolnaIn = ((XmlElement)aXml.DocumentElement.SelectSingleNode("SumaKontrolna")).GetAttribute("val");
                // The checksum is computed on a clone of the document exactly as loaded, before
                // the migrations and the version update below. This way, those edits cannot cause
                // a mismatch with sumaKontrolnaIn in the final comparison.
                var sumaKontrolnaObliczona = sumaKontrolna((XmlDocument)aXml.Clone(), aXml);

                // Starts true and is cleared by any failed year or structure test below; false
                // sends the upload to the path that replaces the budget and schedule sections with
                // template copies.
                bool mozliwoscOdczytuSekcjiBudzetu = true;
                // If any lookup or conversion in this block throws (missing node, index out of
                // range, non-numeric year), the catch leaves the flag at whatever value it had
                // reached and the remaining comparisons are skipped. The structural checks further
                // down still apply.
                try
                {
                    // DataOd and DataDo are searched anywhere in the document; below, their year
                    // is taken as the third dot-separated part, e.g. "15.03.2017" gives "2017".
                    var nOd = ((XmlElement)aXml.DocumentElement.SelectSingleNode("//DataOd")).GetAttribute("val");
                    var nDo = ((XmlElement)aXml.DocumentElement.SelectSingleNode("//DataDo")).GetAttribute("val");

                    // Year lists come from three places: the Rok nodes of the second Etap of the
                    // second EtapHarmonogramu in the schedule, and the third Kategoria of both
                    // budget sections.
                    XmlNodeList harmonogramYearNodes = aXml.DocumentElement.SelectNodes("//HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu[position()=2]/Etap[position()=2]/Rok");
                    XmlNodeList budzetNodesK1 = aXml.DocumentElement.SelectNodes("//BudzetProjektu/KategoriaWydatku/Kategoria[position()=3]/Rok");
                    XmlNodeList budzetSZNodesK1 = aXml.DocumentElement.SelectNodes("//SzczegolowyBudzetProjektu/Kategoria[position()=3]/Rok");

                    // The schedule's first year is taken from index 1 and compared by its first
                    // four characters, while the last node gives its end year.
                    string HDataOd = ((XmlElement)harmonogramYearNodes[1]).GetAttribute("val");
                    string HDataDo = ((XmlElement)harmonogramYearNodes[harmonogramYearNodes.Count - 1]).GetAttribute("val");

                    string BSZDataOd = ((XmlElement)budzetSZNodesK1[0]).GetAttribute("val");
                    string BSZDataDo = ((XmlElement)budzetSZNodesK1[budzetSZNodesK1.Count - 1]).GetAttribute("val");

                    string BDataOd = ((XmlElement)budzetNodesK1[0]).GetAttribute("val");
                    string BDataDo = ((XmlElement)budzetNodesK1[budzetNodesK1.Count - 1]).GetAttribute("val");

                    // The schedule's last year, as an integer, is the anchor from which all three
                    // descending year sequences are checked; a non-numeric value throws and lands
                    // in the catch.
                    int maxIloscLat = Convert.ToInt32(HDataDo);

                    // The schedule's start and end years must equal the years of DataOd and
                    // DataDo; otherwise the budget is treated as unreadable.
                    if (HDataOd.Substring(0, 4) == nOd.Split('.')[2] && HDataDo == nDo.Split('.')[2])
                    {
                        // liczba lat dostępnych w harmonogramie
                        int lnAvail = 0;
                        if (harmonogramYearNodes.Count > 2)
                        {
                            // Checks from the last node down to index 3 only. For example, with
                            // Count 5 and a last value of "2019", g=4 must be "2019" and g=3 must
                            // be "2018"; nodes 0 to 2 are not compared by this loop.
                            for (int g = harmonogramYearNodes.Count - 1; g > 2; g--)
                            {
                                if (((XmlElement)harmonogramYearNodes[g]).GetAttribute("val") != Convert.ToString(maxIloscLat - lnAvail)) { mozliwoscOdczytuSekcjiBudzetu = false; }
                                lnAvail++;
                            }
                        }
                    }
                    else
                    {
                        mozliwoscOdczytuSekcjiBudzetu = false;
                    }

                    // The detailed budget's first and last year columns must match the project's
                    // start and end years exactly.
                    if (BSZDataOd == nOd.Split('.')[2] && BSZDataDo == nDo.Split('.')[2])
                    {
                        // liczba lat dostępnych w szczegółowym budżecie
                        int lbSZN = 0;
                        // With a single year column the loop is skipped, so only the first and
                        // last comparison above decides.
                        if (budzetSZNodesK1.Count > 1)
                        {
                            // Unlike the schedule loop, this one checks every index down to 0.
                            // Values "2017","2018","2019" with maxIloscLat 2019 pass (g=2→2019,
                            // g=1→2018, g=0→2017), while "2017","2019","2019" fails at g=1.
                            for (int g = budzetSZNodesK1.Count - 1; g > -1; g--)
                            {
                                if (((XmlElement)budzetSZNodesK1[g]).GetAttribute("val") != Convert.ToString(maxIloscLat - lbSZN)) { mozliwoscOdczytuSekcjiBudzetu = false; }
                                lbSZN++;
                            }
                        }
                    }
                    else
                    {
                        mozliwoscOdczytuSekcjiBudzetu = false;
                    }

                    // The same start and end test is applied to the third Kategoria of
                    // BudzetProjektu.
                    if (BDataOd == nOd.Split('.')[2] && BDataDo == nDo.Split('.')[2])
                    {
                        // liczba lat dostępnych w sekcji budżetu
                        int lbN = 0;
                        if (budzetNodesK1.Count > 1)
                        {
                            // As in the detailed budget, every year column must count down by one
                            // from maxIloscLat, so a gap or a duplicate year clears the flag.
                            for (int g = budzetNodesK1.Count - 1; g > -1; g--)
                            {
                                if (((XmlElement)budzetNodesK1[g]).GetAttribute("val") != Convert.ToString(maxIloscLat - lbN)) { mozliwoscOdczytuSekcjiBudzetu = false; }
                                lbN++;
                            }
                        }
                    }
                    else
                    {
                        mozliwoscOdczytuSekcjiBudzetu = false;
                    }
                }
                catch (Exception)
                {
                }

                //
                // Czyszczenie znaczników nowej linii nadanych przez poprzednią wersję programu.
                //
                try
                {
                    ((XmlElement)aXml.DocumentElement.SelectSingleNode("//KlasyfikacjaProjektu/CelProjektu")).SetAttribute("val", ((XmlElement)aXml.DocumentElement.SelectSingleNode("//KlasyfikacjaProjektu/CelProjektu")).GetAttribute("val").Replace("<br>", "\n"));
                    ((XmlElement)aXml.DocumentElement.SelectSingleNode("//KlasyfikacjaProjektu/GrupyDocelowe")).SetAttribute("val", ((XmlElement)aXml.DocumentElement.SelectSingleNode("//KlasyfikacjaProjektu/GrupyDocelowe")).GetAttribute("val").Replace("<br>", "\n"));
                    ((XmlElement)aXml.DocumentElement.SelectSingleNode("//KlasyfikacjaProjektu/Dzialania")).SetAttribute("val", ((XmlElement)aXml.DocumentElement.SelectSingleNode("//KlasyfikacjaProjektu/Dzialania")).GetAttribute("val").Replace("<br>", "\n"));
                    ((XmlElement)aXml.DocumentElement.SelectSingleNode("//KlasyfikacjaProjektu/Rezultaty")).SetAttribute("val", ((XmlElement)aXml.DocumentElement.SelectSingleNode("//KlasyfikacjaProjektu/Rezultaty")).GetAttribute("val").Replace("<br>", "\n"));
                    ((XmlElement)aXml.DocumentElement.SelectSingleNode("//KlasyfikacjaProjektu/PotencjalProjektodawcy")).SetAttribute("val", ((XmlElement)aXml.DocumentElement.SelectSingleNode("//KlasyfikacjaProjektu/PotencjalProjektodawcy")).GetAttribute("val").Replace("<br>", "\n"));
                    ((XmlElement)aXml.DocumentElement.SelectSingleNode("//KlasyfikacjaProjektu/CelProjektu")).SetAttribute("val", ((XmlElement)aXml.DocumentElement.SelectSingleNode("//KlasyfikacjaProjektu/CelProjektu")).GetAttribute("val").Replace("<br>", "\n"));
                }
                catch (Exception)
                {
                }

                //
                // Dodawanie brakujących węzłów lub atrybutów w starszych wersjach wniosków (tylko w pamięci, nie w Cache).
                //
                {
                    // LiczycProcentyKP
                    try
                    {
                        // Reading val from a missing LiczycProcentyKP throws, and that exception
                        // is the only signal used to add the element.
                        var value = ((XmlElement)aXml.DocumentElement.SelectSingleNode("//SzczegolowyBudzetProjektu/LiczycProcentyKP")).GetAttribute("val");
                    }
                    catch
                    {
                        // The default "T" element is appended as the last child of the section. If
                        // SzczegolowyBudzetProjektu itself is missing, this catch throws in turn
                        // and that escapes to the final catch.
                        var xmlElement = aXml.CreateElement("LiczycProcentyKP");
                        var xmlAttribute = aXml.CreateAttribute("val");
                        xmlAttribute.Value = "T";
                        xmlElement.Attributes.Append(xmlAttribute);

                        ((XmlElement)aXml.DocumentElement.SelectSingleNode("//SzczegolowyBudzetProjektu")).AppendChild(xmlElement);
                    }

                    // Workaround for WK + old schema => new schema
                    try
                    {
                        // Removes the detailed-budget row labelled 'w tym jako cross-financing'.
                        // When the row or the section is absent, the call fails and the empty
                        // catch leaves the document unchanged.
                        XmlElement budzetElement = (XmlElement)aXml.DocumentElement.SelectSingleNode("Wniosek/SzczegolowyBudzetProjektu");
                        budzetElement.RemoveChild(budzetElement.SelectSingleNode("Kategoria[Kategoria/@val='w tym jako cross-financing']"));
                    }
                    catch
                    {
                    }

                    // Remove word "beneficjentowi" in section 4.2 because it could mislead the applicant about the range
                    try
                    {
                        // The desc of Tresc in the Uzasadnienie with Lp 0 is overwritten on every
                        // load, whatever it held; a missing node or attribute is skipped silently.
                        XmlNode node = aXml.DocumentElement.SelectSingleNode("Wniosek/SzczegolowyBudzetProjektu/Uzasadnieniekosztow/Uzasadnienie[Lp/@val='0']/Tresc");
                        node.Attributes["desc"].Value = "Uzasadnienie dla cross-financingu i kosztów pośrednich w projekcie:";
                    }
                    catch (Exception)
                    {
                    }

                    // Workaround for old schemas with incorrect numbering of project type
                    try
                    {
                        XmlNode nrINazwa = aXml.DocumentElement.SelectSingleNode("Wniosek/DaneProjektu/NumerINazwaDzialania");
                        // Splits the action number and name on dots. For "1.2.3 Nazwa" the parts
                        // are "1","2","3 Nazwa", three parts with an integer second one, so the
                        // value stays as it is.
                        string[] parts = nrINazwa.Attributes["val"].Value.Split(".".ToCharArray());
                        if (parts.Length < 3 || !Int32.TryParse(parts[1], out _))
                        {
                            // The limit of 2 splits only at the first space, so the rest of the
                            // name keeps its own spaces.
                            string[] parts2 = nrINazwa.Attributes["val"].Value.Split(" ".ToCharArray(), 2);
                            if (parts2.Length > 1)
                            {
                                // Example: "6 Nazwa" has one dot-part, so it becomes "6" + ". " +
                                // "Nazwa" = "6. Nazwa".
                                nrINazwa.Attributes["val"].Value = parts2[0] + ". " + parts2[1];
                            }
                        }
                    }
                    catch
                    {
                    }

                    // Incorrect gender agreement between noun and adjective in the institution name
                    try
                    {
                        XmlNode instNode = aXml.DocumentElement.SelectSingleNode("Wniosek/DaneProjektu/Instytucja");
                        // Only the first matching branch runs; Replace changes every occurrence of
                        // the matched text within the attribute.
                        if (instNode.Attributes["val"].Value.Contains("Województwa Łódzkiego"))
                        {
                            instNode.Attributes["val"].Value = instNode.Attributes["val"].Value.Replace("Województwa Łódzkiego", "w Łodzi");
                        }
                        else if (instNode.Attributes["val"].Value.Contains("Pracy Poznaniu"))
                        {
                            instNode.Attributes["val"].Value = instNode.Attributes["val"].Value.Replace("Pracy Poznaniu", "Pracy w Poznaniu");
                        }
                    }
                    catch
                    {
                    }

                    // PI schema v5 requires knowing whether or not the budget needs to be submitted to state aid form
                    try
                    {
                        // An existing ZaliczycDoPomocyPublicznej is kept as it is; only a missing
                        // one is created, with val "N".
                        XmlNode checkNode = aXml.DocumentElement.SelectSingleNode("Wniosek/SzczegolowyBudzetProjektu/ZaliczycDoPomocyPublicznej");
                        if (checkNode == null)
                        {
                            XmlElement xmlElement = aXml.CreateElement("ZaliczycDoPomocyPublicznej");
                            XmlAttribute xmlAttribute = aXml.CreateAttribute("val");
                            xmlAttribute.Value = "N";
                            xmlElement.Attributes.Append(xmlAttribute);
                            aXml.DocumentElement.SelectSingleNode("Wniosek/SzczegolowyBudzetProjektu").AppendChild(xmlElement);
                        }
                    }
                    catch
                    {
                    }

                    // PI schema v5 missing line "w tym objęte pomocą publiczną"
                    try
                    {
                        XmlElement budzetElement = (XmlElement)aXml.DocumentElement.SelectSingleNode("Wniosek/SzczegolowyBudzetProjektu");
                        // The row is detected by its label text alone, so a row with that label
                        // already present stops the insertion.
                        XmlElement kos_bez_el = (XmlElement)budzetElement.SelectSingleNode("Kategoria[Kategoria/@val='w tym objęte pomocą publiczną']");

                        if (kos_bez_el == null)
                        {
                            // The number of year columns is copied from the Rok children of the
                            // KOSZTY BEZPOŚREDNIE (4.1.1) row, so the new row has as many Rok
                            // nodes as that row. If that row is missing, this throws and no row is
                            // added.
                            int numberOfYears = budzetElement.SelectSingleNode("Kategoria[Kategoria/@val='KOSZTY BEZPOŚREDNIE (4.1.1)']").SelectNodes("Rok").Count;
                            XmlElement budzetSZ = (XmlElement)(aXml.DocumentElement.SelectSingleNode("Wniosek/SzczegolowyBudzetProjektu"));

                            XmlNode refNode = aXml.DocumentElement.SelectSingleNode("Wniosek/SzczegolowyBudzetProjektu").SelectSingleNode("Kategoria[Kategoria/@val='KOSZTY POŚREDNIE (4.1.2)']");

                            //wstawka odpowiadajaca za wyswietlanie linii: KOSZTY w tym objęte pomocą publiczną
                            XmlNode newNode = aXml.CreateElement("Kategoria");
                            // The attribute values add, break, color and csvType are set as fixed
                            // literals on the new row element.
                            XmlAttribute AddAttr = aXml.CreateAttribute("add");
                            AddAttr.Value = "-1";
                            newNode.Attributes.Append(AddAttr);
                            XmlAttribute BreakAttr = aXml.CreateAttribute("break");
                            BreakAttr.Value = "1";
                            newNode.Attributes.Append(BreakAttr);
                            XmlAttribute ColorAttr = aXml.CreateAttribute("color");
                            ColorAttr.Value = "2";
                            newNode.Attributes.Append(ColorAttr);
                            XmlAttribute CsvTypeAttr = aXml.CreateAttribute("csvType");
                            CsvTypeAttr.Value = "5";
                            newNode.Attributes.Append(CsvTypeAttr);

                            // The label lives in a nested Kategoria child, which is the same shape
                            // the label lookups elsewhere in this handler match with
                            // Kategoria/@val.
                            XmlNode newNodeChild = aXml.CreateElement("Kategoria");
                            XmlAttribute valAttrChild = aXml.CreateAttribute("val");
                            valAttrChild.Value = "w tym objęte pomocą publiczną";
                            newNodeChild.Attributes.Append(valAttrChild);
                            XmlAttribute BreakAttrChild = aXml.CreateAttribute("break");
                            BreakAttrChild.Value = "1";
                            newNodeChild.Attributes.Append(BreakAttrChild);
                            newNode.AppendChild(newNodeChild);

                            // Each year gets a Rok holding a Suma with val "0.00" and edit "1".
                            for (int i = 0; i < numberOfYears; i++)
                            {
                                XmlNode newRokNode = aXml.CreateElement("Rok");

                                XmlNode newSumaNode = aXml.CreateElement("Suma");
                                XmlAttribute valAttrNew = aXml.CreateAttribute("val");
                                valAttrNew.Value = "0.00";
                                newSumaNode.Attributes.Append(valAttrNew);
                                XmlAttribute editAttrNew = aXml.CreateAttribute("edit");
                                editAttrNew.Value = "1";
                                newSumaNode.Attributes.Append(editAttrNew);

                                newRokNode.AppendChild(newSumaNode);
                                newNode.AppendChild(newRokNode);
                            }

                            // The new row is placed directly after the KOSZTY POŚREDNIE (4.1.2)
                            // row inside the detailed budget.
                            budzetSZ.InsertAfter(newNode, refNode);
                        }
                    }
                    catch
                    {
                    }

                    // PL2014 schema now requires knowing whether POWER project has a component implemented outside Poland
                    try
                    {
                        // Only a missing ProjektZKomponentemPonadnarodowym is added, defaulting to
                        // "N" and appended as the last child of DaneProjektu.
                        XmlNode checkNode = aXml.DocumentElement.SelectSingleNode("Wniosek/DaneProjektu/ProjektZKomponentemPonadnarodowym");
                        if (checkNode == null)
                        {
                            XmlNode xmlElement = aXml.CreateElement("ProjektZKomponentemPonadnarodowym");
                            XmlAttribute xmlAttribute = aXml.CreateAttribute("val");
                            xmlAttribute.Value = "N";
                            xmlElement.Attributes.Append(xmlAttribute);
                            aXml.DocumentElement.SelectSingleNode("Wniosek/DaneProjektu").AppendChild(xmlElement);
                        }
                    }
                    catch
                    {
                    }

                    // Update wersji generatora w wczytywanym pliku XML.
                    aktualizacjaWersji(aXml);
                }

                ((XmlElement)aXml.DocumentElement.SelectSingleNode("SumaKontrolna")).GetAttribute("val");
                sumaKontrolna((XmlDocument)aXml.Clone(), aXml);

                // sprawdzenie czy możliwe jest odczytanie sekcji budżetu
                if (mozliwoscOdczytuSekcjiBudzetu == true)
                {
                    // Even when all year sequences agree, the detailed budget must exist and
                    // contain all nine control rows below; any one missing sends the upload to the
                    // template-replacement path.
                    XmlElement sekcjaPozSZ = (XmlElement)(aXml.DocumentElement.SelectSingleNode("Wniosek/SzczegolowyBudzetProjektu"));
                    if (sekcjaPozSZ == null) { mozliwoscOdczytuSekcjiBudzetu = false; }
                    if (mozliwoscOdczytuSekcjiBudzetu == true)
                    {
                        XmlElement pozControlCost1 = (XmlElement)sekcjaPozSZ.SelectSingleNode("Kategoria[Kategoria/@val='KOSZTY OGÓŁEM (4.1)']");
                        if (pozControlCost1 == null) { mozliwoscOdczytuSekcjiBudzetu = false; }

                        XmlElement pozControlCost2 = (XmlElement)sekcjaPozSZ.SelectSingleNode("Kategoria[Kategoria/@val='KOSZTY BEZPOŚREDNIE (4.1.1)']");
                        if (pozControlCost2 == null) { mozliwoscOdczytuSekcjiBudzetu = false; }

                        XmlElement pozControlCost3 = (XmlElement)sekcjaPozSZ.SelectSingleNode("Kategoria[Kategoria/@val='KOSZTY POŚREDNIE (4.1.2)']");
                        if (pozControlCost3 == null) { mozliwoscOdczytuSekcjiBudzetu = false; }

                        XmlElement pozControlCost4 = (XmlElement)sekcjaPozSZ.SelectSingleNode("Kategoria[Kategoria/@val='koszty pośrednie jako % kosztów bezpośrednich']");
                        if (pozControlCost4 == null) { mozliwoscOdczytuSekcjiBudzetu = false; }

                        XmlElement pozControlCost5 = (XmlElement)sekcjaPozSZ.SelectSingleNode("Kategoria[Kategoria/@val='Cross-financing w Kosztach ogółem (4.1.3)']");
                        if (pozControlCost5 == null) { mozliwoscOdczytuSekcjiBudzetu = false; }

                        // This row is found by its csvType attribute "7" rather than by a label.
                        XmlElement pozControlCost6 = (XmlElement)sekcjaPozSZ.SelectSingleNode("Kategoria[@csvType='7']");
                        if (pozControlCost6 == null) { mozliwoscOdczytuSekcjiBudzetu = false; }

                        XmlElement pozControlCost7 = (XmlElement)sekcjaPozSZ.SelectSingleNode("Kategoria[Kategoria/@val='Wydatki objęte pomocą publiczną']");
                        if (pozControlCost7 == null) { mozliwoscOdczytuSekcjiBudzetu = false; }

                        XmlElement pozControlCost8 = (XmlElement)sekcjaPozSZ.SelectSingleNode("Kategoria[Kategoria/@val='Wydatki objęte pomocą pozostałą']");
                        if (pozControlCost8 == null) { mozliwoscOdczytuSekcjiBudzetu = false; }

                        XmlElement pozControlCost9 = (XmlElement)sekcjaPozSZ.SelectSingleNode("Kategoria[Kategoria/@val='Wkład prywatny']");
                        if (pozControlCost9 == null) { mozliwoscOdczytuSekcjiBudzetu = false; }
                    }
                }

                // Fallback path: sections outside the schedule and both budgets are kept from the
                // upload, the other three are reset from the template, and the checksum comparison
                // is not made at all.
                if (mozliwoscOdczytuSekcjiBudzetu == false)
                {
                    errorLabel.Text = "Wystąpił błąd podczas odczytu dokumentu." +
                        "<br/>" +
                        "Odczyt danych z sekcji budżetu i harmonogramu nie był możliwy." +
                        "<br/>" +
                        "Wczytano następujące sekcje dokumentu:" +
                        "<br/>" +
                        "Informacje o projekcjie, Beneficjent, Charakterystyka projektu, Oświadczenie.";
                    hfSumaKontrolna.Value = string.Empty;
                    hfErrorList.Value = string.Empty;

                    // The template comes from Application state and is cloned, so nothing done to
                    // this document can alter the shared copy.
                    var defaultXml = (XmlDocument)((XmlDocument)Application["InputXml"]).Clone();

                    //ignorowanie sekcji Harmonogramu
                    XmlNode HarmonogramRealizacjiProjektu1 = aXml.DocumentElement.SelectSingleNode("Wniosek").SelectSingleNode("HarmonogramRealizacjiProjektu");
                    // Each section is removed and a fresh element is appended at the end of
                    // Wniosek, so the three sections move after all other children. The template
                    // content is copied as an InnerXml string and parsed within aXml, so no node
                    // is moved between documents. A section missing from the upload makes
                    // RemoveChild fail, ending in the generic error.
                    aXml.DocumentElement.SelectSingleNode("Wniosek").RemoveChild(HarmonogramRealizacjiProjektu1);
                    XmlNode HarmonogramRealizacjiProjektu2 = aXml.CreateElement("HarmonogramRealizacjiProjektu");
                    aXml.DocumentElement.SelectSingleNode("Wniosek").AppendChild(HarmonogramRealizacjiProjektu2);
                    HarmonogramRealizacjiProjektu2.InnerXml = defaultXml.DocumentElement.SelectSingleNode("Wniosek").SelectSingleNode("HarmonogramRealizacjiProjektu").InnerXml;
                    //ignorowanie sekcji Budżetu
                    XmlNode BudzetProjektu1 = aXml.DocumentElement.SelectSingleNode("Wniosek").SelectSingleNode("BudzetProjektu");
                    aXml.DocumentElement.SelectSingleNode("Wniosek").RemoveChild(BudzetProjektu1);
                    XmlNode BudzetProjektu2 = aXml.CreateElement("BudzetProjektu");
                    aXml.DocumentElement.SelectSingleNode("Wniosek").AppendChild(BudzetProjektu2);
                    BudzetProjektu2.InnerXml = defaultXml.DocumentElement.SelectSingleNode("Wniosek").SelectSingleNode("BudzetProjektu").InnerXml;
                    //ignorowanie sekcji Szczegółowego budżetu
                    XmlNode SzczegolowyBudzetProjektu1 = aXml.DocumentElement.SelectSingleNode("Wniosek").SelectSingleNode("SzczegolowyBudzetProjektu");
                    aXml.DocumentElement.SelectSingleNode("Wniosek").RemoveChild(SzczegolowyBudzetProjektu1);
                    XmlNode SzczegolowyBudzetProjektu2 = aXml.CreateElement("SzczegolowyBudzetProjektu");
                    aXml.DocumentElement.SelectSingleNode("Wniosek").AppendChild(SzczegolowyBudzetProjektu2);
                    SzczegolowyBudzetProjektu2.InnerXml = defaultXml.DocumentElement.SelectSingleNode("Wniosek").SelectSingleNode("SzczegolowyBudzetProjektu").InnerXml;

                    //
                    // Reset the date handling to use "new" behaviour
                    //
                    ((XmlElement)aXml.DocumentElement.SelectSingleNode("//LastDataOd")).SetAttribute("val", "");
                    ((XmlElement)aXml.DocumentElement.SelectSingleNode("//LastDataDo")).SetAttribute("val", "");

                    // DodajSlowniki runs here on the document with the template sections in place
                    // and LastDataOd and LastDataDo already emptied.
                    DodajSlowniki(aXml);

                    // The three year calculations run last, after the sections are replaced and
                    // the last-date fields cleared.
                    wyliczanieLatBudzetu(aXml);
                    wyliczanieLatSzczegolowegoBudzetu(aXml);
                    wyliczanieLatHarmonogramu(aXml);

                    // The upload panel stays active, so the user sees the partial load together
                    // with the error message.
                    hfActiveDiv.Value = "uploadPanel";

                    // hfNazwaPliku records the uploaded name on every path that processes the
                    // file, including the rejected one.
                    hfNazwaPliku.Value = fuPlikXml.FileName;
                }
                else
                {
                    // Compares the stored value with the one computed before the migrations, so a
                    // file changed only by in-memory migration still matches.
                    if (sumaKontrolnaIn == sumaKontrolnaObliczona)
                    {
                        LabelInfo.Text = "";
                        errorLabel.Text = "Dokument został wczytany poprawnie<BR>";
                        hfSumaKontrolna.Value = string.Empty;
                        hfErrorList.Value = string.Empty;

                        // Re-read after aktualizacjaWersji so that a changed version can be
                        // reported below; wersja still holds the version as loaded.
                        var wersjaNew = ((XmlElement)aXml.DocumentElement.SelectSingleNode("Wniosek/NumerWersji")).GetAttribute("val");

                        uploadPanel.Visible = false;

                        hfActiveDiv.Value = "divTableInformacjeOProjekcie";

                        string komunikat = "Dokument został wczytany poprawnie.<BR>&nbsp;<BR>\r\n" +
                            "Dokument został utworzony przy wykorzystaniu szablonu wniosku w wersji {0}.<BR>\r\n" +
                            "Suma kontrolna wczytanego dokumentu jest poprawna i wynosi: {1}<BR>\r\n";
                        // Version and checksum come from the uploaded file and are HTML-encoded
                        // before being placed in the label.
                        LabelInfo.Text += string.Format(komunikat, HttpUtility.HtmlEncode(wersja), HttpUtility.HtmlEncode(sumaKontrolnaIn));
                        PanelInfo.Visible = true;
                        // The extra line appears only when the version in the document changed
                        // during this load.
                        if (wersja != wersjaNew)
                        {
                            string komunikat2 = "Dokument został zaktualizowany do wersji {0}, co wiąże się ze zmianą sumy kontrolnej.<BR>";
                            LabelInfo.Text += string.Format(komunikat2, wersjaNew);
                        }

                        DodajSlowniki(aXml);

                        hfNazwaPliku.Value = fuPlikXml.FileName;
                    }
                    else if (PozwalajNaNiezgodnaSume)
                    {
                        // A checksum mismatch is accepted only when PozwalajNaNiezgodnaSume is
                        // true; the file is loaded with a warning and no checksum value is shown.
                        LabelInfo.Text = "";
                        hfSumaKontrolna.Value = string.Empty;
                        hfErrorList.Value = string.Empty;

                        var wersjaNew = ((XmlElement)aXml.DocumentElement.SelectSingleNode("Wniosek/NumerWersji")).GetAttribute("val");

                        uploadPanel.Visible = false;

                        hfActiveDiv.Value = "divTableInformacjeOProjekcie";

                        string komunikat = "Dokument został wczytany.<BR>&nbsp;<BR>\r\n" +
                            "Dokument został utworzony przy wykorzystaniu szablonu wniosku w wersji {0}.<BR>\r\n" +
                            "Suma kontrolna wczytanego dokumentu jest NIEPRAWIDŁWA!<BR>DOKUMENT MODYFIKOWANY POZA GENERATOREM WNIOSKÓW!!!<BR>\r\n";
                        LabelInfo.Text += string.Format(komunikat, HttpUtility.HtmlEncode(wersja));
                        PanelInfo.Visible = true;
                        if (wersja != wersjaNew)
                        {
                            string komunikat2 = "Dokument został zaktualizowany do wersji {0}.<BR>";
                            LabelInfo.Text += string.Format(komunikat2, wersjaNew);
                        }

                        DodajSlowniki(aXml);

                        hfNazwaPliku.Value = fuPlikXml.FileName;
                    }
                    else
                    {
                        // Rejection by checksum: nothing from the upload is kept except the name
                        // stored in hfNazwaPliku.
                        errorLabel.Text = "Niepoprawna suma kontrolna. Plik wniosku został zmieniony poza Generatorem Wniosków Aplikacyjnych. <BR>Import odrzucony.";
                        hfSumaKontrolna.Value = string.Empty;
                        hfErrorList.Value = string.Empty;
                        hfNazwaPliku.Value = fuPlikXml.FileName;

                        // The session document continues through UsunSlowniki, validation and
                        // SetSessionXml below, so the page is rendered again with its previous
                        // content.
                        aXml = GetSessionXml();
                    }
                }

                // This runs on every branch that reaches here, after DodajSlowniki in the
                // accepting branches, so the document is validated and stored only after
                // UsunSlowniki has processed it.
                UsunSlowniki(aXml);

                // The final check uses the current generator version rather than the file's own,
                // so it judges the migrated document. On failure the upload panel is shown again
                // and the info panel hidden.
                if (GWAApp.Instance.schemaValidation && !((SchemaValidator)(Application["SchemaValidator"])).ValidateXml(aXml, GWAApp.Instance.versionNo))
                {
                    errorLabel.Text = "Wczytanie pliku nie było możliwe, plik jest niezgodny ze schematem.";
                    hfSumaKontrolna.Value = string.Empty;
                    hfErrorList.Value = string.Empty;
                    uploadPanel.Visible = true;
                    PanelInfo.Visible = false;
                    aXml = GetSessionXml();
                    return;
                }
                // This is the only place where the session document is replaced; rendering then
                // opens the section chosen in hfActiveDiv by the branch above.
                SetSessionXml(aXml);
                RenderHTML(aXml, hfActiveDiv.Value);
            }
            catch (Exception)
            {
                // Only a fixed text is shown, and the session document is replaced only if
                // SetSessionXml had already run before the exception.
                errorLabel.Text = "Wczytanie pliku nie było możliwe";
            }
        }
    }
}
