/*
 * Refits the Wniosek/HarmonogramRealizacjiProjektu grid of an XML document to the project period
 * stored under Wniosek/DaneProjektu/OkresRealizacjiProjektu, and edits the document in place. The
 * current DataOd/DataDo pair is compared with the LastDataOd/LastDataDo pair. If the start is
 * unchanged and only the end moved, trailing Rok elements are dropped or appended and the last
 * year is refitted to its end quarter. Any other difference trims each Etap to two Rok and regrows
 * the grid from the start and end months. When either period spans at most twelve months, the
 * schedule is first reset from the InputXml template held in application state.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Web;
using System.Web.UI;
using ICSharpCode.SharpZipLib.Zip;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Globalization;

public partial class Generator : System.Web.UI.Page
{
    /// <summary>
    /// Runs the whole refit. The method returns without changes when either current date cannot be
    /// parsed or the start falls after the end. Otherwise it ends in one of three ways: the
    /// shortened-end path returns early, the extended-end path returns early, and every other case
    /// runs the full rebuild followed by the break marking at the bottom. The Last dates only
    /// decide which path runs; nothing here writes them back into the document.
    /// </summary>
    protected void wyliczanieLatHarmonogramu(XmlDocument docXML)
    {

        // A null document is handled as an expired session: the user is sent to SessionEnd.aspx
        // and no XML is touched.
        if (docXML == null)
        {
            Response.Redirect("SessionEnd.aspx");
            return;
        }

        // The period element and its DataOd, DataDo, LastDataOd and LastDataDo children are
        // assumed present, and each date is read from its val attribute. Only the format of val is
        // checked below.
        XmlElement eOkresRealizacjiProjektu = (XmlElement)docXML.DocumentElement.SelectSingleNode("Wniosek/DaneProjektu/OkresRealizacjiProjektu");

        DateTime dataRealizacjiOd = new DateTime();
        // Two layouts are accepted for every date, for example 2021-03-15 and 15.03.2021. If the
        // start date cannot be read, the method returns and the grid stays as it was.
        if (!DateTime.TryParseExact(((XmlElement)eOkresRealizacjiProjektu.SelectSingleNode("DataOd")).GetAttribute("val"), new string[] { "yyyy-MM-dd", "dd.MM.yyyy" }, null, System.Globalization.DateTimeStyles.None, out dataRealizacjiOd)) return;
        DateTime dataRealizacjiDo = new DateTime();
        // The end date goes through the same two patterns. An unreadable value again leaves the
        // document untouched.
        if (!DateTime.TryParseExact(((XmlElement)eOkresRealizacjiProjektu.SelectSingleNode("DataDo")).GetAttribute("val"), new string[] { "yyyy-MM-dd", "dd.MM.yyyy" }, null, System.Globalization.DateTimeStyles.None, out dataRealizacjiDo)) return;


        DateTime dataRealizacjiZrealizowanegoOd = new DateTime();
        // The Last pair is only compared with the current pair below, to choose between the
        // shorten, extend and rebuild paths. An unreadable LastDataOd is replaced by the current
        // start, so a blank value makes the two starts equal.
        if (!DateTime.TryParseExact(((XmlElement)eOkresRealizacjiProjektu.SelectSingleNode("LastDataOd")).GetAttribute("val"), new string[] { "yyyy-MM-dd", "dd.MM.yyyy" }, null, System.Globalization.DateTimeStyles.None, out dataRealizacjiZrealizowanegoOd))
        {
            // With equal starts, the choice between shortening, extending and rebuilding then
            // rests on the two end dates alone.
            dataRealizacjiZrealizowanegoOd = dataRealizacjiOd;
        }

        DateTime dataRealizacjiZrealizowanegoDo = new DateTime();
        // A blank or unreadable LastDataDo takes the current end in the same way. When both Last
        // values fall back, the pairs are identical and neither the shorten nor the extend path
        // can match, so the full rebuild runs.
        if (!DateTime.TryParseExact(((XmlElement)eOkresRealizacjiProjektu.SelectSingleNode("LastDataDo")).GetAttribute("val"), new string[] { "yyyy-MM-dd", "dd.MM.yyyy" }, null, System.Globalization.DateTimeStyles.None, out dataRealizacjiZrealizowanegoDo))
        {
            dataRealizacjiZrealizowanegoDo = dataRealizacjiDo;
        }

        // zmienne
        int rok = 0;
        // rok will hold the month count of the current period when it fits within twelve months,
        // and stays 0 otherwise. rok1 holds the same count for the Last period but uses -1 for a
        // period that is too long. Both decide the template reset, and rok also chooses between
        // the three rebuild cases.
        int rok1 = 0;
        // month and month2 are the start and end months, 1 to 12. The rebuild groups them in
        // threes (1-3, 4-6, 7-9, 10-12) to decide how many Okres and Beneficjent cells the first
        // and last year keep.
        int month = dataRealizacjiOd.Month;
        int month2 = dataRealizacjiDo.Month;

        //pierwszy rok
        if (dataRealizacjiOd > dataRealizacjiDo) return;
        // The order check just above guarantees the start is no later than the end. This branch
        // counts months when the period crosses exactly one year boundary: c is what is left of
        // the start year including the start month, and the end month adds the rest. Example:
        // November 2020 to March 2021 gives c = 13 - 11 = 2 and d = 2 + 3 = 5. A result of 13 or
        // more leaves rok at 0.
        if ((dataRealizacjiDo.Year - dataRealizacjiOd.Year) == 1)
        {
            int a = dataRealizacjiDo.Month;
            int b = dataRealizacjiOd.Month;
            int c = (13 - b);
            int d = c + a;
            // Exactly twelve months still counts, for example February 2020 to January 2021 gives
            // c = 11 and d = 12. Thirteen or more, such as January 2020 to January 2021, is
            // rejected.
            if (d < 13)
            {
                // Only a d below 13 is stored. The template reset and the case selection further
                // down test rok for 1 to 12.
                rok = d;
            }
        }
        else if ((dataRealizacjiDo.Year - dataRealizacjiOd.Year) == 0)
        {
            // Within a single year the count is inclusive: March to August gives 8 - 3 + 1 = 6.
            // Because the start is not after the end, the result lies between 1 and 12. A period
            // crossing two or more year boundaries matches neither branch and keeps rok at 0.
            rok = (dataRealizacjiDo.Month - dataRealizacjiOd.Month) + 1;
        }

        // ileLat is the number of calendar years the current period touches. For example, April
        // 2020 to June 2022 gives 2022 - 2020 + 1 = 3. The rebuild loops run once for each such
        // year.
        int ileLat = dataRealizacjiDo.Year - dataRealizacjiOd.Year;
        ileLat++;

        //ostatni zrealizowany rok
        if ((dataRealizacjiZrealizowanegoDo.Year - dataRealizacjiZrealizowanegoOd.Year) == 1)
        {
            // The Last pair uses the same month arithmetic. Example: LastDataOd in October 2021
            // and LastDataDo in December 2022 give c = 3 and d = 15, so rok1 becomes -1.
            int a = dataRealizacjiZrealizowanegoDo.Month;
            int b = dataRealizacjiZrealizowanegoOd.Month;
            int c = (13 - b);
            int d = c + a;
            if (d < 13)
            {
                // rok1 takes the Last period's month count under the same twelve-month limit as
                // rok.
                rok1 = d;
            }
            else
            {
                // zły okres zrealizowanego projektu
                rok1 = -1;
            }
        }
        else if ((dataRealizacjiZrealizowanegoDo.Year - dataRealizacjiZrealizowanegoOd.Year) == 0)
        {
            // Within one year the Last count is inclusive as well. If LastDataDo lies earlier in
            // the same year than LastDataOd, the result is 0 or negative: it matches none of the
            // later range checks, but it is not -1 either.
            rok1 = (dataRealizacjiZrealizowanegoDo.Month - dataRealizacjiZrealizowanegoOd.Month) + 1;
        }
        else
        {
            // zły okres zrealizowanego projektu
            rok1 = -1;
        }


        // A Last period of one to twelve months is overwritten with the current dates. Starts and
        // ends then match, so the shorten and extend paths cannot fire. The schedule is reset from
        // the template below and then fully rebuilt.
        if (rok1 > 0 && rok1 < 13)
        {
            // pusty okres z istejacego projektu
            dataRealizacjiZrealizowanegoOd = dataRealizacjiOd;
            dataRealizacjiZrealizowanegoDo = dataRealizacjiDo;
        }

        // The same overwrite happens when the current period fits in twelve months but the Last
        // period was flagged -1. Example: a Last period from January 2019 to December 2021 against
        // a current one from March 2022 to September 2022.
        if (rok > 0 && rok < 13 && rok1 == -1)
        {
            // brak zrealizowanego okresu a jest poprawny termin dla projektu
            dataRealizacjiZrealizowanegoOd = dataRealizacjiOd;
            dataRealizacjiZrealizowanegoDo = dataRealizacjiDo;
        }

        // For a current period of at most twelve months, the whole schedule is first reset from
        // the template. The rebuild then starts from the template's grid rather than from the
        // values already in the document.
        if (rok > 0 && rok < 13)
        {
            // The InputXml template lives in application state and is shared by every request. It
            // is cloned before its schedule markup is read, so this method never works on the
            // shared instance.
            XmlDocument Doc = (XmlDocument)((XmlDocument)Application["InputXml"]).Clone();
            // The existing schedule node has to be present, since RemoveChild receives whatever
            // SelectSingleNode returned. The replacement is appended, so it becomes the last child
            // of Wniosek whatever its earlier position was.
            XmlNode node1 = docXML.DocumentElement.SelectSingleNode("Wniosek").SelectSingleNode("HarmonogramRealizacjiProjektu");
            docXML.DocumentElement.SelectSingleNode("Wniosek").RemoveChild(node1);

            // The new element is created by docXML itself so that it can be appended under
            // Wniosek.
            XmlElement prepare1 = docXML.CreateElement("HarmonogramRealizacjiProjektu");
            docXML.DocumentElement.SelectSingleNode("Wniosek").AppendChild(prepare1);
            // The template's nodes belong to another XmlDocument, so they are carried over as
            // markup. Setting InnerXml parses that markup into docXML under the new element.
            prepare1.InnerXml = Doc.DocumentElement.SelectSingleNode("Wniosek").SelectSingleNode("HarmonogramRealizacjiProjektu").InnerXml;

            //poprawianie liczby "zadań" w XML
            try
            {
                // harmEtap gathers the first Etap of every EtapHarmonogramu after the second.
                // zadEtap gathers budget Kategoria entries, from the third position on, whose
                // child Kategoria has desc 'Zadanie'. Both counts are taken against the freshly
                // copied template grid.
                XmlNodeList harmEtap = docXML.DocumentElement.SelectNodes("//Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu[position()>2]/Etap[position()=1]");
                XmlNodeList zadEtap = docXML.DocumentElement.SelectNodes("//Wniosek/SzczegolowyBudzetProjektu/Kategoria[Kategoria/@desc='Zadanie' and position()>2]");
                int harmCount = harmEtap.Count;
                int zadCount = zadEtap.Count;
                // The schedule is extended only when the budget has more than one such entry and
                // the two counts differ. DodajZadanie is then called zadCount - 1 times with the
                // EtapHarmonogramu path and 1; for example, 3 budget entries against 1 schedule
                // row give two calls. Any exception thrown while counting or adding is caught and
                // ignored, leaving the reset grid as it is.
                if (zadCount > 1)
                {
                    if (zadCount != harmCount)
                    {
                        // The number of calls depends only on the budget count. harmCount decides
                        // only whether the loop runs at all.
                        for (int i = 0; i < zadCount - 1; i++)
                        {
                            DodajZadanie("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu", 1, docXML);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

        }
        // A Last period of one to twelve months triggers the same template reset. When rok
        // qualifies as well, this second reset removes the node built just above and rebuilds it
        // from a new copy.
        if (rok1 > 0 && rok1 < 13)
        {
            XmlDocument Doc = (XmlDocument)((XmlDocument)Application["InputXml"]).Clone();
            XmlNode node = docXML.DocumentElement.SelectSingleNode("Wniosek").SelectSingleNode("HarmonogramRealizacjiProjektu");
            docXML.DocumentElement.SelectSingleNode("Wniosek").RemoveChild(node);

            XmlElement prepare = docXML.CreateElement("HarmonogramRealizacjiProjektu");
            docXML.DocumentElement.SelectSingleNode("Wniosek").AppendChild(prepare);
            prepare.InnerXml = Doc.DocumentElement.SelectSingleNode("Wniosek").SelectSingleNode("HarmonogramRealizacjiProjektu").InnerXml;

            try
            {
                // This is the same task-count adjustment as after the first reset, again with
                // exceptions ignored.
                XmlNodeList harmEtap = docXML.DocumentElement.SelectNodes("//Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu[position()>2]/Etap[position()=1]");
                XmlNodeList zadEtap = docXML.DocumentElement.SelectNodes("//Wniosek/SzczegolowyBudzetProjektu/Kategoria[Kategoria/@desc='Zadanie' and position()>2]");
                int harmCount = harmEtap.Count;
                int zadCount = zadEtap.Count;
                if (zadCount > 1)
                {

                    if (zadCount != harmCount)
                    {
                        // Example: with zadCount 2 and harmCount 0 the call runs once. With
                        // zadCount 2 and harmCount 2 nothing is added.
                        for (int i = 0; i < zadCount - 1; i++)
                        {
                            DodajZadanie("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu", 1, docXML);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }


        }





        // The EtapHarmonogramu list is taken after any reset, so it points at the grid now in the
        // document. It feeds the shorten loop, the two-Rok trimming and both break markings. The
        // other loops select their nodes again after Rok elements have been added or removed.
        XmlNodeList etapyHarmonogramu = docXML.DocumentElement.SelectNodes("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu");




        // Shorten path: the start is unchanged and the end moved earlier. roznica is how many
        // trailing years each Etap loses. For example, a Last end in December 2024 and a new end
        // in May 2023 give 2024 - 2023 = 1, and the remaining last Rok is then refitted to the May
        // quarter. If the end moved earlier within the same year, roznica is 0 and only the refit
        // runs.
        if (dataRealizacjiOd == dataRealizacjiZrealizowanegoOd && dataRealizacjiDo < dataRealizacjiZrealizowanegoDo)
        {




            // dodatkowe lata na koniec

            int roznica = dataRealizacjiZrealizowanegoDo.Year - dataRealizacjiDo.Year;
            // obecnyOkres, the new end month, sets how many Okres and Beneficjent cells the last
            // year keeps: months 1-3 keep one, 4-6 two, 7-9 three and 10-12 four.
            int obecnyOkres = dataRealizacjiDo.Month;
            // usunąć nadmiarowe lata na końcu
            int nrEtapuHarmonogramu = 0;
            // The second EtapHarmonogramu (nrEtapuHarmonogramu 1) leaves its first Etap alone; every
            // other one processes all its Etap.
            foreach (XmlNode etapHarmonogramu in etapyHarmonogramu)
            {
                XmlNodeList etapNodes3 = etapHarmonogramu.SelectNodes("Etap");
                if (nrEtapuHarmonogramu == 1)
                {
                    //usuwanie edycji danych w drugim etapie
                    etapNodes3 = etapHarmonogramu.SelectNodes("Etap[position()!=1]");
                }
                foreach (XmlNode etap in etapNodes3)
                {
                    XmlNodeList rokNodes = etap.SelectNodes("Rok");
                    int rokCount = rokNodes.Count;
                    // An Etap without Rok skips the removal, but the refit that follows expects at
                    // least one Rok to be left.
                    if (rokCount > 0)
                    {
                        // Removes the last roznica Rok, starting from the end. rokNodes was read
                        // in full by Count before the loop, so m - 1 keeps pointing at the
                        // original nodes while they are detached. With 5 Rok and roznica 2, the
                        // loop removes Rok[4] and then Rok[3].
                        for (int m = rokCount; m > rokCount - roznica; m--)
                        {
                            etap.RemoveChild(rokNodes[m - 1]);
                        }
                    }
                    // The list is selected again because the earlier one still holds the removed
                    // nodes. The last entry of the fresh list is the year that now ends the
                    // project.
                    XmlNodeList pozostaleLata = etap.SelectNodes("Rok");
                    XmlElement ostatniRok = (XmlElement)pozostaleLata[pozostaleLata.Count - 1];
                    // Only a last year with one to four Okres is refitted, and the switch covers
                    // exactly those counts.
                    XmlNodeList okresNodes = ostatniRok.SelectNodes("Okres");
                    if (okresNodes.Count > 0)
                    {
                        // Each case brings the Okres count to the target set by obecnyOkres. It
                        // appends clones of the first Okres when there are too few and removes
                        // trailing ones when there are too many. Example: 2 Okres with end month 8
                        // (target 3) appends one clone; 4 Okres with end month 5 (target 2)
                        // removes Okres[2] and Okres[3]. Every matched case sets the year's
                        // colspan to 1.
                        switch (okresNodes.Count)
                        {
                            // A single Okres is only ever grown: end months 4-6 add one clone, 7-9
                            // two and 10-12 three. Each clone copies the first cell with its
                            // attributes and content.
                            case (1):
                                if (obecnyOkres > 0 && obecnyOkres < 4)
                                {
                                    // For end months 1-3 the one Okres already matches, so only
                                    // the colspan is set.
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                else if (obecnyOkres > 3 && obecnyOkres < 7)
                                {
                                    XmlNode kolumna1 = okresNodes[0].Clone();
                                    ostatniRok.AppendChild(kolumna1);
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                else if (obecnyOkres > 6 && obecnyOkres < 10)
                                {
                                    XmlNode kolumna1 = okresNodes[0].Clone();
                                    XmlNode kolumna2 = okresNodes[0].Clone();
                                    ostatniRok.AppendChild(kolumna1);
                                    ostatniRok.AppendChild(kolumna2);
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                else if (obecnyOkres > 9 && obecnyOkres < 13)
                                {
                                    XmlNode kolumna1 = okresNodes[0].Clone();
                                    XmlNode kolumna2 = okresNodes[0].Clone();
                                    XmlNode kolumna3 = okresNodes[0].Clone();
                                    ostatniRok.AppendChild(kolumna1);
                                    ostatniRok.AppendChild(kolumna2);
                                    ostatniRok.AppendChild(kolumna3);
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                break;
                            // Two Okres: end months 1-3 drop the second cell, 4-6 keep both, and
                            // 7-12 append one or two clones of the first.
                            case (2):

                                if (obecnyOkres > 0 && obecnyOkres < 4)
                                {
                                    XmlNode kolumna1 = okresNodes[1];
                                    ostatniRok.RemoveChild(kolumna1);
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                else if (obecnyOkres > 3 && obecnyOkres < 7)
                                {
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                else if (obecnyOkres > 6 && obecnyOkres < 10)
                                {
                                    XmlNode kolumna1 = okresNodes[0].Clone();
                                    ostatniRok.AppendChild(kolumna1);
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                else if (obecnyOkres > 9 && obecnyOkres < 13)
                                {
                                    XmlNode kolumna1 = okresNodes[0].Clone();
                                    XmlNode kolumna2 = okresNodes[0].Clone();
                                    ostatniRok.AppendChild(kolumna1);
                                    ostatniRok.AppendChild(kolumna2);
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                break;
                            // Three Okres: end months 1-3 drop the second and third, 4-6 drop the
                            // third, 7-9 keep all three, and 10-12 append one clone.
                            case (3):

                                if (obecnyOkres > 0 && obecnyOkres < 4)
                                {
                                    XmlNode kolumna1 = okresNodes[1];
                                    XmlNode kolumna2 = okresNodes[2];
                                    ostatniRok.RemoveChild(kolumna1);
                                    ostatniRok.RemoveChild(kolumna2);
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                else if (obecnyOkres > 3 && obecnyOkres < 7)
                                {
                                    XmlNode kolumna1 = okresNodes[2];
                                    ostatniRok.RemoveChild(kolumna1);
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                else if (obecnyOkres > 6 && obecnyOkres < 10)
                                {
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                else if (obecnyOkres > 9 && obecnyOkres < 13)
                                {
                                    XmlNode kolumna1 = okresNodes[0].Clone();
                                    ostatniRok.AppendChild(kolumna1);
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                break;
                            // Four Okres make a full year. The end month decides how many trailing
                            // cells go: three for months 1-3, down to none for months 10-12.
                            case (4):

                                if (obecnyOkres > 0 && obecnyOkres < 4)
                                {
                                    XmlNode kolumna1 = okresNodes[1];
                                    XmlNode kolumna2 = okresNodes[2];
                                    XmlNode kolumna3 = okresNodes[3];
                                    ostatniRok.RemoveChild(kolumna1);
                                    ostatniRok.RemoveChild(kolumna2);
                                    ostatniRok.RemoveChild(kolumna3);
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                else if (obecnyOkres > 3 && obecnyOkres < 7)
                                {
                                    XmlNode kolumna1 = okresNodes[2];
                                    XmlNode kolumna2 = okresNodes[3];
                                    ostatniRok.RemoveChild(kolumna1);
                                    ostatniRok.RemoveChild(kolumna2);
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                else if (obecnyOkres > 6 && obecnyOkres < 10)
                                {
                                    XmlNode kolumna1 = okresNodes[3];
                                    ostatniRok.RemoveChild(kolumna1);
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                else if (obecnyOkres > 9 && obecnyOkres < 13)
                                {
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                break;
                        }
                    }
                    // Beneficjent cells of the same last year are brought to the same target
                    // count. The first cell is cloned to grow the row and trailing cells are
                    // removed to shrink it.
                    XmlNodeList benNodes = ostatniRok.SelectNodes("Beneficjent");
                    if (benNodes.Count > 0)
                    {
                        switch (benNodes.Count)
                        {
                            case 1:
                                if (obecnyOkres > 0 && obecnyOkres < 4)
                                {
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                else if (obecnyOkres > 3 && obecnyOkres < 7)
                                {
                                    XmlNode kolumna1 = benNodes[0].Clone();
                                    ostatniRok.AppendChild(kolumna1);
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                else if (obecnyOkres > 6 && obecnyOkres < 10)
                                {
                                    XmlNode kolumna1 = benNodes[0].Clone();
                                    XmlNode kolumna2 = benNodes[0].Clone();
                                    ostatniRok.AppendChild(kolumna1);
                                    ostatniRok.AppendChild(kolumna2);
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                else if (obecnyOkres > 9 && obecnyOkres < 13)
                                {
                                    XmlNode kolumna1 = benNodes[0].Clone();
                                    XmlNode kolumna2 = benNodes[0].Clone();
                                    XmlNode kolumna3 = benNodes[0].Clone();
                                    ostatniRok.AppendChild(kolumna1);
                                    ostatniRok.AppendChild(kolumna2);
                                    ostatniRok.AppendChild(kolumna3);
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                break;
                            // Two Beneficjent with an end in January to March: the second cell is
                            // removed, leaving one.
                            case 2:
                                if (obecnyOkres > 0 && obecnyOkres < 4)
                                {
                                    XmlNode kolumna1 = benNodes[1];
                                    ostatniRok.RemoveChild(kolumna1);
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                else if (obecnyOkres > 3 && obecnyOkres < 7)
                                {
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                else if (obecnyOkres > 6 && obecnyOkres < 10)
                                {
                                    XmlNode kolumna1 = benNodes[0].Clone();
                                    ostatniRok.AppendChild(kolumna1);
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                else if (obecnyOkres > 9 && obecnyOkres < 13)
                                {
                                    XmlNode kolumna1 = benNodes[0].Clone();
                                    XmlNode kolumna2 = benNodes[0].Clone();
                                    ostatniRok.AppendChild(kolumna1);
                                    ostatniRok.AppendChild(kolumna2);
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                break;
                            // Three Beneficjent with an end in October to December: one clone of
                            // the first cell is appended, making four.
                            case 3:
                                if (obecnyOkres > 0 && obecnyOkres < 4)
                                {
                                    XmlNode kolumna1 = benNodes[1];
                                    XmlNode kolumna2 = benNodes[2];
                                    ostatniRok.RemoveChild(kolumna1);
                                    ostatniRok.RemoveChild(kolumna2);
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                else if (obecnyOkres > 3 && obecnyOkres < 7)
                                {
                                    XmlNode kolumna1 = benNodes[2];
                                    ostatniRok.RemoveChild(kolumna1);
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                else if (obecnyOkres > 6 && obecnyOkres < 10)
                                {
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                else if (obecnyOkres > 9 && obecnyOkres < 13)
                                {
                                    XmlNode kolumna1 = benNodes[0].Clone();
                                    ostatniRok.AppendChild(kolumna1);
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                break;
                            // Four Beneficjent with an end in May: the third and fourth cells are
                            // removed, leaving two.
                            case 4:
                                if (obecnyOkres > 0 && obecnyOkres < 4)
                                {
                                    XmlNode kolumna1 = benNodes[1];
                                    XmlNode kolumna2 = benNodes[2];
                                    XmlNode kolumna3 = benNodes[3];
                                    ostatniRok.RemoveChild(kolumna1);
                                    ostatniRok.RemoveChild(kolumna2);
                                    ostatniRok.RemoveChild(kolumna3);
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                else if (obecnyOkres > 3 && obecnyOkres < 7)
                                {
                                    XmlNode kolumna1 = benNodes[2];
                                    XmlNode kolumna2 = benNodes[3];
                                    ostatniRok.RemoveChild(kolumna1);
                                    ostatniRok.RemoveChild(kolumna2);
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                else if (obecnyOkres > 6 && obecnyOkres < 10)
                                {
                                    XmlNode kolumna1 = benNodes[3];
                                    ostatniRok.RemoveChild(kolumna1);
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                else if (obecnyOkres > 9 && obecnyOkres < 13)
                                {
                                    ostatniRok.SetAttribute("colspan", "1");
                                }
                                break;
                        }
                    }
                }
                if (nrEtapuHarmonogramu == 1)
                {
                    //wstawianie "I" i "--" pierwszego roku w drugim etapie
                    XmlNodeList etapyNaglowka = etapHarmonogramu.SelectNodes("Etap");
                    XmlElement rokNaglowka = (XmlElement)etapyNaglowka[1].SelectNodes("Rok")[etapyNaglowka[1].SelectNodes("Rok").Count - 1];
                    XmlNodeList kwartalyNaglowka = etapyNaglowka[2].SelectNodes("Rok")[etapyNaglowka[2].SelectNodes("Rok").Count - 1].SelectNodes("Okres");
                    XmlNodeList miesiaceNaglowka = etapyNaglowka[3].SelectNodes("Rok")[etapyNaglowka[3].SelectNodes("Rok").Count - 1].SelectNodes("Okres");
                    if (obecnyOkres > 0 && obecnyOkres < 4)
                    {
                        rokNaglowka.SetAttribute("colspan", "1");
                        ((XmlElement)kwartalyNaglowka[0]).SetAttribute("val", "I");
                        ((XmlElement)miesiaceNaglowka[0]).SetAttribute("val", "-");
                    }
                    else if (obecnyOkres > 3 && obecnyOkres < 7)
                    {
                        rokNaglowka.SetAttribute("colspan", "2");
                        ((XmlElement)kwartalyNaglowka[0]).SetAttribute("val", "I");
                        ((XmlElement)miesiaceNaglowka[0]).SetAttribute("val", "-");
                        ((XmlElement)kwartalyNaglowka[1]).SetAttribute("val", "II");
                        ((XmlElement)miesiaceNaglowka[1]).SetAttribute("val", "-");
                    }
                    else if (obecnyOkres > 6 && obecnyOkres < 10)
                    {
                        rokNaglowka.SetAttribute("colspan", "3");
                        ((XmlElement)kwartalyNaglowka[0]).SetAttribute("val", "I");
                        ((XmlElement)miesiaceNaglowka[0]).SetAttribute("val", "-");
                        ((XmlElement)kwartalyNaglowka[1]).SetAttribute("val", "II");
                        ((XmlElement)miesiaceNaglowka[1]).SetAttribute("val", "-");
                        ((XmlElement)kwartalyNaglowka[2]).SetAttribute("val", "III");
                        ((XmlElement)miesiaceNaglowka[2]).SetAttribute("val", "-");
                    }
                    else if (obecnyOkres > 9 && obecnyOkres < 13)
                    {
                        rokNaglowka.SetAttribute("colspan", "4");
                        ((XmlElement)kwartalyNaglowka[0]).SetAttribute("val", "I");
                        ((XmlElement)miesiaceNaglowka[0]).SetAttribute("val", "-");
                        ((XmlElement)kwartalyNaglowka[1]).SetAttribute("val", "II");
                        ((XmlElement)miesiaceNaglowka[1]).SetAttribute("val", "-");
                        ((XmlElement)kwartalyNaglowka[2]).SetAttribute("val", "III");
                        ((XmlElement)miesiaceNaglowka[2]).SetAttribute("val", "-");
                        ((XmlElement)kwartalyNaglowka[3]).SetAttribute("val", "IV");
                        ((XmlElement)miesiaceNaglowka[3]).SetAttribute("val", "-");
                    }
                }
                nrEtapuHarmonogramu++;
            }

            // The shorten path stops here, so the break marking at the end of the method is not
            // applied to it.
            return;
        }


        // Extend path: the start is unchanged and the end moved later. _ileLat is the number of
        // whole years to append. For example, a Last end in June 2021 and a new end in March 2023
        // give 2, and obecnyOkres, here 3, later refits the new last year.
        if (dataRealizacjiOd == dataRealizacjiZrealizowanegoOd && dataRealizacjiDo > dataRealizacjiZrealizowanegoDo)
        {
            int _ileLat = dataRealizacjiDo.Year - dataRealizacjiZrealizowanegoDo.Year;
            int obecnyOkres = dataRealizacjiDo.Month;

            // When at least one year is added, the old last year is no longer the last. Every
            // Etap's last Rok is therefore widened back to four Okres and four Beneficjent before
            // new years are appended. With _ileLat 0 (the end moved later within the same year),
            // this step and the appending are skipped, and only the refit below widens the last
            // year.
            if (_ileLat > 0)
            {
                // sprawdzanie ostatniego roku czy aby wszystko OK
                XmlNodeList etapNodes = docXML.DocumentElement.SelectNodes("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu");
                foreach (XmlNode etapHarmonogramu in etapNodes)
                {
                    // Every Etap is padded here, including the first Etap of the second
                    // EtapHarmonogramu.
                    XmlNodeList etapNodes1 = etapHarmonogramu.SelectNodes("Etap");
                    foreach (XmlNode etap in etapNodes1)
                    {
                        XmlNodeList rokNodes = etap.SelectNodes("Rok");
                        // The padding works on the last Rok, which is the year that was last
                        // before the extension.
                        XmlElement ostatniRok = (XmlElement)rokNodes[rokNodes.Count - 1];
                        XmlNodeList okresNodes = ostatniRok.SelectNodes("Okres");
                        XmlNodeList benNodes = ostatniRok.SelectNodes("Beneficjent");
                        // Missing cells are made up by cloning the first one: one Okres gets three
                        // clones, two get two and three get one. A row with four Okres, or with
                        // none, is left alone.
                        if (okresNodes.Count > 0 && okresNodes.Count < 4)
                        {
                            switch (okresNodes.Count)
                            {
                                case 1:
                                    XmlElement e = (XmlElement)okresNodes[0].Clone();
                                    XmlElement e1 = (XmlElement)okresNodes[0].Clone();
                                    XmlElement e2 = (XmlElement)okresNodes[0].Clone();
                                    ostatniRok.AppendChild(e);
                                    ostatniRok.AppendChild(e1);
                                    ostatniRok.AppendChild(e2);
                                    break;
                                case 2:
                                    XmlElement e3 = (XmlElement)okresNodes[0].Clone();
                                    XmlElement e31 = (XmlElement)okresNodes[0].Clone();
                                    ostatniRok.AppendChild(e3);
                                    ostatniRok.AppendChild(e31);
                                    break;
                                case 3:
                                    XmlElement e13 = (XmlElement)okresNodes[0].Clone();
                                    ostatniRok.AppendChild(e13);
                                    break;
                            }
                        }
                        // Beneficjent cells are padded to four in the same way.
                        if (benNodes.Count > 0 && benNodes.Count < 4)
                        {
                            switch (benNodes.Count)
                            {
                                case 1:
                                    XmlElement e4 = (XmlElement)benNodes[0].Clone();
                                    XmlElement e41 = (XmlElement)benNodes[0].Clone();
                                    XmlElement e42 = (XmlElement)benNodes[0].Clone();
                                    ostatniRok.AppendChild(e4);
                                    ostatniRok.AppendChild(e41);
                                    ostatniRok.AppendChild(e42);
                                    break;
                                case 2:
                                    XmlElement e43 = (XmlElement)benNodes[0].Clone();
                                    XmlElement e44 = (XmlElement)benNodes[0].Clone();
                                    ostatniRok.AppendChild(e43);
                                    ostatniRok.AppendChild(e44);
                                    break;
                                case 3:
                                    XmlElement e45 = (XmlElement)benNodes[0].Clone();
                                    ostatniRok.AppendChild(e45);
                                    break;
                            }
                        }
                    }
                }

                //wstawianie "I" i "--" pierwszego roku w drugim etapie
                XmlElement harmEtap = (XmlElement)etapNodes[1];
                XmlNodeList etapyNaglowka = harmEtap.SelectNodes("Etap");
                XmlElement rokNaglowka = (XmlElement)etapyNaglowka[1].SelectNodes("Rok")[etapyNaglowka[1].SelectNodes("Rok").Count - 1];
                XmlNodeList kwartalyNaglowka = etapyNaglowka[2].SelectNodes("Rok")[etapyNaglowka[2].SelectNodes("Rok").Count - 1].SelectNodes("Okres");
                XmlNodeList miesiaceNaglowka = etapyNaglowka[3].SelectNodes("Rok")[etapyNaglowka[3].SelectNodes("Rok").Count - 1].SelectNodes("Okres");
                rokNaglowka.SetAttribute("colspan", "4");
                ((XmlElement)kwartalyNaglowka[0]).SetAttribute("val", "I");
                ((XmlElement)miesiaceNaglowka[0]).SetAttribute("val", "-");
                ((XmlElement)kwartalyNaglowka[1]).SetAttribute("val", "II");
                ((XmlElement)miesiaceNaglowka[1]).SetAttribute("val", "-");
                ((XmlElement)kwartalyNaglowka[2]).SetAttribute("val", "III");
                ((XmlElement)miesiaceNaglowka[2]).SetAttribute("val", "-");
                ((XmlElement)kwartalyNaglowka[3]).SetAttribute("val", "IV");
                ((XmlElement)miesiaceNaglowka[3]).SetAttribute("val", "-");

            }

            // Runs one pass per added year. Each pass selects the EtapHarmonogramu again and
            // appends one Rok to each Etap the counters select, so after two passes those Etap
            // have two more years.
            for (int k = 1; k < _ileLat + 1; k++)
            {
                // dodanie nowego "roku" do XML
                XmlNodeList etapNodes3 = docXML.DocumentElement.SelectNodes("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu");
                // nrEtapuHarmonogramu restarts at 0 on every pass, so the second EtapHarmonogramu
                // is recognised by its position each time.
                int nrEtapuHarmonogramu = 0;
                foreach (XmlNode etapHarmonogramu in etapNodes3)
                {
                    int nrPrzetwarzanegoEtapu = 0;
                    XmlNodeList etapNodes1 = etapHarmonogramu.SelectNodes("Etap");
                    //klonuje jedynie pierwszy okres ze wszystkich etapow (na celach modyfikowalności) 
                    int nrEtapu = 0;
                    // In the second EtapHarmonogramu nrEtapu starts at 0, so its first Etap gets no
                    // new Rok and nrPrzetwarzanegoEtapu 0 points at its second Etap. Every other
                    // EtapHarmonogramu extends all its Etap.
                    if (nrEtapuHarmonogramu != 1)
                    {
                        nrEtapu = 1;
                    }
                    foreach (XmlNode etap in etapNodes1)
                    {
                        if (nrEtapu != 0)
                        {
                            // Every new year is a copy of the Etap's first Rok, since
                            // SelectSingleNode returns the first match. Child cells marked break
                            // "3" in that copy are reset to "0".
                            XmlElement rokNew = (XmlElement)etap.SelectSingleNode("Rok").Clone();
                            // The reset walks only the copy's direct children; deeper nodes keep
                            // their break values.
                            foreach (XmlNode node1 in rokNew.ChildNodes)
                            {
                                XmlElement attr = (XmlElement)node1;
                                if (attr.GetAttribute("break") == "3")
                                {
                                    attr.SetAttribute("break", "0");
                                }
                            }
                            //zmieniac atrybut "val" dla kolejnych lat
                            if (nrPrzetwarzanegoEtapu == 0 && nrEtapuHarmonogramu == 1)
                            {
                                // Only Etap[1] of the second EtapHarmonogramu gets a year label:
                                // the Last end year plus k. With a Last end in 2021 the passes
                                // write 2022 and then 2023. Other copies keep whatever val the
                                // first Rok had.
                                int d = dataRealizacjiZrealizowanegoDo.Year + k;
                                rokNew.SetAttribute("val", d.ToString());
                            }
                            // A break of "1" on the Etap is copied onto the new Rok. Otherwise the
                            // Rok keeps the break it took over from the first Rok.
                            if (((XmlElement)etap).GetAttribute("break") == "1")
                            {
                                rokNew.SetAttribute("break", "1");
                            }
                            // The Rok list is selected again on every pass, and przed is its
                            // current last entry. The new year therefore goes after the one
                            // appended in the previous pass, and the years stay in order.
                            XmlNodeList trzebaPrzesunac = etap.SelectNodes("Rok");
                            XmlNode przed = trzebaPrzesunac[trzebaPrzesunac.Count - 1];
                            etap.InsertAfter(rokNew, przed);
                            nrPrzetwarzanegoEtapu++;
                        }
                        nrEtapu++;
                    }
                    nrEtapuHarmonogramu++;
                }
            }

            // Final refit of the extend path. The last Rok of every Etap in every
            // EtapHarmonogramu, including the first Etap of the second one, is brought to the end
            // quarter's count of Okres and Beneficjent, using the same grow-or-shrink cases as the
            // shorten path.
            XmlNodeList etapNodes5 = docXML.DocumentElement.SelectNodes("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu");
            int iter = 0;
            // iter counts EtapHarmonogramu, so the header update further down applies only to the
            // second one.
            foreach (XmlNode nd in etapNodes5)
            {
                XmlNodeList etap = nd.SelectNodes("Etap");
                foreach (XmlNode etp in etap)
                {
                    XmlNodeList rokNodes = etp.SelectNodes("Rok");
                    // Etap without any Rok are skipped.
                    if (rokNodes.Count > 0)
                    {
                        XmlNodeList oiNodes = rokNodes[rokNodes.Count - 1].SelectNodes("Okres");
                        XmlElement ostatniRok = (XmlElement)rokNodes[rokNodes.Count - 1];
                        if (oiNodes.Count > 0)
                        {
                            // Example: a new last year copied with four Okres and an end in March
                            // drops Okres[1] to Okres[3]. An end in August with one Okres appends
                            // two clones.
                            switch (oiNodes.Count)
                            {
                                case 1:
                                    if (obecnyOkres > 0 && obecnyOkres < 4)
                                    {
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    else if (obecnyOkres > 3 && obecnyOkres < 7)
                                    {
                                        XmlNode kolumna1 = oiNodes[0].Clone();
                                        ostatniRok.AppendChild(kolumna1);
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    else if (obecnyOkres > 6 && obecnyOkres < 10)
                                    {
                                        XmlNode kolumna1 = oiNodes[0].Clone();
                                        XmlNode kolumna2 = oiNodes[0].Clone();
                                        ostatniRok.AppendChild(kolumna1);
                                        ostatniRok.AppendChild(kolumna2);
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    else if (obecnyOkres > 9 && obecnyOkres < 13)
                                    {
                                        XmlNode kolumna1 = oiNodes[0].Clone();
                                        XmlNode kolumna2 = oiNodes[0].Clone();
                                        XmlNode kolumna3 = oiNodes[0].Clone();
                                        ostatniRok.AppendChild(kolumna1);
                                        ostatniRok.AppendChild(kolumna2);
                                        ostatniRok.AppendChild(kolumna3);
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    break;
                                // Two Okres with an end in May or June already match, so only
                                // colspan 1 is set.
                                case 2:

                                    if (obecnyOkres > 0 && obecnyOkres < 4)
                                    {
                                        XmlNode kolumna1 = oiNodes[1];
                                        ostatniRok.RemoveChild(kolumna1);
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    else if (obecnyOkres > 3 && obecnyOkres < 7)
                                    {
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    else if (obecnyOkres > 6 && obecnyOkres < 10)
                                    {
                                        XmlNode kolumna1 = oiNodes[0].Clone();
                                        ostatniRok.AppendChild(kolumna1);
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    else if (obecnyOkres > 9 && obecnyOkres < 13)
                                    {
                                        XmlNode kolumna1 = oiNodes[0].Clone();
                                        XmlNode kolumna2 = oiNodes[0].Clone();
                                        ostatniRok.AppendChild(kolumna1);
                                        ostatniRok.AppendChild(kolumna2);
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    break;
                                // Three Okres with an end in October to December: one clone of the
                                // first cell is added.
                                case 3:

                                    if (obecnyOkres > 0 && obecnyOkres < 4)
                                    {
                                        XmlNode kolumna1 = oiNodes[1];
                                        XmlNode kolumna2 = oiNodes[2];
                                        ostatniRok.RemoveChild(kolumna1);
                                        ostatniRok.RemoveChild(kolumna2);
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    else if (obecnyOkres > 3 && obecnyOkres < 7)
                                    {
                                        XmlNode kolumna1 = oiNodes[2];
                                        ostatniRok.RemoveChild(kolumna1);
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    else if (obecnyOkres > 6 && obecnyOkres < 10)
                                    {
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    else if (obecnyOkres > 9 && obecnyOkres < 13)
                                    {
                                        XmlNode kolumna1 = oiNodes[0].Clone();
                                        ostatniRok.AppendChild(kolumna1);
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    break;
                                // A full year with an end in July to September drops only the
                                // fourth cell.
                                case 4:

                                    if (obecnyOkres > 0 && obecnyOkres < 4)
                                    {
                                        XmlNode kolumna1 = oiNodes[1];
                                        XmlNode kolumna2 = oiNodes[2];
                                        XmlNode kolumna3 = oiNodes[3];
                                        ostatniRok.RemoveChild(kolumna1);
                                        ostatniRok.RemoveChild(kolumna2);
                                        ostatniRok.RemoveChild(kolumna3);
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    else if (obecnyOkres > 3 && obecnyOkres < 7)
                                    {
                                        XmlNode kolumna1 = oiNodes[2];
                                        XmlNode kolumna2 = oiNodes[3];
                                        ostatniRok.RemoveChild(kolumna1);
                                        ostatniRok.RemoveChild(kolumna2);
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    else if (obecnyOkres > 6 && obecnyOkres < 10)
                                    {
                                        XmlNode kolumna1 = oiNodes[3];
                                        ostatniRok.RemoveChild(kolumna1);
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    else if (obecnyOkres > 9 && obecnyOkres < 13)
                                    {
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    break;
                            }

                        }
                        // Beneficjent cells of the same last year get the same target count.
                        XmlNodeList benNodes = rokNodes[rokNodes.Count - 1].SelectNodes("Beneficjent");
                        if (benNodes.Count > 0)
                        {
                            switch (benNodes.Count)
                            {
                                // One Beneficjent with an end in December gets three clones,
                                // giving four.
                                case 1:
                                    if (obecnyOkres > 0 && obecnyOkres < 4)
                                    {
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    else if (obecnyOkres > 3 && obecnyOkres < 7)
                                    {
                                        XmlNode kolumna1 = benNodes[0].Clone();
                                        ostatniRok.AppendChild(kolumna1);
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    else if (obecnyOkres > 6 && obecnyOkres < 10)
                                    {
                                        XmlNode kolumna1 = benNodes[0].Clone();
                                        XmlNode kolumna2 = benNodes[0].Clone();
                                        ostatniRok.AppendChild(kolumna1);
                                        ostatniRok.AppendChild(kolumna2);
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    else if (obecnyOkres > 9 && obecnyOkres < 13)
                                    {
                                        XmlNode kolumna1 = benNodes[0].Clone();
                                        XmlNode kolumna2 = benNodes[0].Clone();
                                        XmlNode kolumna3 = benNodes[0].Clone();
                                        ostatniRok.AppendChild(kolumna1);
                                        ostatniRok.AppendChild(kolumna2);
                                        ostatniRok.AppendChild(kolumna3);
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    break;
                                case 2:
                                    if (obecnyOkres > 0 && obecnyOkres < 4)
                                    {
                                        XmlNode kolumna1 = benNodes[1];
                                        ostatniRok.RemoveChild(kolumna1);
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    else if (obecnyOkres > 3 && obecnyOkres < 7)
                                    {
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    else if (obecnyOkres > 6 && obecnyOkres < 10)
                                    {
                                        XmlNode kolumna1 = benNodes[0].Clone();
                                        ostatniRok.AppendChild(kolumna1);
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    else if (obecnyOkres > 9 && obecnyOkres < 13)
                                    {
                                        XmlNode kolumna1 = benNodes[0].Clone();
                                        XmlNode kolumna2 = benNodes[0].Clone();
                                        ostatniRok.AppendChild(kolumna1);
                                        ostatniRok.AppendChild(kolumna2);
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    break;
                                case 3:
                                    if (obecnyOkres > 0 && obecnyOkres < 4)
                                    {
                                        XmlNode kolumna1 = benNodes[1];
                                        XmlNode kolumna2 = benNodes[2];
                                        ostatniRok.RemoveChild(kolumna1);
                                        ostatniRok.RemoveChild(kolumna2);
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    else if (obecnyOkres > 3 && obecnyOkres < 7)
                                    {
                                        XmlNode kolumna1 = benNodes[2];
                                        ostatniRok.RemoveChild(kolumna1);
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    else if (obecnyOkres > 6 && obecnyOkres < 10)
                                    {
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    else if (obecnyOkres > 9 && obecnyOkres < 13)
                                    {
                                        XmlNode kolumna1 = benNodes[0].Clone();
                                        ostatniRok.AppendChild(kolumna1);
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    break;
                                case 4:
                                    if (obecnyOkres > 0 && obecnyOkres < 4)
                                    {
                                        XmlNode kolumna1 = benNodes[1];
                                        XmlNode kolumna2 = benNodes[2];
                                        XmlNode kolumna3 = benNodes[3];
                                        ostatniRok.RemoveChild(kolumna1);
                                        ostatniRok.RemoveChild(kolumna2);
                                        ostatniRok.RemoveChild(kolumna3);
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    else if (obecnyOkres > 3 && obecnyOkres < 7)
                                    {
                                        XmlNode kolumna1 = benNodes[2];
                                        XmlNode kolumna2 = benNodes[3];
                                        ostatniRok.RemoveChild(kolumna1);
                                        ostatniRok.RemoveChild(kolumna2);
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    else if (obecnyOkres > 6 && obecnyOkres < 10)
                                    {
                                        XmlNode kolumna1 = benNodes[3];
                                        ostatniRok.RemoveChild(kolumna1);
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    else if (obecnyOkres > 9 && obecnyOkres < 13)
                                    {
                                        ostatniRok.SetAttribute("colspan", "1");
                                    }
                                    break;
                            }
                        }
                    }
                }
                if (iter == 1)
                {
                    //wstawianie "I" i "--" nowo dodanei w drugim etapie
                    XmlNodeList etapyNaglowka = nd.SelectNodes("Etap");

                    // The header rows are the last Rok of Etap[1], Etap[2] and Etap[3] of the
                    // second EtapHarmonogramu. After the refit above, each holds as many Okres as
                    // the labels written here.
                    XmlElement rokNaglowka = (XmlElement)etapyNaglowka[1].SelectNodes("Rok")[etapyNaglowka[1].SelectNodes("Rok").Count - 1];
                    XmlNodeList kwartalyNaglowka = etapyNaglowka[2].SelectNodes("Rok")[etapyNaglowka[2].SelectNodes("Rok").Count - 1].SelectNodes("Okres");
                    XmlNodeList miesiaceNaglowka = etapyNaglowka[3].SelectNodes("Rok")[etapyNaglowka[3].SelectNodes("Rok").Count - 1].SelectNodes("Okres");
                    // An end in September gives colspan 3 and labels I, II and III.
                    if (obecnyOkres > 0 && obecnyOkres < 4)
                    {
                        rokNaglowka.SetAttribute("colspan", "1");
                        ((XmlElement)kwartalyNaglowka[0]).SetAttribute("val", "I");
                        ((XmlElement)miesiaceNaglowka[0]).SetAttribute("val", "-");
                    }
                    else if (obecnyOkres > 3 && obecnyOkres < 7)
                    {
                        rokNaglowka.SetAttribute("colspan", "2");
                        ((XmlElement)kwartalyNaglowka[0]).SetAttribute("val", "I");
                        ((XmlElement)miesiaceNaglowka[0]).SetAttribute("val", "-");
                        ((XmlElement)kwartalyNaglowka[1]).SetAttribute("val", "II");
                        ((XmlElement)miesiaceNaglowka[1]).SetAttribute("val", "-");
                    }
                    else if (obecnyOkres > 6 && obecnyOkres < 10)
                    {
                        rokNaglowka.SetAttribute("colspan", "3");
                        ((XmlElement)kwartalyNaglowka[0]).SetAttribute("val", "I");
                        ((XmlElement)miesiaceNaglowka[0]).SetAttribute("val", "-");
                        ((XmlElement)kwartalyNaglowka[1]).SetAttribute("val", "II");
                        ((XmlElement)miesiaceNaglowka[1]).SetAttribute("val", "-");
                        ((XmlElement)kwartalyNaglowka[2]).SetAttribute("val", "III");
                        ((XmlElement)miesiaceNaglowka[2]).SetAttribute("val", "-");
                    }
                    else if (obecnyOkres > 9 && obecnyOkres < 13)
                    {
                        rokNaglowka.SetAttribute("colspan", "4");
                        ((XmlElement)kwartalyNaglowka[0]).SetAttribute("val", "I");
                        ((XmlElement)miesiaceNaglowka[0]).SetAttribute("val", "-");
                        ((XmlElement)kwartalyNaglowka[1]).SetAttribute("val", "II");
                        ((XmlElement)miesiaceNaglowka[1]).SetAttribute("val", "-");
                        ((XmlElement)kwartalyNaglowka[2]).SetAttribute("val", "III");
                        ((XmlElement)miesiaceNaglowka[2]).SetAttribute("val", "-");
                        ((XmlElement)kwartalyNaglowka[3]).SetAttribute("val", "IV");
                        ((XmlElement)miesiaceNaglowka[3]).SetAttribute("val", "-");
                    }
                }
                iter++;
            }

            // Every Okres and Beneficjent in the first EtapHarmonogramu gets break "1" unless it
            // holds "3". etapyHarmonogramu still points at live nodes here, since this branch replaces
            // no EtapHarmonogramu.
            XmlNode harmEtap1 = etapyHarmonogramu[0];
            XmlNodeList okresy = harmEtap1.SelectNodes("Etap/Rok/Okres");
            foreach (XmlNode komorka in okresy)
            {
                XmlElement brakAdd = (XmlElement)komorka;
                if (brakAdd.GetAttribute("break") != "3")
                {
                    brakAdd.SetAttribute("break", "1");
                }
            }
            XmlNodeList beneficjenci = harmEtap1.SelectNodes("Etap/Rok/Beneficjent");
            foreach (XmlNode komorka in beneficjenci)
            {
                XmlElement brakAdd = (XmlElement)komorka;
                if (brakAdd.GetAttribute("break") != "3")
                {
                    brakAdd.SetAttribute("break", "1");
                }
            }
            // Returning here keeps the rebuild below from running on the extended grid.
            return;
        }

        // teraz dane modyfikowane
        foreach (XmlNode etapHarmonogramu in etapyHarmonogramu)
        {
            XmlNodeList etapNodes = etapHarmonogramu.SelectNodes("Etap");
            foreach (XmlNode etap in etapNodes)
            {
                XmlNodeList rokNodes = etap.SelectNodes("Rok");
                int rokCount = rokNodes.Count;
                for (int x = rokCount; x > 2; x--)
                {
                    etap.RemoveChild(rokNodes[x - 1]);
                }
            }
        }
        // This case handles a period of at most twelve months, whose schedule was reset from the
        // template above. ileLat is 1 or 2 here.
        if (rok > 0 && rok < 13)
        {
            // Pass w = 0 rewrites Rok[1] of each processed Etap, and later passes append copies of
            // Rok[0]. The counters work as in the extend path, so the first Etap of the second
            // EtapHarmonogramu is not touched, and counting there starts at Etap[1].
            for (int w = 0; w < ileLat; w++)
            {
                // dla każdego roku z pętli
                XmlNodeList etapNodes3 = docXML.DocumentElement.SelectNodes("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu");
                int nrEtapuHarmonogramu = 0;
                foreach (XmlNode etapHarmonogramu in etapNodes3)
                {
                    // Counters restart for every EtapHarmonogramu on every pass.
                    int nrPrzetwarzanegoEtapu = 0;
                    XmlNodeList etapNodes1 = etapHarmonogramu.SelectNodes("Etap");
                    //klonuje jedynie pierwszy okres ze wszystkich etapow (na celach modyfikowalności) 
                    int nrEtapu = 0;
                    if (nrEtapuHarmonogramu != 1)
                    {
                        nrEtapu = 1;
                    }
                    foreach (XmlNode etap in etapNodes1)
                    {
                        if (nrEtapu != 0)
                        {
                            if (w == 0)
                            {
                                // drugiRok, the second Rok, has to exist. The trimming above left
                                // at most two, so the template is expected to supply both.
                                XmlElement drugiRok = (XmlElement)etap.SelectNodes("Rok")[1];
                                if (nrPrzetwarzanegoEtapu == 0 && nrEtapuHarmonogramu == 1)
                                {
                                    // The label of the first project year spans both years when
                                    // the period crosses a year boundary: November 2020 to March
                                    // 2021 gives "2020/2021". A period within one year gets just
                                    // "2020".
                                    if (dataRealizacjiOd.Year != dataRealizacjiDo.Year)
                                    {
                                        int s = dataRealizacjiOd.Year + w;
                                        int s1 = dataRealizacjiOd.Year + w + 1;
                                        drugiRok.SetAttribute("val", s.ToString() + "/" + s1.ToString());
                                    }
                                    else
                                    {
                                        int s = dataRealizacjiOd.Year + w;
                                        drugiRok.SetAttribute("val", s.ToString());
                                    }
                                }
                                else
                                {
                                    if (nrPrzetwarzanegoEtapu == 1 && nrEtapuHarmonogramu == 1)
                                    {
                                        // Etap[2] of the second EtapHarmonogramu gets "-" in its
                                        // first four Okres, so it needs at least four.
                                        XmlNodeList okresy = drugiRok.SelectNodes("Okres");
                                        ((XmlElement)okresy[0]).SetAttribute("val", "-");
                                        ((XmlElement)okresy[1]).SetAttribute("val", "-");
                                        ((XmlElement)okresy[2]).SetAttribute("val", "-");
                                        ((XmlElement)okresy[3]).SetAttribute("val", "-");
                                    }
                                    else
                                    {
                                        if (nrPrzetwarzanegoEtapu == 2 && nrEtapuHarmonogramu == 1)
                                        {
                                            // Etap[3] of the second EtapHarmonogramu gets month
                                            // numbers, starting from the start month and wrapping
                                            // past 12. A start in November writes 11, 12, 1, 2 and
                                            // so on.
                                            XmlNodeList miesiace = drugiRok.SelectNodes("Okres");
                                            //data rozpoczecia projektu
                                            int iterator_1 = 0;
                                            // _rok keeps counting past 12, and values above 12 are
                                            // written minus 12, so 13 becomes 1.
                                            int _rok = month;
                                            foreach (XmlNode dateHelper in miesiace)
                                            {
                                                // At most twelve cells are written; any later cells
                                                // keep their old values.
                                                if (iterator_1 == 12) break;
                                                if (_rok > 12)
                                                {
                                                    int _tempDate = _rok - 12;
                                                    ((XmlElement)dateHelper).SetAttribute("val", _tempDate.ToString());
                                                }
                                                else
                                                {
                                                    ((XmlElement)dateHelper).SetAttribute("val", _rok.ToString());
                                                }
                                                iterator_1++;
                                                _rok++;
                                            }
                                        }
                                        else
                                        {
                                            // Any other row has its first-year cells cleared.
                                            // "checked" becomes "unchecked", "unchecked" stays,
                                            // every other val is blanked, and all Beneficjent
                                            // values are emptied.
                                            XmlNodeList okresy = drugiRok.SelectNodes("Okres");
                                            foreach (XmlNode komorka in okresy)
                                            {
                                                if (((XmlElement)komorka).GetAttribute("val") == "checked")
                                                {
                                                    ((XmlElement)komorka).SetAttribute("val", "unchecked");
                                                }
                                                else
                                                {
                                                    if (((XmlElement)komorka).GetAttribute("val") != "unchecked")
                                                    {
                                                        ((XmlElement)komorka).SetAttribute("val", "");
                                                    }
                                                }
                                            }
                                            XmlNodeList beneficjenci = drugiRok.SelectNodes("Beneficjent");
                                            foreach (XmlNode komorka in beneficjenci)
                                            {
                                                ((XmlElement)komorka).SetAttribute("val", "");
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Pass w of one or more appends a copy of Rok[0] after the last
                                // Rok, with each child cell's break "3" reset to "0".
                                XmlElement rokNew = (XmlElement)etap.SelectSingleNode("Rok").Clone();
                                foreach (XmlNode node1 in rokNew.ChildNodes)
                                {
                                    XmlElement attr = (XmlElement)node1;
                                    if (attr.GetAttribute("break") == "3")
                                    {
                                        attr.SetAttribute("break", "0");
                                    }
                                }
                                //zmieniac atrybut "val" dla kolejnych lat
                                if (nrPrzetwarzanegoEtapu == 0 && nrEtapuHarmonogramu == 1)
                                {
                                    // Its label is the start year plus w: 2020 + 1 = 2021 for the
                                    // second year.
                                    int d = dataRealizacjiOd.Year + w;
                                    rokNew.SetAttribute("val", d.ToString());
                                }
                                // In this case the copy gets break "0" rather than the Etap's "1".
                                // The step after insertion also sets "0" whenever the copy's break
                                // is not "3".
                                if (((XmlElement)etap).GetAttribute("break") == "1")
                                {
                                    rokNew.SetAttribute("break", "0");
                                }
                                // The copy goes after the current last Rok, which in pass 1 is
                                // Rok[1].
                                XmlNodeList trzebaPrzesunac = etap.SelectNodes("Rok");
                                XmlNode przed = trzebaPrzesunac[trzebaPrzesunac.Count - 1];
                                etap.InsertAfter(rokNew, przed);
                                // A copy that kept break "3" from Rok[0] is left as it is.
                                // Instead, every element up to three levels below the Etap (its
                                // Rok, their cells and one more level) whose break is not "3" is
                                // set to "0". The casts assume those levels hold only elements.
                                if (rokNew.GetAttribute("break") != "3")
                                {
                                    rokNew.SetAttribute("break", "0");
                                }
                                else
                                {
                                    if (rokNew.ChildNodes != null)
                                    {
                                        // The walk goes over the Etap's children rather than the
                                        // copy's, so earlier years are reset too.
                                        foreach (XmlNode child1 in etap.ChildNodes)
                                        {
                                            if (((XmlElement)child1).GetAttribute("break") != "3")
                                            {
                                                ((XmlElement)child1).SetAttribute("break", "0");
                                            }
                                            if (((XmlElement)child1).GetAttribute("break") == "2")
                                            {
                                                ((XmlElement)child1).SetAttribute("break", "1");
                                            }
                                            foreach (XmlNode child2 in child1.ChildNodes)
                                            {
                                                if (((XmlElement)child2).GetAttribute("break") != "3")
                                                {
                                                    ((XmlElement)child2).SetAttribute("break", "0");
                                                }
                                                if (((XmlElement)child2).GetAttribute("break") == "2")
                                                {
                                                    ((XmlElement)child2).SetAttribute("break", "1");
                                                }
                                                foreach (XmlNode child3 in child2.ChildNodes)
                                                {
                                                    if (((XmlElement)child3).GetAttribute("break") != "3")
                                                    {
                                                        ((XmlElement)child3).SetAttribute("break", "0");
                                                    }
                                                    if (((XmlElement)child3).GetAttribute("break") == "2")
                                                    {
                                                        ((XmlElement)child3).SetAttribute("break", "1");
                                                    }
                                                }
                                            }
                                        }
                                        //gotowe korekty
                                    }
                                }
                            }
                            // The processed-Etap counter advances in both kinds of pass, so the
                            // label row, the "-" row and the month row are found by position each
                            // time.
                            nrPrzetwarzanegoEtapu++;
                        }
                        nrEtapu++;
                    }
                    nrEtapuHarmonogramu++;
                }
            }
            //modyfikacja liczby kolumn dla Roku na podstawie Okresow i przesuniecie A+B na "właściwy Okres"
            XmlNodeList etapNodes5 = docXML.DocumentElement.SelectNodes("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu");
            int iter = 0;
            foreach (XmlNode nd in etapNodes5)
            {
                // iter1 restarts at 0 for every EtapHarmonogramu.
                XmlNodeList etap = nd.SelectNodes("Etap");
                int iter1 = 0;
                foreach (XmlNode etp in etap)
                {
                    XmlNodeList rokNodes = etp.SelectNodes("Rok");
                    if (rokNodes.Count > 1)
                    {
                        XmlNode rokNode = rokNodes[1];
                        XmlNodeList oiNodes = rokNode.SelectNodes("Okres");
                        // Every other row keeps its first rok Okres, including Etap[0] and Etap[3]
                        // of the second EtapHarmonogramu. qw runs from 11 down to rok, so with rok
                        // 5 cells 11 to 5 go and five remain; rok 12 removes none. This expects
                        // twelve Okres. The list is read in full by Count on the first pass, so
                        // the indexes stay valid while cells are removed.
                        if (iter != 1 || iter1 != 1)
                        {
                            if (iter != 1 || iter1 != 2)
                            {
                                for (int qw = 11; qw >= rok; qw--)
                                {
                                    if (oiNodes.Count > 0)
                                    {
                                        rokNode.RemoveChild(oiNodes[qw]);
                                    }
                                }
                                // Beneficjent cells are cut to the quarters the months reach, and
                                // the last kept cell spans the leftover months. Example: rok 5
                                // removes Beneficjent[3] and Beneficjent[2] and gives
                                // Beneficjent[1] colspan 2, covering the months past the first
                                // full quarter.
                                if (rok > 0 && rok < 4)
                                {
                                    XmlNodeList benNodes = rokNode.SelectNodes("Beneficjent");
                                    if (benNodes.Count > 0)
                                    {
                                        rokNode.RemoveChild(benNodes[3]);
                                        rokNode.RemoveChild(benNodes[2]);
                                        rokNode.RemoveChild(benNodes[1]);
                                        // rok 1, 2 or 3 leaves a single Beneficjent spanning that
                                        // many months.
                                        if (rok == 1)
                                        {
                                            ((XmlElement)benNodes[0]).SetAttribute("colspan", "1");
                                        }
                                        else if (rok == 2)
                                        {
                                            ((XmlElement)benNodes[0]).SetAttribute("colspan", "2");
                                        }
                                        else if (rok == 3)
                                        {
                                            ((XmlElement)benNodes[0]).SetAttribute("colspan", "3");
                                        }
                                    }
                                }
                                else if (rok > 3 && rok < 7)
                                {
                                    // Four to six months keep two Beneficjent, and the second
                                    // spans rok - 3 months, so rok 4 gives 1.
                                    XmlNodeList benNodes = rokNode.SelectNodes("Beneficjent");
                                    if (benNodes.Count > 0)
                                    {
                                        rokNode.RemoveChild(benNodes[3]);
                                        rokNode.RemoveChild(benNodes[2]);
                                        if (rok == 4)
                                        {
                                            ((XmlElement)benNodes[1]).SetAttribute("colspan", "1");
                                        }
                                        else if (rok == 5)
                                        {
                                            ((XmlElement)benNodes[1]).SetAttribute("colspan", "2");
                                        }
                                        else if (rok == 6)
                                        {
                                            ((XmlElement)benNodes[1]).SetAttribute("colspan", "3");
                                        }
                                    }
                                }
                                else if (rok > 6 && rok < 10)
                                {
                                    // Seven to nine months keep three Beneficjent, and the third
                                    // spans rok - 6 months.
                                    XmlNodeList benNodes = rokNode.SelectNodes("Beneficjent");
                                    if (benNodes.Count > 0)
                                    {
                                        rokNode.RemoveChild(benNodes[3]);
                                        if (rok == 7)
                                        {
                                            ((XmlElement)benNodes[2]).SetAttribute("colspan", "1");
                                        }
                                        else if (rok == 8)
                                        {
                                            ((XmlElement)benNodes[2]).SetAttribute("colspan", "2");
                                        }
                                        else if (rok == 9)
                                        {
                                            ((XmlElement)benNodes[2]).SetAttribute("colspan", "3");
                                        }
                                    }
                                }
                                else if (rok > 9 && rok < 13)
                                {
                                    // Ten to twelve months keep all four cells; only the last
                                    // cell's colspan changes, to rok - 9.
                                    XmlNodeList benNodes = rokNode.SelectNodes("Beneficjent");
                                    if (benNodes.Count > 0)
                                    {
                                        if (rok == 10)
                                        {
                                            ((XmlElement)benNodes[3]).SetAttribute("colspan", "1");
                                        }
                                        else if (rok == 11)
                                        {
                                            ((XmlElement)benNodes[3]).SetAttribute("colspan", "2");
                                        }
                                        else if (rok == 12)
                                        {
                                            ((XmlElement)benNodes[3]).SetAttribute("colspan", "3");
                                        }
                                    }
                                }
                                // The row counter is advanced here because continue skips the
                                // increment at the bottom of the loop.
                                iter1++;
                                continue;
                            }
                        }
                        // The two rows skipped above are handled by quarter: rok 1-3 keeps one
                        // Okres, 4-6 two, 7-9 three and 10-12 four. In Etap[2] the last kept Okres
                        // spans the months of the final quarter, and Etap[1]'s Rok takes colspan
                        // rok. Example: rok 5 removes Okres[3] and Okres[2], gives Okres[1]
                        // colspan 2 and gives the Rok colspan 5.
                        if (rok > 0 && rok < 4)
                        {
                            XmlNodeList oiNodes1 = rokNode.SelectNodes("Okres");
                            if (oiNodes1.Count > 0)
                            {
                                // These rows hold four Okres, one per quarter. rok 1-3 keeps only
                                // the first.
                                rokNode.RemoveChild(oiNodes1[3]);
                                rokNode.RemoveChild(oiNodes1[2]);
                                rokNode.RemoveChild(oiNodes1[1]);
                                if (iter == 1 && iter1 == 2)
                                {
                                    if (rok == 1)
                                    {
                                        ((XmlElement)oiNodes1[0]).SetAttribute("colspan", "1");
                                    }
                                    else if (rok == 2)
                                    {
                                        ((XmlElement)oiNodes1[0]).SetAttribute("colspan", "2");
                                    }
                                    else if (rok == 3)
                                    {
                                        ((XmlElement)oiNodes1[0]).SetAttribute("colspan", "3");
                                    }
                                }
                            }

                            if (iter == 1 && iter1 == 1)
                            {
                                ((XmlElement)rokNode).SetAttribute("colspan", rok.ToString());
                            }
                        }
                        else if (rok > 3 && rok < 7)
                        {
                            // Four to six months keep two quarter cells, and Etap[2]'s second cell
                            // spans rok - 3 months.
                            XmlNodeList oiNodes2 = rokNode.SelectNodes("Okres");
                            if (oiNodes2.Count > 0)
                            {
                                rokNode.RemoveChild(oiNodes2[3]);
                                rokNode.RemoveChild(oiNodes2[2]);
                                if (iter == 1 && iter1 == 2)
                                {
                                    if (rok == 4)
                                    {
                                        ((XmlElement)oiNodes2[1]).SetAttribute("colspan", "1");
                                    }
                                    else if (rok == 5)
                                    {
                                        ((XmlElement)oiNodes2[1]).SetAttribute("colspan", "2");
                                    }
                                    else if (rok == 6)
                                    {
                                        ((XmlElement)oiNodes2[1]).SetAttribute("colspan", "3");
                                    }
                                }
                            }
                            if (iter == 1 && iter1 == 1)
                            {
                                ((XmlElement)rokNode).SetAttribute("colspan", rok.ToString());
                            }
                        }
                        else if (rok > 6 && rok < 10)
                        {
                            // Seven to nine months keep three quarter cells, and the third spans
                            // rok - 6 months.
                            XmlNodeList oiNodes3 = rokNode.SelectNodes("Okres");
                            if (oiNodes3.Count > 0)
                            {
                                rokNode.RemoveChild(oiNodes3[3]);
                                if (iter == 1 && iter1 == 2)
                                {
                                    if (rok == 7)
                                    {
                                        ((XmlElement)oiNodes3[2]).SetAttribute("colspan", "1");
                                    }
                                    else if (rok == 8)
                                    {
                                        ((XmlElement)oiNodes3[2]).SetAttribute("colspan", "2");
                                    }
                                    else if (rok == 9)
                                    {
                                        ((XmlElement)oiNodes3[2]).SetAttribute("colspan", "3");
                                    }
                                }
                            }
                            if (iter == 1 && iter1 == 1)
                            {
                                ((XmlElement)rokNode).SetAttribute("colspan", rok.ToString());
                            }
                        }
                        else if (rok > 9 && rok < 13)
                        {
                            // For ten to twelve months no Okres is removed; only the colspans
                            // change.
                            XmlNodeList oiNodes4 = rokNode.SelectNodes("Okres");
                            if (oiNodes4.Count > 0)
                            {
                                if (iter == 1 && iter1 == 2)
                                {
                                    if (rok == 10)
                                    {
                                        ((XmlElement)oiNodes4[3]).SetAttribute("colspan", "1");
                                    }
                                    else if (rok == 11)
                                    {
                                        ((XmlElement)oiNodes4[3]).SetAttribute("colspan", "2");
                                    }
                                    else if (rok == 12)
                                    {
                                        ((XmlElement)oiNodes4[3]).SetAttribute("colspan", "3");
                                    }
                                }
                            }
                            if (iter == 1 && iter1 == 1)
                            {
                                ((XmlElement)rokNode).SetAttribute("colspan", rok.ToString());
                            }
                        }
                    }
                    iter1++;
                }
                iter++;
                // This step is still inside the EtapHarmonogramu loop. Every Etap in the document
                // that now has more than two Rok loses its third one. For a two-year period this
                // removes the year appended in pass w = 1, and the block below appends the end
                // year again. Later passes find two Rok and remove nothing.
                XmlNodeList etapNodes6 = docXML.DocumentElement.SelectNodes("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu/Etap");
                foreach (XmlNode node in etapNodes6)
                {
                    XmlNodeList rokNodes1 = node.SelectNodes("Rok");
                    if (rokNodes1.Count > 2)
                    {
                        node.RemoveChild(rokNodes1[2]);
                    }
                }
            }


            // usunięcie nadmiarowego roku wynikającego z usunięcia tegoż okresu
            if (dataRealizacjiOd.Year != dataRealizacjiDo.Year)
            {

                // For a period that crosses a year boundary, each Etap gets a fresh copy of Rok[0]
                // as its end year. The copy's Okres and Beneficjent cells get break "1" in the
                // second EtapHarmonogramu and "0" elsewhere, and Etap[1] of the second one is
                // labelled with the end year.
                XmlNodeList etapNodes7 = docXML.DocumentElement.SelectNodes("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu");
                int iter2 = 0;
                foreach (XmlNode nd in etapNodes7)
                {
                    XmlNodeList etap = nd.SelectNodes("Etap");
                    int iter3 = 0;
                    foreach (XmlNode etp in etap)
                    {
                        XmlNodeList rokNodes = etp.SelectNodes("Rok");
                        XmlNode rokKoncowy = rokNodes[0].Clone();
                        // The break values set below apply only to the copy; Rok[0] keeps its own.
                        etp.AppendChild(rokKoncowy);
                        XmlNodeList okresy = rokKoncowy.SelectNodes("Okres");
                        XmlNodeList beneficjenci = rokKoncowy.SelectNodes("Beneficjent");

                        if (okresy != null && okresy.Count > 0)
                        {
                            foreach (XmlNode okres in okresy)
                            {
                                if (iter2 != 1)
                                {
                                    ((XmlElement)okres).SetAttribute("break", "0");
                                }
                                else
                                {
                                    ((XmlElement)okres).SetAttribute("break", "1");
                                }
                            }
                        }
                        if (beneficjenci != null && beneficjenci.Count > 0)
                        {
                            foreach (XmlNode beneficjent in beneficjenci)
                            {
                                if (iter2 != 1)
                                {
                                    ((XmlElement)beneficjent).SetAttribute("break", "0");
                                }
                                else
                                {
                                    ((XmlElement)beneficjent).SetAttribute("break", "1");
                                }
                            }
                        }
                        // For example, November 2020 to March 2021 labels the end year 2021.
                        if (iter3 == 1 && iter2 == 1)
                        {
                            ((XmlElement)rokKoncowy).SetAttribute("val", dataRealizacjiDo.Year.ToString());
                        }
                        // When the Etap's list shows more than two Rok, its last Rok keeps only
                        // the cell of the end quarter. End months 1-2 keep the first Okres and
                        // Beneficjent, 4-5 the second, 7-8 the third and 10-11 the fourth. Four
                        // cells are expected in each list.
                        if (rokNodes.Count > 2)
                        {
                            XmlNode rokNode = rokNodes[rokNodes.Count - 1];
                            // End months 1 and 2 keep Okres[0] and Beneficjent[0]. The header year
                            // gets colspan 1 because one quarter is left.
                            if (month2 > 0 && month2 < 3)
                            {
                                XmlNodeList oiNodes25 = rokNode.SelectNodes("Okres");
                                if (oiNodes25.Count > 0)
                                {
                                    rokNode.RemoveChild(oiNodes25[3]);
                                    rokNode.RemoveChild(oiNodes25[2]);
                                    rokNode.RemoveChild(oiNodes25[1]);
                                }
                                XmlNodeList benNodes25 = rokNode.SelectNodes("Beneficjent");
                                if (benNodes25.Count > 0)
                                {
                                    rokNode.RemoveChild(benNodes25[3]);
                                    rokNode.RemoveChild(benNodes25[2]);
                                    rokNode.RemoveChild(benNodes25[1]);
                                }
                                if (iter2 == 1 && iter3 == 1)
                                {
                                    ((XmlElement)rokNode).SetAttribute("colspan", "1");
                                }
                            }
                            else if (month2 > 3 && month2 < 6)
                            {
                                // End months 4 and 5 keep the second cell of each row.
                                XmlNodeList oiNodes25 = rokNode.SelectNodes("Okres");
                                if (oiNodes25.Count > 0)
                                {
                                    rokNode.RemoveChild(oiNodes25[3]);
                                    rokNode.RemoveChild(oiNodes25[2]);
                                    rokNode.RemoveChild(oiNodes25[0]);
                                }
                                XmlNodeList benNodes25 = rokNode.SelectNodes("Beneficjent");
                                if (benNodes25.Count > 0)
                                {
                                    rokNode.RemoveChild(benNodes25[3]);
                                    rokNode.RemoveChild(benNodes25[2]);
                                    rokNode.RemoveChild(benNodes25[0]);
                                }
                                if (iter2 == 1 && iter3 == 1)
                                {
                                    ((XmlElement)rokNode).SetAttribute("colspan", "1");
                                }
                            }
                            else if (month2 > 6 && month2 < 9)
                            {
                                // End months 7 and 8 keep the third cell of each row.
                                XmlNodeList oiNodes25 = rokNode.SelectNodes("Okres");
                                if (oiNodes25.Count > 0)
                                {
                                    rokNode.RemoveChild(oiNodes25[3]);
                                    rokNode.RemoveChild(oiNodes25[1]);
                                    rokNode.RemoveChild(oiNodes25[0]);
                                }
                                XmlNodeList benNodes25 = rokNode.SelectNodes("Beneficjent");
                                if (benNodes25.Count > 0)
                                {
                                    rokNode.RemoveChild(benNodes25[3]);
                                    rokNode.RemoveChild(benNodes25[1]);
                                    rokNode.RemoveChild(benNodes25[0]);
                                }
                                if (iter2 == 1 && iter3 == 1)
                                {
                                    ((XmlElement)rokNode).SetAttribute("colspan", "1");
                                }
                            }
                            else if (month2 > 9 && month2 < 12)
                            {
                                // End months 10 and 11 keep only the fourth cell of each row.
                                XmlNodeList oiNodes25 = rokNode.SelectNodes("Okres");
                                if (oiNodes25.Count > 0)
                                {
                                    rokNode.RemoveChild(oiNodes25[2]);
                                    rokNode.RemoveChild(oiNodes25[1]);
                                    rokNode.RemoveChild(oiNodes25[0]);
                                }
                                XmlNodeList benNodes25 = rokNode.SelectNodes("Beneficjent");
                                if (benNodes25.Count > 0)
                                {
                                    rokNode.RemoveChild(benNodes25[2]);
                                    rokNode.RemoveChild(benNodes25[1]);
                                    rokNode.RemoveChild(benNodes25[0]);
                                }
                                if (iter2 == 1 && iter3 == 1)
                                {
                                    ((XmlElement)rokNode).SetAttribute("colspan", "1");
                                }
                            }
                            else if ((month2 == 3) || (month2 == 6) || (month2 == 9) || (month2 == 12))
                            {
                                // An end month that closes a quarter (3, 6, 9 or 12) removes that
                                // last Rok entirely instead of keeping a single cell.
                                etp.RemoveChild(rokNode);
                            }
                            else if (month > month2)
                            {
                                etp.RemoveChild(rokNode);
                            }
                        }
                        iter3++;
                    }
                    iter2++;
                }
            }
        }
        else if (month == 1)
        {
            // nowy projekt rok 0, miesiac = 1 będzie lub ma
            for (int w = 0; w < ileLat; w++)
            {
                // dla każdego roku z pętli
                XmlNodeList etapNodes3 = docXML.DocumentElement.SelectNodes("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu");
                // This case handles periods longer than twelve months that start in January. Pass
                // w = 0 labels Rok[1] with the start year and numbers its month row. Each later
                // pass appends a copy of Rok[0] labelled with the start year plus w. Example:
                // January 2020 to June 2022 gives ileLat 3, so the years read 2020, 2021 and 2022.
                int nrEtapuHarmonogramu = 0;
                foreach (XmlNode etapHarmonogramu in etapNodes3)
                {
                    int nrPrzetwarzanegoEtapu = 0;
                    XmlNodeList etapNodes1 = etapHarmonogramu.SelectNodes("Etap");
                    int nrEtapu = 0;
                    if (nrEtapuHarmonogramu != 1)
                    {
                        nrEtapu = 1;
                    }
                    foreach (XmlNode etap in etapNodes1)
                    {
                        if (nrEtapu != 0)
                        {
                            if (w == 0)
                            {
                                // Rok[1] is the first project year. For a January start only its
                                // label and month row are rewritten, and no cells are cleared.
                                XmlElement drugiRok = (XmlElement)etap.SelectNodes("Rok")[1];
                                if (nrPrzetwarzanegoEtapu == 0 && nrEtapuHarmonogramu == 1)
                                {
                                    // A January start needs no two-year label, so only the start
                                    // year is written. Etap[2]'s row is not rewritten in this
                                    // case.
                                    int s = dataRealizacjiOd.Year + w;
                                    drugiRok.SetAttribute("val", s.ToString());
                                }
                                else if (nrPrzetwarzanegoEtapu == 2 && nrEtapuHarmonogramu == 1)
                                {
                                    // Month numbers run 1, 2, 3 and onward across every Okres of
                                    // Etap[3]'s first year, with no cap at twelve.
                                    XmlNodeList miesiace = drugiRok.SelectNodes("Okres");
                                    //data rozpoczecia projektu
                                    int _rok = 1;
                                    foreach (XmlNode dateHelper in miesiace)
                                    {
                                        ((XmlElement)dateHelper).SetAttribute("val", _rok.ToString());
                                        _rok++;
                                    }
                                }
                            }
                            else
                            {
                                // Later years copy Rok[0], with children marked break "3" reset to
                                // "0". Unlike the other two rebuild cases, an Etap break of "1" is
                                // carried onto the copy as "1".
                                XmlElement rokNew = (XmlElement)etap.SelectSingleNode("Rok").Clone();
                                foreach (XmlNode node1 in rokNew.ChildNodes)
                                {
                                    XmlElement attr = (XmlElement)node1;
                                    if (attr.GetAttribute("break") == "3")
                                    {
                                        attr.SetAttribute("break", "0");
                                    }
                                }
                                //zmieniac atrybut "val" dla kolejnych lat
                                if (nrPrzetwarzanegoEtapu == 0 && nrEtapuHarmonogramu == 1)
                                {
                                    int d = dataRealizacjiOd.Year + w;
                                    rokNew.SetAttribute("val", d.ToString());
                                }
                                if (((XmlElement)etap).GetAttribute("break") == "1")
                                {
                                    rokNew.SetAttribute("break", "1");
                                }
                                XmlNodeList trzebaPrzesunac = etap.SelectNodes("Rok");
                                XmlNode przed = trzebaPrzesunac[trzebaPrzesunac.Count - 1];
                                etap.InsertAfter(rokNew, przed);
                            }
                            nrPrzetwarzanegoEtapu++;
                        }
                        nrEtapu++;
                    }
                    nrEtapuHarmonogramu++;
                }
            }
            // The last year is cut after the end quarter and keeps its leading cells: end months
            // 1-3 keep one Okres and one Beneficjent, 4-6 two, 7-9 three and 10-12 all four. Only
            // Etap holding more than two Rok are touched. The header year on Etap[1] of the second
            // EtapHarmonogramu gets colspan 1, 2 or 3.
            XmlNodeList etapNodes5 = docXML.DocumentElement.SelectNodes("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu");
            int iter = 0;
            foreach (XmlNode nd in etapNodes5)
            {
                XmlNodeList etap = nd.SelectNodes("Etap");
                int iter1 = 0;
                foreach (XmlNode etp in etap)
                {
                    XmlNodeList rokNodes = etp.SelectNodes("Rok");
                    // All Etap of every EtapHarmonogramu are cut alike; only the colspan is
                    // limited to Etap[1] of the second one.
                    if (rokNodes.Count > 2)
                    {
                        XmlNode rok2 = rokNodes[rokNodes.Count - 1];
                        // An end in January to March removes Okres[1] to Okres[3] and the matching
                        // Beneficjent.
                        if (month2 > 0 && month2 < 4)
                        {
                            XmlNodeList oiNodes25 = rok2.SelectNodes("Okres");
                            if (oiNodes25.Count > 0)
                            {
                                rok2.RemoveChild(oiNodes25[3]);
                                rok2.RemoveChild(oiNodes25[2]);
                                rok2.RemoveChild(oiNodes25[1]);
                            }
                            XmlNodeList benNodes25 = rok2.SelectNodes("Beneficjent");
                            if (benNodes25.Count > 0)
                            {
                                rok2.RemoveChild(benNodes25[3]);
                                rok2.RemoveChild(benNodes25[2]);
                                rok2.RemoveChild(benNodes25[1]);
                            }
                            if (iter == 1 && iter1 == 1)
                            {
                                ((XmlElement)rok2).SetAttribute("colspan", "1");
                            }
                        }
                        else if (month2 > 3 && month2 < 7)
                        {
                            // An end in April to June keeps the first two cells of each row.
                            XmlNodeList oiNodes25 = rok2.SelectNodes("Okres");
                            if (oiNodes25.Count > 0)
                            {
                                rok2.RemoveChild(oiNodes25[3]);
                                rok2.RemoveChild(oiNodes25[2]);
                            }
                            XmlNodeList benNodes25 = rok2.SelectNodes("Beneficjent");
                            if (benNodes25.Count > 0)
                            {
                                rok2.RemoveChild(benNodes25[3]);
                                rok2.RemoveChild(benNodes25[2]);
                            }
                            if (iter == 1 && iter1 == 1)
                            {
                                ((XmlElement)rok2).SetAttribute("colspan", "2");
                            }
                        }
                        else if (month2 > 6 && month2 < 10)
                        {
                            // An end in July to September keeps the first three cells of each row.
                            XmlNodeList oiNodes25 = rok2.SelectNodes("Okres");
                            if (oiNodes25.Count > 0)
                            {
                                rok2.RemoveChild(oiNodes25[3]);
                            }
                            XmlNodeList benNodes25 = rok2.SelectNodes("Beneficjent");
                            if (benNodes25.Count > 0)
                            {
                                rok2.RemoveChild(benNodes25[3]);
                            }
                            if (iter == 1 && iter1 == 1)
                            {
                                ((XmlElement)rok2).SetAttribute("colspan", "3");
                            }
                        }
                    }
                    iter1++;
                }
                iter++;
            }
        }
        else
        {
            // This case handles periods longer than twelve months that start after January. The
            // passes work as in the twelve-month case: pass w = 0 relabels and clears Rok[1], and
            // later passes append copies of Rok[0].
            for (int w = 0; w < ileLat; w++)
            {
                // dla każdego roku z pętli
                XmlNodeList etapNodes3 = docXML.DocumentElement.SelectNodes("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu");
                int nrEtapuHarmonogramu = 0;
                foreach (XmlNode etapHarmonogramu in etapNodes3)
                {
                    int nrPrzetwarzanegoEtapu = 0;
                    XmlNodeList etapNodes1 = etapHarmonogramu.SelectNodes("Etap");
                    int nrEtapu = 0;
                    if (nrEtapuHarmonogramu != 1)
                    {
                        nrEtapu = 1;
                    }
                    foreach (XmlNode etap in etapNodes1)
                    {
                        if (nrEtapu != 0)
                        {
                            if (w == 0)
                            {
                                // As in the twelve-month case, Rok[1] has to exist after the
                                // trimming.
                                XmlElement drugiRok = (XmlElement)etap.SelectNodes("Rok")[1];
                                if (nrPrzetwarzanegoEtapu == 0 && nrEtapuHarmonogramu == 1)
                                {
                                    // With a start month after January, the first year reads
                                    // "2020/2021" for a start in 2020.
                                    if (month > 1)
                                    {
                                        int s = dataRealizacjiOd.Year + w;
                                        int s1 = dataRealizacjiOd.Year + w + 1;
                                        drugiRok.SetAttribute("val", s.ToString() + "/" + s1.ToString());
                                    }
                                    else
                                    {
                                        int s = dataRealizacjiOd.Year + w;
                                        drugiRok.SetAttribute("val", s.ToString());
                                    }
                                }
                                else
                                {
                                    if (nrPrzetwarzanegoEtapu == 1 && nrEtapuHarmonogramu == 1)
                                    {
                                        // Etap[2]'s first four Okres are set to "-".
                                        XmlNodeList okresy = drugiRok.SelectNodes("Okres");
                                        ((XmlElement)okresy[0]).SetAttribute("val", "-");
                                        ((XmlElement)okresy[1]).SetAttribute("val", "-");
                                        ((XmlElement)okresy[2]).SetAttribute("val", "-");
                                        ((XmlElement)okresy[3]).SetAttribute("val", "-");
                                    }
                                    else
                                    {
                                        if (nrPrzetwarzanegoEtapu == 2 && nrEtapuHarmonogramu == 1)
                                        {
                                            XmlNodeList miesiace = drugiRok.SelectNodes("Okres");
                                            //data rozpoczecia projektu
                                            int iterator_1 = 0;
                                            // Month numbers start at the start month and wrap
                                            // after 12, with at most twelve cells. A start in
                                            // April writes 4 to 12 and then 1 to 3.
                                            int _rok = month;
                                            foreach (XmlNode dateHelper in miesiace)
                                            {
                                                if (iterator_1 == 12) break;
                                                if (_rok > 12)
                                                {
                                                    int _tempDate = _rok - 12;
                                                    ((XmlElement)dateHelper).SetAttribute("val", _tempDate.ToString());
                                                }
                                                else
                                                {
                                                    ((XmlElement)dateHelper).SetAttribute("val", _rok.ToString());
                                                }
                                                iterator_1++;
                                                _rok++;
                                            }
                                        }
                                        else
                                        {
                                            // Data rows of the first year are cleared as in the
                                            // twelve-month case.
                                            XmlNodeList okresy = drugiRok.SelectNodes("Okres");
                                            foreach (XmlNode komorka in okresy)
                                            {
                                                if (((XmlElement)komorka).GetAttribute("val") == "checked")
                                                {
                                                    ((XmlElement)komorka).SetAttribute("val", "unchecked");
                                                }
                                                else
                                                {
                                                    if (((XmlElement)komorka).GetAttribute("val") != "unchecked")
                                                    {
                                                        ((XmlElement)komorka).SetAttribute("val", "");
                                                    }
                                                }
                                            }
                                            XmlNodeList beneficjenci = drugiRok.SelectNodes("Beneficjent");
                                            foreach (XmlNode komorka in beneficjenci)
                                            {
                                                ((XmlElement)komorka).SetAttribute("val", "");
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Appended years follow the twelve-month case: the label is the
                                // start year plus w, and the break is "0" unless the copy keeps
                                // "3".
                                XmlElement rokNew = (XmlElement)etap.SelectSingleNode("Rok").Clone();
                                foreach (XmlNode node1 in rokNew.ChildNodes)
                                {
                                    XmlElement attr = (XmlElement)node1;
                                    if (attr.GetAttribute("break") == "3")
                                    {
                                        attr.SetAttribute("break", "0");
                                    }
                                }
                                //zmieniac atrybut "val" dla kolejnych lat
                                if (nrPrzetwarzanegoEtapu == 0 && nrEtapuHarmonogramu == 1)
                                {
                                    int d = dataRealizacjiOd.Year + w;
                                    rokNew.SetAttribute("val", d.ToString());
                                }
                                if (((XmlElement)etap).GetAttribute("break") == "1")
                                {
                                    rokNew.SetAttribute("break", "0");
                                }
                                XmlNodeList trzebaPrzesunac = etap.SelectNodes("Rok");
                                XmlNode przed = trzebaPrzesunac[trzebaPrzesunac.Count - 1];
                                etap.InsertAfter(rokNew, przed);
                                if (rokNew.GetAttribute("break") != "3")
                                {
                                    rokNew.SetAttribute("break", "0");
                                }
                                else
                                {
                                    if (rokNew.ChildNodes != null)
                                    {
                                        foreach (XmlNode child1 in etap.ChildNodes)
                                        {
                                            if (((XmlElement)child1).GetAttribute("break") != "3")
                                            {
                                                ((XmlElement)child1).SetAttribute("break", "0");
                                            }
                                            if (((XmlElement)child1).GetAttribute("break") == "2")
                                            {
                                                ((XmlElement)child1).SetAttribute("break", "1");
                                            }
                                            foreach (XmlNode child2 in child1.ChildNodes)
                                            {
                                                if (((XmlElement)child2).GetAttribute("break") != "3")
                                                {
                                                    ((XmlElement)child2).SetAttribute("break", "0");
                                                }
                                                if (((XmlElement)child2).GetAttribute("break") == "2")
                                                {
                                                    ((XmlElement)child2).SetAttribute("break", "1");
                                                }
                                                foreach (XmlNode child3 in child2.ChildNodes)
                                                {
                                                    if (((XmlElement)child3).GetAttribute("break") != "3")
                                                    {
                                                        ((XmlElement)child3).SetAttribute("break", "0");
                                                    }
                                                    if (((XmlElement)child3).GetAttribute("break") == "2")
                                                    {
                                                        ((XmlElement)child3).SetAttribute("break", "1");
                                                    }
                                                }
                                            }
                                        }
                                        //gotowe korekty
                                    }
                                }
                            }
                            nrPrzetwarzanegoEtapu++;
                        }
                        nrEtapu++;
                    }
                    nrEtapuHarmonogramu++;
                }
            }
            //modyfikacja liczby kolumn dla Roku na podstawie Okresow i przesuniecie A+B na "właściwy Okres"
            XmlNodeList etapNodes5 = docXML.DocumentElement.SelectNodes("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu");
            int iter = 0;
            foreach (XmlNode nd in etapNodes5)
            {
                XmlNodeList etap = nd.SelectNodes("Etap");
                int iter1 = 0;
                foreach (XmlNode etp in etap)
                {
                    XmlNodeList rokNodes = etp.SelectNodes("Rok");
                    // With more than three Rok the period touches three or more calendar years.
                    // Rok[2], the first appended year, loses the quarters before the start
                    // quarter, and the last Rok loses those after the end quarter. Example: a
                    // start in August removes Okres[1] and Okres[0] of Rok[2], and its header
                    // colspan becomes 2. A start in February or March removes nothing at the
                    // front.
                    if (rokNodes.Count > 3)
                    {
                        // rok3 is Rok[2], the year that follows the first project year.
                        XmlNode rok3 = rokNodes[2];
                        if (month > 3 && month < 7)
                        {
                            // A start in April to June drops the first Okres and Beneficjent,
                            // leaving quarters two to four and a header colspan of 3.
                            XmlNodeList okNodes = rok3.SelectNodes("Okres");
                            if (okNodes.Count > 0)
                            {
                                rok3.RemoveChild(okNodes[0]);
                            }
                            XmlNodeList benNodes = rok3.SelectNodes("Beneficjent");
                            if (benNodes.Count > 0)
                            {
                                rok3.RemoveChild(benNodes[0]);
                            }
                            if (iter == 1 && iter1 == 1)
                            {
                                ((XmlElement)rok3).SetAttribute("colspan", "3");
                            }
                        }
                        else if (month > 6 && month < 10)
                        {
                            XmlNodeList okNodes = rok3.SelectNodes("Okres");
                            if (okNodes.Count > 0)
                            {
                                rok3.RemoveChild(okNodes[1]);
                                rok3.RemoveChild(okNodes[0]);
                            }
                            XmlNodeList benNodes = rok3.SelectNodes("Beneficjent");
                            if (benNodes.Count > 0)
                            {
                                rok3.RemoveChild(benNodes[1]);
                                rok3.RemoveChild(benNodes[0]);
                            }
                            if (iter == 1 && iter1 == 1)
                            {
                                ((XmlElement)rok3).SetAttribute("colspan", "2");
                            }
                        }
                        else if (month > 9 && month < 13)
                        {
                            // A start in October to December leaves only the fourth quarter, with
                            // colspan 1.
                            XmlNodeList okNodes = rok3.SelectNodes("Okres");
                            if (okNodes.Count > 0)
                            {
                                rok3.RemoveChild(okNodes[2]);
                                rok3.RemoveChild(okNodes[1]);
                                rok3.RemoveChild(okNodes[0]);
                            }
                            XmlNodeList benNodes = rok3.SelectNodes("Beneficjent");
                            if (benNodes.Count > 0)
                            {
                                rok3.RemoveChild(benNodes[2]);
                                rok3.RemoveChild(benNodes[1]);
                                rok3.RemoveChild(benNodes[0]);
                            }
                            if (iter == 1 && iter1 == 1)
                            {
                                ((XmlElement)rok3).SetAttribute("colspan", "1");
                            }
                        }

                        // The last year keeps its leading cells up to the end quarter, as in the
                        // January-start case. An end in October to December leaves it whole.
                        XmlNode rok2 = rokNodes[rokNodes.Count - 1];
                        if (month2 > 0 && month2 < 4)
                        {
                            // An end in January to March keeps one cell of each row, with colspan
                            // 1.
                            XmlNodeList oiNodes25 = rok2.SelectNodes("Okres");
                            if (oiNodes25.Count > 0)
                            {
                                rok2.RemoveChild(oiNodes25[3]);
                                rok2.RemoveChild(oiNodes25[2]);
                                rok2.RemoveChild(oiNodes25[1]);
                            }
                            XmlNodeList benNodes25 = rok2.SelectNodes("Beneficjent");
                            if (benNodes25.Count > 0)
                            {
                                rok2.RemoveChild(benNodes25[3]);
                                rok2.RemoveChild(benNodes25[2]);
                                rok2.RemoveChild(benNodes25[1]);
                            }
                            if (iter == 1 && iter1 == 1)
                            {
                                ((XmlElement)rok2).SetAttribute("colspan", "1");
                            }
                        }
                        else if (month2 > 3 && month2 < 7)
                        {
                            XmlNodeList oiNodes25 = rok2.SelectNodes("Okres");
                            if (oiNodes25.Count > 0)
                            {
                                rok2.RemoveChild(oiNodes25[3]);
                                rok2.RemoveChild(oiNodes25[2]);
                            }
                            XmlNodeList benNodes25 = rok2.SelectNodes("Beneficjent");
                            if (benNodes25.Count > 0)
                            {
                                rok2.RemoveChild(benNodes25[3]);
                                rok2.RemoveChild(benNodes25[2]);
                            }
                            if (iter == 1 && iter1 == 1)
                            {
                                ((XmlElement)rok2).SetAttribute("colspan", "2");
                            }
                        }
                        else if (month2 > 6 && month2 < 10)
                        {
                            XmlNodeList oiNodes25 = rok2.SelectNodes("Okres");
                            if (oiNodes25.Count > 0)
                            {
                                rok2.RemoveChild(oiNodes25[3]);
                            }
                            XmlNodeList benNodes25 = rok2.SelectNodes("Beneficjent");
                            if (benNodes25.Count > 0)
                            {
                                rok2.RemoveChild(benNodes25[3]);
                            }
                            if (iter == 1 && iter1 == 1)
                            {
                                ((XmlElement)rok2).SetAttribute("colspan", "3");
                            }
                        }
                    }
                    else if (rokNodes.Count == 3)
                    {
                        // With exactly three Rok the period touches two calendar years, and rok2
                        // and rok3 are the same node, Rok[2]. It is cut at the end first and then
                        // at the front, and its remaining cells are selected afresh for each cut.
                        XmlNode rok2 = rokNodes[rokNodes.Count - 1];
                        XmlNode rok3 = rokNodes[2];
                        if (month2 > 0 && month2 < 4)
                        {
                            XmlNodeList oiNodes25 = rok2.SelectNodes("Okres");
                            if (oiNodes25.Count > 0)
                            {
                                rok2.RemoveChild(oiNodes25[3]);
                                rok2.RemoveChild(oiNodes25[2]);
                                rok2.RemoveChild(oiNodes25[1]);
                            }
                            XmlNodeList benNodes25 = rok2.SelectNodes("Beneficjent");
                            if (benNodes25.Count > 0)
                            {
                                rok2.RemoveChild(benNodes25[3]);
                                rok2.RemoveChild(benNodes25[2]);
                                rok2.RemoveChild(benNodes25[1]);
                            }
                            if (iter == 1 && iter1 == 1)
                            {
                                ((XmlElement)rok2).SetAttribute("colspan", "1");
                            }
                        }
                        else if (month2 > 3 && month2 < 7)
                        {
                            XmlNodeList oiNodes25 = rok2.SelectNodes("Okres");
                            if (oiNodes25.Count > 0)
                            {
                                rok2.RemoveChild(oiNodes25[3]);
                                rok2.RemoveChild(oiNodes25[2]);
                            }
                            XmlNodeList benNodes25 = rok2.SelectNodes("Beneficjent");
                            if (benNodes25.Count > 0)
                            {
                                rok2.RemoveChild(benNodes25[3]);
                                rok2.RemoveChild(benNodes25[2]);
                            }
                            if (iter == 1 && iter1 == 1)
                            {
                                ((XmlElement)rok2).SetAttribute("colspan", "2");
                            }
                        }
                        else if (month2 > 6 && month2 < 10)
                        {
                            XmlNodeList oiNodes25 = rok2.SelectNodes("Okres");
                            if (oiNodes25.Count > 0)
                            {
                                rok2.RemoveChild(oiNodes25[3]);
                            }
                            XmlNodeList benNodes25 = rok2.SelectNodes("Beneficjent");
                            if (benNodes25.Count > 0)
                            {
                                rok2.RemoveChild(benNodes25[3]);
                            }
                            if (iter == 1 && iter1 == 1)
                            {
                                ((XmlElement)rok2).SetAttribute("colspan", "3");
                            }
                        }

                        // The header colspan is the number of quarters left from the start quarter
                        // to the end quarter, counting both, and "0" when the end quarter comes
                        // before the start quarter. Example: May 2020 to August 2021 keeps
                        // quarters two and three after both cuts and gets colspan 2. A start in
                        // February or March removes nothing at the front, so the colspan equals
                        // the end quarter.
                        if (month > 0 && month < 4)
                        {
                            if (iter == 1 && iter1 == 1)
                            {
                                if (month2 > 0 && month2 < 4)
                                {
                                    ((XmlElement)rok3).SetAttribute("colspan", "1");
                                }
                                else if (month2 > 3 && month2 < 7)
                                {
                                    ((XmlElement)rok3).SetAttribute("colspan", "2");
                                }
                                else if (month2 > 6 && month2 < 10)
                                {
                                    ((XmlElement)rok3).SetAttribute("colspan", "3");
                                }
                                else if (month2 > 9 && month2 < 13)
                                {
                                    ((XmlElement)rok3).SetAttribute("colspan", "4");
                                }
                            }
                        }
                        else if (month > 3 && month < 7)
                        {
                            // A start in April to June drops the first quarter cell of the Okres
                            // and Beneficjent rows.
                            XmlNodeList okNodes = rok3.SelectNodes("Okres");
                            if (okNodes.Count > 0)
                            {
                                rok3.RemoveChild(okNodes[0]);
                            }
                            XmlNodeList benNodes = rok3.SelectNodes("Beneficjent");
                            if (benNodes.Count > 0)
                            {
                                rok3.RemoveChild(benNodes[0]);
                            }
                            // With a start in April to June, an end quarter of 1 gives colspan 0,
                            // 2 gives 1, 3 gives 2 and 4 gives 3.
                            if (iter == 1 && iter1 == 1)
                            {
                                if (month2 > 0 && month2 < 4)
                                {
                                    ((XmlElement)rok3).SetAttribute("colspan", "0");
                                }
                                else if (month2 > 3 && month2 < 7)
                                {
                                    ((XmlElement)rok3).SetAttribute("colspan", "1");
                                }
                                else if (month2 > 6 && month2 < 10)
                                {
                                    ((XmlElement)rok3).SetAttribute("colspan", "2");
                                }
                                else if (month2 > 9 && month2 < 13)
                                {
                                    ((XmlElement)rok3).SetAttribute("colspan", "3");
                                }
                            }
                        }
                        else if (month > 6 && month < 10)
                        {
                            XmlNodeList okNodes = rok3.SelectNodes("Okres");
                            if (okNodes.Count > 0)
                            {
                                rok3.RemoveChild(okNodes[1]);
                                rok3.RemoveChild(okNodes[0]);
                            }
                            XmlNodeList benNodes = rok3.SelectNodes("Beneficjent");
                            if (benNodes.Count > 0)
                            {
                                rok3.RemoveChild(benNodes[1]);
                                rok3.RemoveChild(benNodes[0]);
                            }
                            if (iter == 1 && iter1 == 1)
                            {
                                // With a start in July to September, an end quarter of 1 or 2
                                // gives colspan 0, 3 gives 1 and 4 gives 2.
                                if (month2 > 0 && month2 < 4)
                                {
                                    ((XmlElement)rok3).SetAttribute("colspan", "0");
                                }
                                else if (month2 > 3 && month2 < 7)
                                {
                                    ((XmlElement)rok3).SetAttribute("colspan", "0");
                                }
                                else if (month2 > 6 && month2 < 10)
                                {
                                    ((XmlElement)rok3).SetAttribute("colspan", "1");
                                }
                                else if (month2 > 9 && month2 < 13)
                                {
                                    ((XmlElement)rok3).SetAttribute("colspan", "2");
                                }
                            }
                        }
                        else if (month > 9 && month < 13)
                        {
                            // A start in October to December removes the first three cells at the
                            // front.
                            XmlNodeList okNodes = rok3.SelectNodes("Okres");
                            if (okNodes.Count > 0)
                            {
                                rok3.RemoveChild(okNodes[2]);
                                rok3.RemoveChild(okNodes[1]);
                                rok3.RemoveChild(okNodes[0]);
                            }
                            XmlNodeList benNodes = rok3.SelectNodes("Beneficjent");
                            if (benNodes.Count > 0)
                            {
                                rok3.RemoveChild(benNodes[2]);
                                rok3.RemoveChild(benNodes[1]);
                                rok3.RemoveChild(benNodes[0]);
                            }

                            // With a start in October to December, only an end in the fourth
                            // quarter gives colspan 1; any earlier end gives 0.
                            if (iter == 1 && iter1 == 1)
                            {
                                if (month2 > 0 && month2 < 4)
                                {
                                    ((XmlElement)rok3).SetAttribute("colspan", "0");
                                }
                                else if (month2 > 3 && month2 < 7)
                                {
                                    ((XmlElement)rok3).SetAttribute("colspan", "0");
                                }
                                else if (month2 > 6 && month2 < 10)
                                {
                                    ((XmlElement)rok3).SetAttribute("colspan", "0");
                                }
                                else if (month2 > 9 && month2 < 13)
                                {
                                    ((XmlElement)rok3).SetAttribute("colspan", "1");
                                }
                            }
                        }
                    }
                    iter1++;
                }
                iter++;
            }
        }


        // This is the shared ending of the three rebuild cases. etapyHarmonogramu[0] is the first
        // EtapHarmonogramu selected before the rebuild. The rebuild only adds and removes Rok and
        // cells, so that node is still in the document.
        XmlNode harmEtap11 = etapyHarmonogramu[0];
        XmlNodeList okresyPierwszegoEtapu = harmEtap11.SelectNodes("Etap/Rok/Okres");
        foreach (XmlNode komorka in okresyPierwszegoEtapu)
        {
            XmlElement brakAdd = (XmlElement)komorka;
            // Cells marked "3" keep that mark. Every other Okres in the first EtapHarmonogramu
            // ends as "1", whatever break the passes above gave it.
            if (brakAdd.GetAttribute("break") != "3")
            {
                brakAdd.SetAttribute("break", "1");
            }
        }
        // The Beneficjent cells of the first EtapHarmonogramu get the same treatment.
        XmlNodeList beneficjenciPierwszegoEtapu = harmEtap11.SelectNodes("Etap/Rok/Beneficjent");
        foreach (XmlNode komorka in beneficjenciPierwszegoEtapu)
        {
            XmlElement brakAdd = (XmlElement)komorka;
            if (brakAdd.GetAttribute("break") != "3")
            {
                brakAdd.SetAttribute("break", "1");
            }
        }
    }
}
