/*
 * Edits an in-memory XML application form whose root holds a Wniosek section and a SumaKontrolna
 * element, all within the Generator page. Task rows chosen by an XPath are duplicated: the copies
 * get a fresh GUID shared by that call and a break marker of 0, and the source rows are marked 1.
 * Totals and per-year sums from the detailed budget (SzczegolowyBudzetProjektu) flow into the
 * summary budget (BudzetProjektu). Task labels and GUIDs flow into the schedule, with rows paired
 * purely by position. Task and schedule rows are numbered, and an MD5 fingerprint of a stripped
 * clone is written back as a hyphenated code. The rest is a preview button handler that resets
 * hidden page flags and a parser that turns "major.minor" into one integer.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Collections.Generic;

public partial class Generator : System.Web.UI.Page
{
    //metoda pomocnicza używana do rozdzielania i dodawania zadań.
    private void DodajZadanie(string _txtAdd, int rows, 
        XmlDocument xmlDoc) 
    {
        // A null document is treated as an ended session: the user is sent to SessionEnd.aspx and
        // the document is not touched.
        if (xmlDoc == null)
        {
            Response.Redirect("SessionEnd.aspx");
            return;
        }

        // Each of the first rows matches of _txtAdd is deep-cloned and inserted under the parent
        // of the first match, right after the last match whose add attribute is 1. A clone of an
        // add='1' node also carries add='1', so each later clone lands after the previous one. The
        // _txtAdd XPath must match at least rows nodes. The GUID, formatted with "N" as 32 hex
        // digits without hyphens, is shared by every clone of this call.
        Guid _guidOd = Guid.NewGuid();
        string _guid = _guidOd.ToString("N");


        //poranie węzłów o nazwie _textAdd
        XmlNodeList _xmlN = xmlDoc.DocumentElement.SelectNodes(_txtAdd);

        //przejście przez wszystkie znalezione węzły.
        for (int i = 0; i < rows; i++)
        {
            //znalezienie i skopiowanie zadania.
            XmlNode node = _xmlN[i].Clone();

            //sprawdzenie czy istnieje atrybut guid
            bool existGuid = false;
            // guid is only replaced where the attribute already exists; a copied node without it
            // gets none.
            foreach (XmlAttribute attr in node.Attributes)
            {
                if (attr.Name == "guid")
                {
                    existGuid = true;
                }
            }

            //ustawienie nowego guida.
            if (existGuid)
            {
                ((XmlElement)node).SetAttribute("guid", _guid);
            }

            //ustawienie breaków ciąglosci dla walidacji
            if (((XmlElement)node).GetAttribute("break") != "3")
            {
                ((XmlElement)node).SetAttribute("break", "0");
            }

            //przejście przez wszystkie węzły dzieci dodawanego węzła.
            if (node.ChildNodes != null)
            {
                // Direct children have guid and guidPersonel overwritten only if present, and
                // break reset to 0 unless it is 3. Each child is cast to XmlElement, so every node
                // in the copied subtree down to this depth must be an element.
                foreach (XmlNode _node in node.ChildNodes)
                {
                    //sprawdzenie czy istnieje atrybut guid oraz guidPersonel
                    //i zamiana wartości na nowe.
                    bool existGuidP = false;
                    bool existGuidPer = false;
                    foreach (XmlAttribute attr in _node.Attributes)
                    {
                        if (attr.Name == "guid")
                            existGuidP = true;
                        if (attr.Name == "guidPersonel")
                            existGuidPer = true;
                    }

                    //ustawienie atrybutów w dzieciach lub wnukach.
                    if (existGuidP)
                    {
                        ((XmlElement)_node).SetAttribute("guid", _guid);
                    }
                    if (existGuidPer)
                    {
                        ((XmlElement)_node).SetAttribute("guidPersonel", _guid);
                    }
                    if (((XmlElement)_node).GetAttribute("break") != "3")
                    {
                        ((XmlElement)_node).SetAttribute("break", "0");
                    }

                    //przejście przez wszysktie węzły wnuków.
                    foreach (XmlNode n in _node.ChildNodes)
                    {
                        // Grandchildren and great-grandchildren only have break reset; their guid
                        // attributes keep the values copied from the original. Nodes deeper than
                        // great-grandchildren keep their break as it was.
                        if (((XmlElement)n).GetAttribute("break") != "3")
                        {
                            ((XmlElement)n).SetAttribute("break", "0");
                        }

                        //przejście przez wszystkie węzły prawnuków.
                        foreach(XmlNode nn in n.ChildNodes)
                        {
                            if (((XmlElement)nn).GetAttribute("break") != "3")
                            {
                                ((XmlElement)nn).SetAttribute("break", "0");
                            }
                        }
                    }
                }
            }

            //znalezienie węzła nadrzędnego do _txtAdd.
            XmlNode _nodePar = xmlDoc.DocumentElement.SelectSingleNode(_txtAdd)
                .ParentNode;

            //znalezienie wszystkich utworzonych zadań.
            XmlNodeList _nodesC = xmlDoc.DocumentElement.SelectNodes(_txtAdd + "[@add='1']");

            //wybór ostatniego zadania
            XmlNode _nodeC = _nodesC[_nodesC.Count - 1];

            //wstawienie nowego zadania po ostatnim
            _nodePar.InsertAfter(node, _nodeC);
        }//koniec przejścia.

        //ustawienie atrybutú breaków ciągłości u starych zadań.
        for (int i = 0; i < rows; i++)
        {
            // The sources are marked after all copies are inserted: break becomes 1 over the same
            // four levels, with 3 left alone. After the call the copies carry 0 and the sources
            // carry 1.
            XmlNode _node = _xmlN[i];

            if (((XmlElement)_node).GetAttribute("break") != "3" &&
                ((XmlElement)_node).GetAttribute("break") != "1")
            {
                ((XmlElement)_node).SetAttribute("break", "1");
            }

            if (_node.ChildNodes != null)
            {
                foreach (XmlNode _n in _node.ChildNodes)
                {
                    if (((XmlElement)_n).GetAttribute("break") != "3" &&
                        ((XmlElement)_n).GetAttribute("break") != "1")
                    {
                        ((XmlElement)_n).SetAttribute("break", "1");
                    }

                    foreach (XmlNode n in _n.ChildNodes)
                    {
                        if (((XmlElement)n).GetAttribute("break") != "3" &&
                            ((XmlElement)n).GetAttribute("break") != "1")
                        {
                            ((XmlElement)n).SetAttribute("break", "1");
                        }

                        foreach (XmlNode nn in n.ChildNodes)
                        {
                            if (((XmlElement)nn).GetAttribute("break") != "3" &&
                                ((XmlElement)nn).GetAttribute("break") != "1")
                            {
                                ((XmlElement)nn).SetAttribute("break", "1");
                            }
                        }
                    }
                }
            }
        }//koniec ustawienia atrybutu break.
    }


    //metoda pomocnicza używana do przepisywania wartości z 
    //"szczegółowego budżetu projektu" do "budżetu projektu".
    private int przepisywanieWartosci(XmlDocument xmlDoc) 
    {
        // Returns -1 for a missing document, -2 for any failure while copying and 0 for success;
        // unlike DodajZadanie, there is no redirect here.
        if (xmlDoc == null)
        {
            return -1;
        }


        // Each summary and detailed row is found by the exact label text in its child Kategoria's
        // val attribute. If a label differs, the lookup yields null, the next dereference throws,
        // and the method ends with -2.
        try
        {
            //pobranie starych wartości budżetu
            XmlElement _OldBudzet = (XmlElement)xmlDoc.DocumentElement.SelectSingleNode("Wniosek" +
                    "/BudzetProjektu" +
                    "/KategoriaWydatku");

            //od kategorii 4.1
            XmlElement kategorii4_1 = (XmlElement)_OldBudzet
                .SelectSingleNode("Kategoria[Kategoria/@val='4.1 Koszty ogółem (4.1.1 + 4.1.2)']");

            //4.1.1
            XmlElement kategorii4_1_1 = (XmlElement)_OldBudzet
                .SelectSingleNode("Kategoria[Kategoria/@val='4.1.1 Koszty bezpośrednie']");

            //4.1.2
            XmlElement kategorii4_1_2 = (XmlElement)_OldBudzet
                .SelectSingleNode("Kategoria[Kategoria/@val='4.1.2 Koszty pośrednie']");

            //4.1.2.1
            XmlElement kategorii4_1_2_1 = (XmlElement)_OldBudzet
                .SelectSingleNode("Kategoria[Kategoria/@val='jako % kosztów bezpośrednich (4.1.2/4.1.1)']");

            //4.1.3
            XmlElement kategorii4_1_3 = (XmlElement)_OldBudzet
                .SelectSingleNode("Kategoria[Kategoria/@val='4.1.3 Cross-financing w kosztach ogółem']");

            //4.1.3.1
            XmlElement kategorii4_1_3_1 = (XmlElement)_OldBudzet
                .SelectSingleNode("Kategoria[Kategoria/@val='jako % wartości projektu ogółem (4.1.3/4.1)']");

            //4.2
            XmlElement kategorii4_2 = (XmlElement)_OldBudzet
                .SelectSingleNode("Kategoria[Kategoria/@val='4.2 Przychód projektu']");

            //4.3
            XmlElement kategorii4_3 = (XmlElement)_OldBudzet
                .SelectSingleNode("Kategoria[Kategoria/@val='4.3 Wartość projektu ogółem [4.1 – 4.2]']");

            //4.6
            XmlElement kategorii4_6 = (XmlElement)_OldBudzet
                .SelectSingleNode("Kategoria[Kategoria/@val='4.6 Wnioskowane dofinansowanie [4.1 – (4.2 + 4.4 + 4.5)]']");

            //4.4
            XmlElement kategorii4_4 = (XmlElement)_OldBudzet
                .SelectSingleNode("Kategoria[Kategoria/@val='4.4 Wkład własny']");


            //pobranie nowych wartości budżetu
            XmlElement _NewBudzet = (XmlElement)xmlDoc.DocumentElement.SelectSingleNode("Wniosek" +
                    "/SzczegolowyBudzetProjektu");

            //od kategorii 4.1
            XmlElement Newkategorii4_1 = (XmlElement)_NewBudzet
                .SelectSingleNode("Kategoria[Kategoria/@val='KOSZTY OGÓŁEM (4.1)']");

            //4.1.1
            XmlElement Newkategorii4_1_1 = (XmlElement)_NewBudzet
                .SelectSingleNode("Kategoria[Kategoria/@val='KOSZTY BEZPOŚREDNIE (4.1.1)']");

            //4.1.2
            XmlElement Newkategorii4_1_2 = (XmlElement)_NewBudzet
                .SelectSingleNode("Kategoria[Kategoria/@val='KOSZTY POŚREDNIE (4.1.2)']");

            //4.1.2.1
            XmlElement Newkategorii4_1_2_1 = (XmlElement)_NewBudzet
                .SelectSingleNode("Kategoria[Kategoria/@val='koszty pośrednie jako % kosztów bezpośrednich']");

            //4.1.3
            XmlElement Newkategorii4_1_3 = (XmlElement)_NewBudzet
                .SelectSingleNode("Kategoria[Kategoria/@val='Cross-financing w Kosztach ogółem (4.1.3)']");

            //4.1.3.1
            XmlElement Newkategorii4_1_3_1 = (XmlElement)_NewBudzet
                .SelectSingleNode("Kategoria[@csvType='7']");

            //pobranie zadań z starego budżetu.
            XmlNodeList _Nodes = _OldBudzet
                .SelectNodes("Kategoria[Kategoria/@desc='Zadanie']");

            //pobranie zadań z nowego budżetu.
            XmlNodeList _NodesNew = _NewBudzet
                .SelectNodes("Kategoria[Kategoria/@desc='Zadanie']");

            //pobranie miejsc na opis do harmonogram realizacji.
            XmlNodeList _editOpNodes = xmlDoc.DocumentElement.SelectNodes("//Wniosek/HarmonogramRealizacjiProjektu/" +
                "Harmonogram/EtapHarmonogramu[position()>2]/Etap[position()=1]/Opis");

            //pobranie ilości lat z nowego budżetu.
            int latOg = Newkategorii4_1.SelectNodes("Rok").Count;

            //pobranie ilości zadań z obu węzłów, dlatego że są takie samę.
            int lengthG = _NodesNew.Count;

            //w pętli wstaw do starych węzłów dane z węzłów nowych.
            //Za razem wstaw tytułu zadań do harmonogramu.
            for (int zadania = 0; zadania < lengthG; zadania++)
            {
                //Ustaw tymczasowe zmienne na te dane.
                XmlNodeList różneLata = _NodesNew[zadania].SelectNodes("Rok");
                // Task k of the detailed budget is paired with task k of the summary budget by
                // position only. A missing counterpart makes the copy throw and return -2.
                XmlNodeList LataDane = _Nodes[zadania].SelectNodes("Rok");
                // The detailed budget keeps a row's total in Razem and each year's amount in
                // Rok/Suma, while the summary budget keeps the total in Ogolem and year amounts
                // directly on each Rok's val. The year loop runs latOg times, the Rok count of the
                // new 4.1 row, so each task needs at least that many Rok entries on both sides.
                // Task year values are copied as they are, without the comma replacement.
                XmlElement ogółem = (XmlElement)_NodesNew[zadania].SelectSingleNode("Razem");
                XmlElement ogółemdane = (XmlElement)_Nodes[zadania].SelectSingleNode("Ogolem");
                XmlElement KategoriaJaka = (XmlElement)_NodesNew[zadania].SelectSingleNode("Kategoria");
                XmlElement KategoriaJakaDane = (XmlElement)_Nodes[zadania].SelectSingleNode("Kategoria");

                //wstaw dane i znormalizuj przecinki
                KategoriaJakaDane.SetAttribute("val", KategoriaJaka.GetAttribute("val"));
                // Decimal commas become dots, e.g. "1234,50" is stored as "1234.50".
                ogółemdane.SetAttribute("val", ogółem.GetAttribute("val").Replace(",", "."));


                // Task 0 is not written to the schedule; task k goes to schedule slot k-1. Because
                // _editOpNodes skips the first two EtapHarmonogramu, task 1 lands in the third
                // one. Its Opis gets the task label, and the Opis's grandparent EtapHarmonogramu
                // gets the task's guid as guidZadanie.
                if (zadania > 0)
                {
                    // An error here, such as having fewer schedule slots than tasks, is swallowed,
                    // so the budget copy still goes on.
                    try
                    {
                        ((XmlElement)_editOpNodes[zadania - 1]).SetAttribute("val", KategoriaJaka.GetAttribute("val"));

                        ((XmlElement)_editOpNodes[zadania - 1].ParentNode.ParentNode).SetAttribute("guidZadanie", ((XmlElement)_NodesNew[zadania]).GetAttribute("guid"));
                    }
                    catch (Exception)
                    {
                    }
                }
                //wykonaj w pętli...
                for (int lata = 0; lata < latOg; lata++)
                {
                    //wstaw dane...
                    ((XmlElement)(LataDane[lata])).SetAttribute("val",
                        ((XmlElement)(różneLata[lata].SelectSingleNode("Suma"))).GetAttribute("val"));

                }//koniec...
            }//koniec pętli wstawiania.

            //ustw tymczasowe zmienne dla wszytskich kategorii
            XmlNodeList LataDane4_1 = kategorii4_1.SelectNodes("Rok");
            XmlNodeList różneLata4_1 = Newkategorii4_1.SelectNodes("Rok");
            XmlElement ogółemdane4_1 = (XmlElement)kategorii4_1.SelectSingleNode("Ogolem");
            XmlElement ogółem4_1 = (XmlElement)Newkategorii4_1.SelectSingleNode("Razem");

            //wstaw dane.
            ogółemdane4_1.SetAttribute("val", ogółem4_1.GetAttribute("val").Replace(",", "."));

            //ustw tymczasowe zmienne dla wszytskich kategorii
            XmlNodeList LataDane4_1_1 = kategorii4_1_1.SelectNodes("Rok");
            XmlNodeList różneLata4_1_1 = Newkategorii4_1_1.SelectNodes("Rok");
            XmlElement ogółemdane4_1_1 = (XmlElement)kategorii4_1_1.SelectSingleNode("Ogolem");
            XmlElement ogółem4_1_1 = (XmlElement)Newkategorii4_1_1.SelectSingleNode("Razem");

            //wstaw dane.
            ogółemdane4_1_1.SetAttribute("val", ogółem4_1_1.GetAttribute("val").Replace(",", "."));

            //ustw tymczasowe zmienne dla wszytskich kategorii
            XmlNodeList LataDane4_1_2 = kategorii4_1_2.SelectNodes("Rok");
            XmlNodeList różneLata4_1_2 = Newkategorii4_1_2.SelectNodes("Rok");
            XmlElement ogółemdane4_1_2 = (XmlElement)kategorii4_1_2.SelectSingleNode("Ogolem");
            XmlElement ogółem4_1_2 = (XmlElement)Newkategorii4_1_2.SelectSingleNode("Razem");

            //wstaw dane.
            ogółemdane4_1_2.SetAttribute("val", ogółem4_1_2.GetAttribute("val").Replace(",", "."));

            //ustw tymczasowe zmienne dla wszytskich kategorii
            XmlNodeList LataDane4_1_2_1 = kategorii4_1_2_1.SelectNodes("Rok");
            // The percentage row is copied as a value, not recomputed, so it matches whatever the
            // detailed budget holds.
            XmlNodeList różneLata4_1_2_1 = Newkategorii4_1_2_1.SelectNodes("Rok");
            XmlElement ogółemdane4_1_2_1 = (XmlElement)kategorii4_1_2_1.SelectSingleNode("Ogolem");
            XmlElement ogółem4_1_2_1 = (XmlElement)Newkategorii4_1_2_1.SelectSingleNode("Razem");

            //wstaw dane.
            ogółemdane4_1_2_1.SetAttribute("val", ogółem4_1_2_1.GetAttribute("val").Replace(",", "."));

            //ustw tymczasowe zmienne dla wszytskich kategorii
            XmlNodeList LataDane4_1_3 = kategorii4_1_3.SelectNodes("Rok");
            XmlNodeList różneLata4_1_3 = Newkategorii4_1_3.SelectNodes("Rok");
            XmlElement ogółemdane4_1_3 = (XmlElement)kategorii4_1_3.SelectSingleNode("Ogolem");
            XmlElement ogółem4_1_3 = (XmlElement)Newkategorii4_1_3.SelectSingleNode("Razem");

            //wstaw dane.
            ogółemdane4_1_3.SetAttribute("val", ogółem4_1_3.GetAttribute("val").Replace(",", "."));

            //ustw tymczasowe zmienne dla wszytskich kategorii
            XmlNodeList LataDane4_1_3_1 = kategorii4_1_3_1.SelectNodes("Rok");
            XmlNodeList różneLata4_1_3_1 = Newkategorii4_1_3_1.SelectNodes("Rok");
            XmlElement ogółemdane4_1_3_1 = (XmlElement)kategorii4_1_3_1.SelectSingleNode("Ogolem");
            XmlElement ogółem4_1_3_1 = (XmlElement)Newkategorii4_1_3_1.SelectSingleNode("Razem");

            //wstaw dane.
            ogółemdane4_1_3_1.SetAttribute("val", ogółem4_1_3_1.GetAttribute("val").Replace(",", "."));


            //Wkład własny
            XmlElement wkład = (XmlElement)_NewBudzet
                .SelectSingleNode("Kategoria[Kategoria/@val='Wkład prywatny']");

            // The detailed "Wkład prywatny" row feeds summary row 4.3.2, both its total and each
            // year.
            XmlElement _OldWkład = (XmlElement)(_OldBudzet
                .SelectSingleNode("Kategoria[Kategoria/@val='4.3.2 w tym wkład prywatny']"));

            XmlElement _OldWkładOgolem = (XmlElement)_OldWkład.SelectSingleNode("Ogolem");
            XmlElement _NewWkładOgolem = (XmlElement)wkład.SelectSingleNode("Razem");

            _OldWkładOgolem.SetAttribute("val", _NewWkładOgolem.GetAttribute("val").Replace(",", "."));

            // The final loop indexes all these Rok lists up to latOg, so every row used there
            // needs at least that many Rok entries on both sides.
            XmlNodeList _OldWkładR = _OldWkład.SelectNodes("Rok");
            XmlNodeList _NewWkładR = wkład.SelectNodes("Rok");


            //przepisanie wszystkiego do starego budzetu.
            for (int lata = 0; lata < latOg; lata++)
            {
                ((XmlElement)(LataDane4_1[lata])).SetAttribute("val",
                        ((XmlElement)(różneLata4_1[lata].SelectSingleNode("Suma"))).GetAttribute("val").Replace(",", "."));

                ((XmlElement)(LataDane4_1_1[lata])).SetAttribute("val",
                        ((XmlElement)(różneLata4_1_1[lata].SelectSingleNode("Suma"))).GetAttribute("val").Replace(",", "."));

                ((XmlElement)(LataDane4_1_2[lata])).SetAttribute("val",
                        ((XmlElement)(różneLata4_1_2[lata].SelectSingleNode("Suma"))).GetAttribute("val").Replace(",", "."));

                ((XmlElement)(LataDane4_1_2_1[lata])).SetAttribute("val",
                        ((XmlElement)(różneLata4_1_2_1[lata].SelectSingleNode("Suma"))).GetAttribute("val").Replace(",", "."));

                ((XmlElement)(LataDane4_1_3[lata])).SetAttribute("val",
                        ((XmlElement)(różneLata4_1_3[lata].SelectSingleNode("Suma"))).GetAttribute("val").Replace(",", "."));

                ((XmlElement)(LataDane4_1_3_1[lata])).SetAttribute("val",
                        ((XmlElement)(różneLata4_1_3_1[lata].SelectSingleNode("Suma"))).GetAttribute("val").Replace(",", "."));

                ((XmlElement)(_OldWkładR[lata])).SetAttribute("val",
                        ((XmlElement)(_NewWkładR[lata].SelectSingleNode("Suma"))).GetAttribute("val").Replace(",", "."));
            }
        }
        catch (Exception) 
        {
            // Attributes written before the exception stay changed, so a -2 result can leave the
            // document partly updated.
            return -2;
        }
        // Reaching this point means every task, category row and year was copied.
        return 0;
    }

    //numerowanie podzadań w formatkach
    private void numPodzadania(XmlDocument doc)
    {
        // Four separate numberings each restart at 1 and follow document order, writing a 1-based
        // num attribute. In each predicate position() counts among all sibling Kategoria or
        // EtapHarmonogramu elements, so leading rows are skipped before the other conditions
        // apply.
        int num = 1;
        // With five Kategoria children where the 3rd and 5th have csvType 2, those two get num 1
        // and 2; the first two children are never numbered.
        XmlNodeList el = doc.DocumentElement.SelectNodes("//Wniosek/SzczegolowyBudzetProjektu/Kategoria[@csvType='2' and position()>2]");
        foreach (XmlNode node in el)
        {
            ((XmlElement)node).SetAttribute("num", num.ToString());
            num++;
        }

        num = 1;
        // Summary-budget task rows after the first Kategoria child are numbered.
        XmlNodeList el2 = doc.DocumentElement.SelectNodes("//Wniosek/BudzetProjektu/KategoriaWydatku/Kategoria[Kategoria/@desc='Zadanie' and position()>1]");
        foreach (XmlNode node in el2)
        {
            ((XmlElement)node).SetAttribute("num", num.ToString());
            num++;
        }

        num = 1;
        // The numbered Etap elements are the ones whose Opis children przepisywanieWartosci fills
        // with task labels, so their num matches the slot order.
        XmlNodeList el3 = doc.DocumentElement.SelectNodes("//Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu[position()>2]/Etap[position()=1]");
        foreach (XmlNode node in el3)
        {
            ((XmlElement)node).SetAttribute("num", num.ToString());
            num++;
        }

        num = 1;
        // Detailed-budget task rows after the first two Kategoria children get their own sequence,
        // independent of the csvType 2 numbering above.
        XmlNodeList el4 = doc.DocumentElement.SelectNodes("//Wniosek/SzczegolowyBudzetProjektu/Kategoria[Kategoria/@desc='Zadanie' and position()>2]");
        foreach (XmlNode node in el4)
        {
            ((XmlElement)node).SetAttribute("num", num.ToString());
            num++;
        }
        
    }

    //suma kontrolna oraz usunięcie wszystkich podr. wyliczonych wart.
    private string sumaKontrolna(XmlDocument _xmlDoc)
    { 
        // The clone is stripped and hashed, so the caller's document loses nothing; only the val
        // of its SumaKontrolna element is written.
        return sumaKontrolna((XmlDocument)_xmlDoc.Clone(), _xmlDoc);
    }

    private string sumaKontrolna(XmlDocument dataToControl, XmlDocument doc)
    {
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

        // These lookups search the whole clone, but RemoveChild only accepts direct children of
        // the root, so any of these elements that is found must sit directly under the root
        // element.
        XmlElement slowniki = (XmlElement)dataToControl.DocumentElement.SelectSingleNode("//Slowniki");
        XmlElement sumaKontrolna = (XmlElement)dataToControl.DocumentElement.SelectSingleNode("//SumaKontrolna");
        XmlElement listaBledow = (XmlElement)dataToControl.DocumentElement.SelectSingleNode("//ListaBledow");
        // Dropping dictionaries, the old checksum and the error list keeps them out of the hash,
        // so changing them does not change the result and a previous checksum never feeds into a
        // new one.
        if (slowniki != null)
            dataToControl.DocumentElement.RemoveChild(slowniki);
        if (sumaKontrolna != null)
            dataToControl.DocumentElement.RemoveChild(sumaKontrolna);
        if (listaBledow != null)
            dataToControl.DocumentElement.RemoveChild(listaBledow);

        // The encoding is UTF-16; changing it changes every checksum already issued.
        Encoding encoding = Encoding.Unicode;

        // Every v attribute anywhere in the clone is removed before hashing, so v values have no
        // effect on the checksum.
        XmlNodeList noderV = dataToControl.SelectNodes("//@v/..");
        if (noderV.Count > 0)
        {
            foreach (XmlNode node in noderV)
            {
                node.Attributes.Remove(node.Attributes["v"]);
            }
            noderV = dataToControl.SelectNodes("//@v/..");
        }

        // The hash covers the whole remaining clone as text, so any change to element order or
        // attribute values changes the result.
        byte[] data = encoding.GetBytes(dataToControl.OuterXml);
        md5.ComputeHash(data);

        byte[] res = md5.Hash;

        string sumaKontrolnaText = String.Empty;

        // Only the bytes at even indices 0, 2, ..., 14 of the 16-byte MD5 hash are used, giving 8
        // bytes, which is 16 uppercase hex digits.
        for (int i = 0; i < res.Length; i = i + 2)
        {
            sumaKontrolnaText = String.Concat(sumaKontrolnaText, res[i].ToString("X2"));
        }
        // Hyphens are inserted from the highest position down so that no insert shifts a later
        // one: 0123456789ABCDEF becomes 0123456789AB-CDEF, then 01234567-89AB-CDEF, then
        // 0123-4567-89AB-CDEF.
        sumaKontrolnaText = sumaKontrolnaText.Insert(12, "-");
        sumaKontrolnaText = sumaKontrolnaText.Insert(8, "-");
        sumaKontrolnaText = sumaKontrolnaText.Insert(4, "-");
        ((XmlElement)doc.DocumentElement.SelectSingleNode("SumaKontrolna")).SetAttribute("val", sumaKontrolnaText);

        // The code was just stored on the SumaKontrolna element directly under doc's root, which
        // must exist there or that write throws; the same string is returned to the caller.
        return sumaKontrolnaText;
    }

    protected void btnPodglad_Click(object sender, EventArgs e)
    {
        // The assignments after this call are the handler's final values: error fields emptied,
        // both download flags 0, the preview flag 1 and the upload panel hidden.
        Action(true, false);

        hfBladObjekt.Value = "";
        hfDownloadPdf.Value = "0";
        hfDownloadXml.Value = "0";
        hfPodglad.Value = "1";
        hfBlad.Value = "";
        uploadPanel.Visible = false; 
    }

    protected void btnOtworz_Click(object sender, EventArgs e)
    {
    }

    protected int stringVersionToInt(String version) {
        Int32 version_int = 0;

        try
        {
            // The result is major*100+minor: "1.5" gives 105, "2.10" gives 210, and parts after
            // the second are ignored, so "1.2.3" gives 102.
            String[] numbers = version.Split('.');
            int superVersion = int.Parse(numbers[0]);
            int subVersion = int.Parse(numbers[1]);

            // Results follow version order only while the minor part stays below 100, since
            // "1.100" gives 200, the same as "2.0".
            version_int += superVersion * 100 + subVersion;
        }
        catch
        {
        }

        // A null string, a missing dot or a non-numeric part throws inside the try, and the method
        // then returns 0.
        return version_int;
    }
}
