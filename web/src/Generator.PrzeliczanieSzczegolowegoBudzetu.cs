/*
 * Recalculates the detailed project budget stored in the application XML, writing the results back
 * into the same document. The first pass multiplies quantity by unit price for each expense row
 * and year and totals each row. The task pass then builds task sums and per-year direct costs from
 * those totals. From these it derives overall costs, the split between public aid and other aid,
 * cross-financing amounts and percentages, and the indirect-cost percentage. The steps depend on
 * each other's output, so their order matters. Values are stored with a dot as the decimal
 * separator; they are switched to a comma before double.TryParse with the current culture and back
 * to a dot after formatting.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using System.Xml.Xsl;
using ICSharpCode.SharpZipLib.Zip;
using System.Xml.XPath;

public partial class Generator : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Every intermediate value lives in the XML, not in fields. Later steps read back what earlier
    /// steps wrote, so moving a block can make it read stale or unnormalised values.
    /// </summary>
    private void przeliczanieSzczegolowyBudzet(XmlDocument xmlDoc)
    {
        // A missing document sends the user to SessionEnd.aspx, and the method does nothing more.
        if (xmlDoc == null)
        {
            Response.Redirect("SessionEnd.aspx");
            return;
        }

        XmlElement rootNode = xmlDoc.DocumentElement;

        // Summary rows are found by the val of their child Kategoria label, and none of them is
        // checked for null. If a label is missing, the first use of its row throws a
        // NullReferenceException.
        XmlElement sbp = (XmlElement)rootNode.SelectSingleNode("Wniosek/SzczegolowyBudzetProjektu");
        XmlElement kosztyOgol = (XmlElement)sbp.SelectSingleNode("Kategoria[Kategoria/@val='KOSZTY OGÓŁEM (4.1)']");
        XmlElement kosztyBez = (XmlElement)sbp.SelectSingleNode("Kategoria[Kategoria/@val='KOSZTY BEZPOŚREDNIE (4.1.1)']");
        XmlElement kosztyPos = (XmlElement)sbp.SelectSingleNode("Kategoria[Kategoria/@val='KOSZTY POŚREDNIE (4.1.2)']");
        XmlElement kosztyPosPro = (XmlElement)sbp.SelectSingleNode("Kategoria[Kategoria/@val='koszty pośrednie jako % kosztów bezpośrednich']");
        XmlElement wPomocyPub = (XmlElement)sbp.SelectSingleNode("Kategoria[Kategoria/@val='w tym objęte pomocą publiczną']");
        XmlElement crossFin = (XmlElement)sbp.SelectSingleNode("Kategoria[Kategoria/@val='Cross-financing w Kosztach ogółem (4.1.3)']");
        // This row is found by csvType rather than by label; it receives the cross-financing
        // percentages computed near the end.
        XmlElement doPomocy = (XmlElement)sbp.SelectSingleNode("Kategoria[@csvType='7']");
        XmlElement pomocPublicznaKlon = (XmlElement)sbp.SelectSingleNode("Kategoria[Kategoria/@val='Wydatki objęte pomocą publiczną']");
        XmlElement pozaPomocaKlon = (XmlElement)sbp.SelectSingleNode("Kategoria[Kategoria/@val='Wydatki objęte pomocą pozostałą']");
        XmlElement wklad = (XmlElement)sbp.SelectSingleNode("Kategoria[Kategoria/@val='Wkład prywatny']");

        // The year count comes from the overall-costs row. Every other row is indexed from 0 to
        // years-1, so each must have at least that many Rok children.
        int years = kosztyOgol.SelectNodes("Rok").Count;

        // These arrays have one extra slot: indices 0..years-1 hold per-year amounts and index
        // years holds the grand total. With 3 years, slots 0-2 are the years and slot 3 is the
        // total.
        double[] wydatkiPomocaPublicznaSuma = new double[years + 1];

        double[] wydatkiPozaPomocaSuma = new double[years + 1];

        double[] doPomocySuma = new double[years + 1];

        // Rows with csvType 2 are the expense rows whose Ilosc and CenaJednostkowa are multiplied.
        // The same node list is reused in the split pass further down.
        XmlNodeList bottomCategories = sbp.SelectNodes("Kategoria[@csvType='2']");

        foreach (XmlNode it in bottomCategories)
        {
            XmlNodeList roki = it.SelectNodes("Rok");

            string crossFinancing = ((XmlElement)it.SelectSingleNode("CrossFinancing")).GetAttribute("val");
            string pomoc = ((XmlElement)it.SelectSingleNode("PomocPubliczna")).GetAttribute("val");

            double sumaKategorii = 0;

            foreach (XmlNode itt in roki)
            {
                XmlElement rok = (XmlElement)itt;
                double ilosc = 0;
                double jednostkowa = 0;
                double lacznie = 0;

                // A quantity that does not parse counts as 0 but is left unchanged in the
                // document.
                if (!double.TryParse(cutDecimalText(((XmlElement)rok.SelectSingleNode("Ilosc")).GetAttribute("val").Replace(".", ",")), out ilosc))
                    ilosc = 0;


                // A price that parses is written back through cutDecimalText in dot form. A price
                // that does not parse is left as it is and treated as 0, so its year amount
                // becomes 0.
                if (!double.TryParse(cutDecimalText(((XmlElement)rok.SelectSingleNode("CenaJednostkowa")).GetAttribute("val").Replace(".", ",")),
                    out jednostkowa))
                {
                    jednostkowa = 0;
                }
                else
                {
                    ((XmlElement)rok.SelectSingleNode("CenaJednostkowa")).SetAttribute("val",
                        cutDecimalText(((XmlElement)rok.SelectSingleNode("CenaJednostkowa")).GetAttribute("val")).Replace(",", "."));
                }


                // Each year amount is rounded to cents away from zero before it is summed. For
                // example, 2 × 0.0625 = 0.125 becomes 0.13.
                lacznie = ilosc * jednostkowa;
                lacznie = Math.Round(lacznie, 2, MidpointRounding.AwayFromZero);
                // The row total adds the rounded year amounts, so Razem matches the sum of the
                // Lacznie values shown.
                sumaKategorii += lacznie;
                ((XmlElement)rok.SelectSingleNode("Lacznie")).SetAttribute("val", addZero(lacznie.ToString()).Replace(",", "."));
            }
            // The row's Razem is overwritten on every recalculation; unlike Lacznie it is not
            // written per year.
            XmlElement toInsert = (XmlElement)it.SelectSingleNode("Razem");
            toInsert.SetAttribute("val", addZero(sumaKategorii.ToString()).Replace(",", "."));
        }

        // Tasks are the rows whose label has desc 'Zadanie'. They are linked to their expense rows
        // only through the guid attribute.
        XmlNodeList tasks = sbp.SelectNodes("Kategoria[Kategoria/@desc='Zadanie']");



        // Direct costs per year are built only from task sums, so an expense row whose guid
        // matches no task adds nothing to direct costs.
        double[] kosztyBezSuma = new double[years];

        foreach (XmlNode it in tasks)
        {
            string guid = ((XmlElement)it).GetAttribute("guid");
            // A task without a guid is skipped, and its Suma and Razem keep whatever values they
            // already had.
            if (!string.IsNullOrEmpty(guid))
            {
                double[] rokSumaKategorii = new double[years];
                double calaKategoriaSuma = 0;
                // Expense rows belong to a task when they share its guid and have csvType 2.
                XmlNodeList wydatki = sbp.SelectNodes("Kategoria[@guid='" + guid + "' and @csvType='2']");
                foreach (XmlNode itt in wydatki)
                {
                    XmlNodeList roki = itt.SelectNodes("Rok");
                    // This reads the Lacznie values written by the first loop, so that loop must
                    // run before this one.
                    for (int i = 0; i < years; i++)
                    {
                        double lacznie = 0;

                        if (!double.TryParse(cutDecimalText(((XmlElement)roki[i].SelectSingleNode("Lacznie")).GetAttribute("val").Replace(".", ",")),
                            out lacznie))
                        {
                            lacznie = 0;
                            // A year amount that does not parse adds nothing to that year's task
                            // sum.
                            continue;
                        }
                        else
                        {
                            rokSumaKategorii[i] += lacznie;
                        }
                    }

                    double calaLacznie = 0;

                    XmlElement lacznieXml = (XmlElement)itt.SelectSingleNode("Razem");

                    // The task total adds up the rows' Razem values rather than the per-year sums.
                    // The two agree only when every year amount parsed.
                    if (!double.TryParse(cutDecimalText(lacznieXml.GetAttribute("val").Replace(".", ",")), out calaLacznie))
                    {
                        calaLacznie = 0;
                    }
                    else
                    {
                        calaKategoriaSuma += calaLacznie;
                    }
                }

                //Suma zadania

                XmlNodeList rokizadania = it.SelectNodes("Rok");
                XmlElement calaKategoriaSumaNode = (XmlElement)it.SelectSingleNode("Razem");

                for (int i = 0; i < years; i++)
                {
                    // Each task's year sum is added into that year's direct costs as well as
                    // written to the task's own Suma.
                    kosztyBezSuma[i] += rokSumaKategorii[i];
                    ((XmlElement)rokizadania[i].SelectSingleNode("Suma")).SetAttribute("val", addZero(rokSumaKategorii[i].ToString()).Replace(",", "."));
                }

                calaKategoriaSumaNode.SetAttribute("val", addZero(calaKategoriaSuma.ToString()).Replace(",", "."));
            }
        }


        double kosztyBezSumaSuma = 0;
        double kosztyPosSuma = 0;


        XmlNodeList rokiKosztyOgol = kosztyOgol.SelectNodes("Rok");
        XmlElement kosztyOgolSumaNode = (XmlElement)kosztyOgol.SelectSingleNode("Razem");

        XmlNodeList rokiKosztyBez = kosztyBez.SelectNodes("Rok");
        XmlElement kosztyBezSumaNode = (XmlElement)kosztyBez.SelectSingleNode("Razem");

        XmlNodeList rokiKosztyPos = kosztyPos.SelectNodes("Rok");
        XmlElement kosztyPosSumaNode = (XmlElement)kosztyPos.SelectSingleNode("Razem");

        XmlNodeList rokiKosztyPosPro = kosztyPosPro.SelectNodes("Rok");
        XmlElement kosztyPosProSumaNode = (XmlElement)kosztyPosPro.SelectSingleNode("Razem");

        XmlNodeList rokiWPomocyPub = wPomocyPub.SelectNodes("Rok");
        XmlElement wPomocyPubSumaNode = (XmlElement)wPomocyPub.SelectSingleNode("Razem");

        XmlNodeList rokiCrossFin = crossFin.SelectNodes("Rok");
        XmlElement crossFinSumaNode = (XmlElement)crossFin.SelectSingleNode("Razem");

        XmlNodeList rokiDoPomocy = doPomocy.SelectNodes("Rok");
        XmlElement doPomocySumaNode = (XmlElement)doPomocy.SelectSingleNode("Razem");

        XmlNodeList rokiPomocPubliczna = pomocPublicznaKlon.SelectNodes("Rok");
        XmlElement pomocPublicznaSumaNode = (XmlElement)pomocPublicznaKlon.SelectSingleNode("Razem");

        XmlNodeList rokiPozaPomoca = pozaPomocaKlon.SelectNodes("Rok");
        XmlElement pozaPomocaSumaNode = (XmlElement)pozaPomocaKlon.SelectSingleNode("Razem");

        XmlNodeList rokiWklad = wklad.SelectNodes("Rok");
        XmlElement wklSumaNode = (XmlElement)wklad.SelectSingleNode("Razem");

        double wPomocyPubSumaSuma = 0;
        // The XPath sum reads the dot-form attributes directly, so no comma conversion is needed.
        // The result goes through current-culture ToString and TryParse, and stays 0 if parsing
        // fails.
        double.TryParse(wPomocyPub.CreateNavigator().Evaluate("sum(Rok/Suma/@val)").ToString(), out wPomocyPubSumaSuma);
        wPomocyPubSumaNode.SetAttribute("val", addZero(wPomocyPubSumaSuma.ToString()).Replace(",", "."));

        // Direct costs per year are written first, because the loop below reads them back from the
        // XML.
        for (int i = 0; i < years; i++)
        {
            ((XmlElement)rokiKosztyBez[i].SelectSingleNode("Suma")).SetAttribute("val", addZero(kosztyBezSuma[i].ToString()).Replace(",", "."));
        }

        // The ZaliczycDoPomocyPublicznej flag decides how indirect costs are split. The node and
        // its val attribute must exist, or this line throws.
        bool pubCrossFin = rootNode.SelectSingleNode("Wniosek/SzczegolowyBudzetProjektu/ZaliczycDoPomocyPublicznej").Attributes["val"].Value.Equals("T");

        #region Zliczanie szczegółów

        // For each year, overall costs are direct costs plus indirect costs. Indirect costs are
        // not computed here; they are read as already stored in the indirect-costs row.
        for (int i = 0; i < years; i++)
        {
            double rokSuma = 0;
            double kosztyBezRoku = 0;
            double kosztyPosRoku = 0;
            double wPomocyPubRoku = 0;

            // A direct-cost value that does not parse adds nothing to the year; it is only
            // rewritten through cutDecimalText in dot form.
            if (double.TryParse(cutDecimalText(((XmlElement)rokiKosztyBez[i].SelectSingleNode("Suma")).GetAttribute("val").Replace(".", ",")),
                    out kosztyBezRoku))
            {
                rokSuma += kosztyBezRoku;
                kosztyBezSumaSuma += kosztyBezRoku;
            }
            else
            {
                ((XmlElement)rokiKosztyBez[i].SelectSingleNode("Suma")).SetAttribute("val",
                    cutDecimalText(((XmlElement)rokiKosztyBez[i].SelectSingleNode("Suma")).GetAttribute("val")).Replace(",", "."));
            }


            if (double.TryParse(cutDecimalText(((XmlElement)rokiKosztyPos[i].SelectSingleNode("Suma")).GetAttribute("val").Replace(".", ",")),
                    out kosztyPosRoku))
            {
                rokSuma += kosztyPosRoku;
                kosztyPosSuma += kosztyPosRoku;

                // Without the flag, all indirect costs count as other aid. These arrays already
                // exist, and the expense-row amounts are added to them in a later pass.
                if (!pubCrossFin)
                {
                    wydatkiPozaPomocaSuma[i] += kosztyPosRoku;
                    wydatkiPozaPomocaSuma[years] += kosztyPosRoku;
                }
                else if (
                    double.TryParse(cutDecimalText(((XmlElement)rokiWPomocyPub[i].SelectSingleNode("Suma")).GetAttribute("val").Replace(".", ",")),
                        out wPomocyPubRoku))
                {
                    wydatkiPomocaPublicznaSuma[i] += wPomocyPubRoku;
                    wydatkiPomocaPublicznaSuma[years] += wPomocyPubRoku;
                    wydatkiPozaPomocaSuma[i] += kosztyPosRoku - wPomocyPubRoku;
                    wydatkiPozaPomocaSuma[years] += (kosztyPosRoku - wPomocyPubRoku);
                }
            }
            else
            {
                ((XmlElement)rokiKosztyPos[i].SelectSingleNode("Suma")).SetAttribute("val",
                    cutDecimalText(((XmlElement)rokiKosztyPos[i].SelectSingleNode("Suma")).GetAttribute("val")).Replace(",", "."));
            }


            ((XmlElement)rokiKosztyOgol[i].SelectSingleNode("Suma")).SetAttribute("val", addZero(rokSuma.ToString()).Replace(",", "."));
        }

        // The totals for indirect and direct costs are the sums of the per-year values that
        // parsed.
        kosztyPosSumaNode.SetAttribute("val", addZero(kosztyPosSuma.ToString()).Replace(",", "."));
        kosztyBezSumaNode.SetAttribute("val", addZero(kosztyBezSumaSuma.ToString()).Replace(",", "."));

        #endregion

        #region Suma kosztów ogólnych
        // The overall total is taken from the two Razem strings just written, not from the
        // doubles. A total that fails to parse therefore adds nothing.
        double kosztyOgolSumaSuma = 0;
        double bezSuma = 0;
        double posSuma = 0;
        if (double.TryParse(kosztyBezSumaNode.GetAttribute("val").Replace(".", ","), out bezSuma))
            kosztyOgolSumaSuma += bezSuma;

        if (double.TryParse(kosztyPosSumaNode.GetAttribute("val").Replace(".", ","), out posSuma))
            kosztyOgolSumaSuma += posSuma;

        kosztyOgolSumaNode.SetAttribute("val", addZero(kosztyOgolSumaSuma.ToString()).Replace(",", "."));
        #endregion

        #region Podział wydatków na pomoc publiczną, pozostałą i cross-financing

        // Year amounts are recomputed from quantity and price, not read from Lacznie, and only the
        // first years Rok entries are used. Each amount goes to exactly one of public aid or other
        // aid, chosen by PomocPubliczna "T". It is also counted as cross-financing when
        // CrossFinancing is "T".
        foreach (XmlNode it in bottomCategories)
        {
            XmlNodeList roki = it.SelectNodes("Rok");

            string crossFinancing = ((XmlElement)it.SelectSingleNode("CrossFinancing")).GetAttribute("val");
            string pomoc = ((XmlElement)it.SelectSingleNode("PomocPubliczna")).GetAttribute("val");

            for (int i = 0; i < years; i++)
            {
                XmlElement rok = (XmlElement)roki[i];
                double ilosc = 0;
                double jednostkowa = 0;
                double lacznie = 0;

                if (!double.TryParse(cutDecimalText(((XmlElement)rok.SelectSingleNode("Ilosc")).GetAttribute("val").Replace(".", ",")), out ilosc))
                    ilosc = 0;

                if (!double.TryParse(cutDecimalText(((XmlElement)rok.SelectSingleNode("CenaJednostkowa")).GetAttribute("val").Replace(".", ",")), out jednostkowa))
                    jednostkowa = 0;

                lacznie = ilosc * jednostkowa;
                lacznie = Math.Round(lacznie, 2, MidpointRounding.AwayFromZero);

                if (pomoc == "T")
                {
                    wydatkiPomocaPublicznaSuma[i] += lacznie;
                    wydatkiPomocaPublicznaSuma[years] += lacznie;
                }
                else
                {
                    wydatkiPozaPomocaSuma[i] += lacznie;
                    wydatkiPozaPomocaSuma[years] += lacznie;
                }

                if (crossFinancing == "T")
                {
                    doPomocySuma[i] += lacznie;
                    doPomocySuma[years] += lacznie;
                }
            }
        }

        #endregion

        #region przypisywanie sum rocznych oraz łącznych

        // The own-contribution row is not calculated; its per-year values are only summed into its
        // total.
        double wklSuma = 0;

        // These per-year values are written with plain ToString and no addZero, unlike most other
        // figures.
        for (int i = 0; i < years; i++)
        {
            ((XmlElement)rokiCrossFin[i].SelectSingleNode("Suma")).SetAttribute("val", doPomocySuma[i].ToString().Replace(",", "."));
            ((XmlElement)rokiPomocPubliczna[i].SelectSingleNode("Suma")).SetAttribute("val", wydatkiPomocaPublicznaSuma[i].ToString().Replace(",", "."));
            ((XmlElement)rokiPozaPomoca[i].SelectSingleNode("Suma")).SetAttribute("val", wydatkiPozaPomocaSuma[i].ToString().Replace(",", "."));
            double wkladRoku = 0;
            if (double.TryParse(((XmlElement)rokiWklad[i].SelectSingleNode("Suma")).GetAttribute("val").Replace(".", ","), out wkladRoku))
                wklSuma += wkladRoku;
        }


        // The cross-financing total is overwritten again after the percentage pass.
        crossFinSumaNode.SetAttribute("val", doPomocySuma[years].ToString().Replace(",", "."));
        pomocPublicznaSumaNode.SetAttribute("val", wydatkiPomocaPublicznaSuma[years].ToString().Replace(",", "."));
        pozaPomocaSumaNode.SetAttribute("val", wydatkiPozaPomocaSuma[years].ToString().Replace(",", "."));
        wklSumaNode.SetAttribute("val", wklSuma.ToString().Replace(",", "."));

        #endregion

        #region Cross-finnancing

        // Each year's cross-financing is re-read from the value just written, so this block must
        // follow the assignment block above.
        double crossFinRazem = 0;

        for (int i = 0; i < years; i++)
        {
            double crossFinRoku = 0;
            double kosztyOgolRoku = 0;

            // Each year's cross-financing percentage is its share of that year's overall costs; a
            // year with no overall costs has none.
            if (double.TryParse(cutDecimalText(((XmlElement)rokiCrossFin[i].SelectSingleNode("Suma")).GetAttribute("val").Replace(".", ",")), out crossFinRoku))
            {
                crossFinRazem += crossFinRoku;

                // When overall costs are 0, every year gets "0.00". Otherwise a year with overall
                // costs also gets 0 to avoid dividing by zero. For example, cross-financing 500
                // against 10000 overall gives 5 percent in the csvType 7 row.
                if (kosztyOgolSumaSuma > 0)
                {
                    double.TryParse(cutDecimalText(((XmlElement)rokiKosztyOgol[i].SelectSingleNode("Suma")).GetAttribute("val").Replace(".", ",")), out kosztyOgolRoku);

                    double l = kosztyOgolRoku > 0 ? crossFinRoku / kosztyOgolRoku : 0;
                    l *= 100;
                    l = Math.Round(l, 2, MidpointRounding.AwayFromZero);
                    ((XmlElement)rokiDoPomocy[i].SelectSingleNode("Suma")).SetAttribute("val", addZero(l.ToString()).Replace(",", "."));
                }
                else
                {
                    ((XmlElement)rokiDoPomocy[i].SelectSingleNode("Suma")).SetAttribute("val", "0.00");
                }

                ((XmlElement)rokiCrossFin[i].SelectSingleNode("Suma")).SetAttribute("val", cutDecimalText(((XmlElement)rokiCrossFin[i].SelectSingleNode("Suma")).GetAttribute("val")).Replace(",", "."));
            }
        }
        // This replaces the total written earlier with the addZero form of the same sum, counting
        // only years that parsed.
        crossFinSumaNode.SetAttribute("val", addZero(crossFinRazem.ToString()).Replace(",", "."));

        #region Procent Cross-finnancingu

        // The overall percentage is total cross-financing over total overall costs. For example,
        // 1500 of 60000 gives 2.5.
        double k = 0;
        if (kosztyOgolSumaSuma > 0)
        {
            k = crossFinRazem / kosztyOgolSumaSuma;
            k *= 100;
            k = Math.Round(k, 2, MidpointRounding.AwayFromZero);
            doPomocySumaNode.SetAttribute("val", addZero(k.ToString()).Replace(",", "."));
        }
        else
        {
            doPomocySumaNode.SetAttribute("val", "0.00");
        }

        #endregion

        #endregion

        #region procent kosztow posrednich

        // The indirect-cost percentage is indirect costs over direct costs minus cross-financing.
        // For example, indirect 2000, direct 22000 and cross-financing 2000 gives 2000 / 20000 =
        // 10 percent.
        double crossfinSuma3 = 0, procCross3 = 0;
        double suma3 = 0;

        for (int i = 0; i < years; i++)
        {
            double b = 0;
            double a = 0;
            double crossfin = 0;

            // This reads the attribute node directly, so a missing Suma/@val throws instead of
            // falling back to 0.
            double.TryParse(rokiCrossFin[i].SelectSingleNode("Suma/@val").Value.Replace(".", ","), out crossfin);

            if (double.TryParse(((XmlElement)rokiKosztyPos[i].SelectSingleNode("Suma")).GetAttribute("val").Replace(".", ","), out a))
            {
                if (double.TryParse(cutDecimalText(((XmlElement)rokiKosztyBez[i].SelectSingleNode("Suma")).GetAttribute("val").Replace(".", ",")), out b))
                {
                    // A percentage is computed only when the year has positive direct costs and
                    // LiczycProcentyKP is "T"; otherwise the year gets "0.00".
                    if (b > 0 && ((XmlElement)xmlDoc.DocumentElement.SelectSingleNode("//SzczegolowyBudzetProjektu/LiczycProcentyKP")).GetAttribute("val") == "T")
                    {
                        procCross3 = a / (b - crossfin);
                        procCross3 *= 100;
                        procCross3 = Math.Round(procCross3, 2, MidpointRounding.AwayFromZero);
                        ((XmlElement)rokiKosztyPosPro[i].SelectSingleNode("Suma")).SetAttribute("val", addZero(procCross3.ToString()).Replace(",", "."));
                        // Numerators and denominators are summed only for years that got a
                        // percentage. The total is therefore a ratio of sums, not an average of
                        // the yearly percentages.
                        suma3 += a;
                        crossfinSuma3 += (b - crossfin);
                    }
                    else
                    {
                        ((XmlElement)rokiKosztyPosPro[i].SelectSingleNode("Suma")).SetAttribute("val", "0.00");
                    }


                    ((XmlElement)rokiKosztyBez[i].SelectSingleNode("Suma")).SetAttribute("val", cutDecimalText(((XmlElement)rokiKosztyBez[i].SelectSingleNode("Suma")).GetAttribute("val")).Replace(",", "."));

                }
                else
                {
                    ((XmlElement)rokiKosztyPosPro[i].SelectSingleNode("Suma")).SetAttribute("val", "0.00");
                }
            }
        }

        // The total percentage uses the same switch, gated here on total direct costs rather than
        // on the per-year values.
        if (kosztyBezSumaSuma > 0 && ((XmlElement)xmlDoc.DocumentElement.SelectSingleNode("//SzczegolowyBudzetProjektu/LiczycProcentyKP")).GetAttribute("val") == "T")
        {
            double proc2 = suma3 / crossfinSuma3;
            proc2 *= 100;
            proc2 = Math.Round(proc2, 2, MidpointRounding.AwayFromZero);
            kosztyPosProSumaNode.SetAttribute("val", addZero(proc2.ToString()).Replace(",", "."));
        }
        else
        {
            kosztyPosProSumaNode.SetAttribute("val", "0.00");
        }
        #endregion

        // przepisywanieWartosci runs last, after every total above is in the document.
        przepisywanieWartosci(xmlDoc);
    }
    /// <summary>
    /// Calls DodajZadanie for the detailed budget categories, the budget expense categories and the
    /// schedule stages, passing 2, 2 and 1 respectively, and then calls przepisywanieWartosci on
    /// the same document.
    /// </summary>
    private void DodajZadania(XmlDocument xmlDoc)
    {
        DodajZadanie("Wniosek/SzczegolowyBudzetProjektu/Kategoria", 2, xmlDoc);
        DodajZadanie("Wniosek/BudzetProjektu/KategoriaWydatku/Kategoria", 2, xmlDoc);
        DodajZadanie("Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu", 1, xmlDoc);

        przepisywanieWartosci(xmlDoc);

    }
}
