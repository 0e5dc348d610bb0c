/*
 * Recalculates the budget section of an application held in an XmlDocument, and links page buttons
 * to the checking, saving and CSV routines. przeliczeniaBudrzetu reads yearly amounts from the Rok
 * children of each Kategoria under Wniosek/BudzetProjektu/KategoriaWydatku. It rewrites each
 * amount that parses through cutDecimalText with dot separators, and stores the income and
 * own-contribution totals in their Ogolem elements. It then derives requested funding (4.4) per
 * year from costs, income and own contribution, and totals it. Finally it totals each
 * personnel-cost row and divides the stored total cost by the participant count. ClearList
 * separately strips the root's ListaBledow elements.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.Schema;
using System.Xml;

public partial class Generator : System.Web.UI.Page
{
    protected void btnSprawdz_Click(object sender, EventArgs e)
    {

        Sprawdz();
    }

    /// <summary>
    /// Removes every ListaBledow element that is a direct child of the document root; a document
    /// without any is left untouched.
    /// </summary>
    private void ClearList(XmlDocument _xmlDoc)
    {
        if (_xmlDoc.DocumentElement.SelectNodes("ListaBledow").Count > 0)
        {
            XmlNodeList _xmlNodeListErrors = _xmlDoc.DocumentElement.SelectNodes("ListaBledow");

            if (_xmlNodeListErrors != null && _xmlNodeListErrors.Count > 0)
            {

                int _nodeErrorsCnt = _xmlNodeListErrors.Count;
                // Counting down from Count, index minus one addresses each match once, from the
                // last to the first, and detaches it from the root.
                for (int _nodeErrorsIndex = _nodeErrorsCnt; _nodeErrorsIndex > 0; _nodeErrorsIndex--)
                    _xmlDoc.DocumentElement.RemoveChild(_xmlNodeListErrors[_nodeErrorsIndex -1]);
            }
        }
    }

    protected void btnZapiszXml_Click(object sender, EventArgs e)
    {
        ZapiszXml();
    }


    protected void btnCsv_Click(object sender, EventArgs e)
    {

        // After Action(false, false) runs, CSV becomes the only output flagged with 1, while the
        // PDF, XML and preview flags are reset to 0 and the error-object field is emptied.
        Action(false, false);
        hfDownloadCsv.Value = "1";
        hfDownloadPdf.Value = "0";
        hfDownloadXml.Value = "0";
        hfPodglad.Value = "0";
        hfBladObjekt.Value = string.Empty;
    }


    protected void przeliczeniaBudrzetu(XmlDocument _xmlDoc)
    {

        // A missing document sends the user to SessionEnd.aspx instead of recalculating anything.
        if (_xmlDoc == null)
        {
            Response.Redirect("SessionEnd.aspx");
            return;
        }



        // 5.4 Przeliczenie Budżetu Projektu

        XmlElement _budzetProjektu_KategoriaWydatku = ((XmlElement)_xmlDoc.DocumentElement.SelectSingleNode("Wniosek/BudzetProjektu/KategoriaWydatku"));
        // These lookups match the exact category text, including Polish letters and the dash in
        // 4.4, and a mismatch yields null and a failure on first use.
        XmlElement _budzetProjektu_4_1_KosztyOgolem = ((XmlElement)_budzetProjektu_KategoriaWydatku.SelectSingleNode("Kategoria[Kategoria/@val='4.1 Koszty ogółem (4.1.1 + 4.1.2)']"));
        XmlElement _budzetProjektu_4_1_1_KosztyBezposrednie = ((XmlElement)_budzetProjektu_KategoriaWydatku.SelectSingleNode("Kategoria[Kategoria/@val='4.1.1 Koszty bezpośrednie']"));
        XmlElement _budzetProjektu_4_1_2_KosztyPosrednie = ((XmlElement)_budzetProjektu_KategoriaWydatku.SelectSingleNode("Kategoria[Kategoria/@val='4.1.2 Koszty pośrednie']"));
        XmlElement _budzetProjektu_AnalizaWskaznikowa = ((XmlElement)_budzetProjektu_KategoriaWydatku.SelectSingleNode("Kategoria[Kategoria/@val='jako % kosztów bezpośrednich (4.1.2/4.1.1)']"));
        XmlElement _budzetProjektu_4_1_3_CrossFinancingWKosztach = ((XmlElement)_budzetProjektu_KategoriaWydatku.SelectSingleNode("Kategoria[Kategoria/@val='4.1.3 Cross-financing w kosztach ogółem']"));
        XmlElement _budzetProjektu_Analiza_JakoProcent = ((XmlElement)_budzetProjektu_KategoriaWydatku.SelectSingleNode("Kategoria[Kategoria/@val='jako % wartości projektu ogółem (4.1.3/4.1)']"));
        XmlElement _budzetProjektu_4_2_PrzychodProjektu = ((XmlElement)_budzetProjektu_KategoriaWydatku.SelectSingleNode("Kategoria[Kategoria/@val='4.2 Przychód projektu']"));
        XmlElement _budzetProjektu_4_4_WnioskowaneDofinansowanie = ((XmlElement)_budzetProjektu_KategoriaWydatku.SelectSingleNode("Kategoria[Kategoria/@val='4.4 Wnioskowane dofinansowanie [4.1 – (4.2 + 4.3 )]']"));
        XmlElement _budzetProjektu_4_3_WkladWlasny = ((XmlElement)_budzetProjektu_KategoriaWydatku.SelectSingleNode("Kategoria[Kategoria/@val='4.3 Wkład własny']"));
        XmlElement _budzetProjektu_4_3_1_WTymWkladNiepieniezny = ((XmlElement)_budzetProjektu_KategoriaWydatku.SelectSingleNode("Kategoria[Kategoria/@val='4.3.1 w tym wkład niepieniężny']"));
        XmlElement _budzetProjektu_4_3_2_WTymWkladPrywatny = ((XmlElement)_budzetProjektu_KategoriaWydatku.SelectSingleNode("Kategoria[Kategoria/@val='4.3.2 w tym wkład prywatny']"));

        // suma 4.2 Przychód projektu
        double _sumaProjektu = 0;
        foreach (XmlNode _xmlNode_Rok_Przychod_Projektu in _budzetProjektu_4_2_PrzychodProjektu.SelectNodes("Rok"))
        {
            double _kwota = 0;
            // Each year is parsed with its dots turned into commas. A value that parses is written
            // back through cutDecimalText with commas turned into dots. A value that does not
            // parse is left as it was and adds nothing to the total.
            if (Double.TryParse(cutDecimalText(((XmlElement)_xmlNode_Rok_Przychod_Projektu).GetAttribute("val").Replace(".", ",")), out _kwota))
            {
                ((XmlElement)_xmlNode_Rok_Przychod_Projektu).SetAttribute("val", cutDecimalText(((XmlElement)_xmlNode_Rok_Przychod_Projektu).GetAttribute("val")).Replace(",", "."));
                // The total is stored with ToString in the current culture, and any comma in that
                // text is swapped for a dot, so totals keep the same dot form as the yearly
                // values.
                _sumaProjektu += _kwota;
            }

        }
        ((XmlElement)_budzetProjektu_4_2_PrzychodProjektu.SelectSingleNode("Ogolem")).SetAttribute("val", _sumaProjektu.ToString().Replace(",", "."));


        // Totals 4.3 Wkład własny from its own yearly values; it is not built from 4.3.1 and
        // 4.3.2, which are summed separately below.
        double _sumaWkladWlasny = 0;
        foreach (XmlNode _xmlNode_Rok_Wklad_Wlasny in _budzetProjektu_4_3_WkladWlasny.SelectNodes("Rok"))
        {
            double _kwota = 0;
            if (Double.TryParse(cutDecimalText(((XmlElement)_xmlNode_Rok_Wklad_Wlasny).GetAttribute("val").Replace(".", ",")), out _kwota))
            {
                ((XmlElement)_xmlNode_Rok_Wklad_Wlasny).SetAttribute("val", cutDecimalText(((XmlElement)_xmlNode_Rok_Wklad_Wlasny).GetAttribute("val")).Replace(",", "."));
                _sumaWkladWlasny += _kwota;
            }

        }
        ((XmlElement)_budzetProjektu_4_3_WkladWlasny.SelectSingleNode("Ogolem")).SetAttribute("val", _sumaWkladWlasny.ToString().Replace(",", "."));


        // suma 4.3.1 Wkład niepieniężny
        double _sumaWkladNiepieniezny = 0;
        foreach (XmlNode _xmlNode_Rok_W_tym_Wklad_Niepieniezany in _budzetProjektu_4_3_1_WTymWkladNiepieniezny.SelectNodes("Rok"))
        {
            double _kwota = 0;
            // The 4.3.1 and 4.3.2 totals are stored but take no part in the 4.4 or per-participant
            // figures computed later in this method.
            if (Double.TryParse(cutDecimalText(((XmlElement)_xmlNode_Rok_W_tym_Wklad_Niepieniezany).GetAttribute("val").Replace(".", ",")), out _kwota))
            {
                ((XmlElement)_xmlNode_Rok_W_tym_Wklad_Niepieniezany).SetAttribute("val", cutDecimalText(((XmlElement)_xmlNode_Rok_W_tym_Wklad_Niepieniezany).GetAttribute("val")).Replace(",", "."));
                _sumaWkladNiepieniezny += _kwota;
            }
        }
        ((XmlElement)_budzetProjektu_4_3_1_WTymWkladNiepieniezny.SelectSingleNode("Ogolem")).SetAttribute("val", _sumaWkladNiepieniezny.ToString().Replace(",", "."));

        // suma 4.3.2 W tym wklad prywatny
        double _sumaWkladPrywatny = 0;
        foreach (XmlNode _xmlNode_Rok_W_tym_Wklad_Prywatny in _budzetProjektu_4_3_2_WTymWkladPrywatny.SelectNodes("Rok"))
        {
            double _kwota = 0;
            if (Double.TryParse(cutDecimalText(((XmlElement)_xmlNode_Rok_W_tym_Wklad_Prywatny).GetAttribute("val").Replace(".", ",")), out _kwota))
            {
                ((XmlElement)_xmlNode_Rok_W_tym_Wklad_Prywatny).SetAttribute("val", cutDecimalText(((XmlElement)_xmlNode_Rok_W_tym_Wklad_Prywatny).GetAttribute("val")).Replace(",", "."));
                _sumaWkladPrywatny += _kwota;
            }

        }
        ((XmlElement)_budzetProjektu_4_3_2_WTymWkladPrywatny.SelectSingleNode("Ogolem")).SetAttribute("val", _sumaWkladPrywatny.ToString().Replace(",", "."));


        // 4.1 Koszt ogolem
        int liczbaRokowProjektu = _budzetProjektu_4_1_KosztyOgolem.SelectNodes("Rok").Count;
        // Years are matched by position, so index n of 4.1, 4.2, 4.3 and 4.4 is taken as the same
        // year. Each of those categories needs at least as many Rok elements as 4.1; otherwise the
        // indexer returns null and the call on it fails.
        for (int nodeIndex = 0; nodeIndex < liczbaRokowProjektu; nodeIndex++)
        {
            // A year's requested funding is 4.1 minus 4.2 minus 4.3, and any parse failure counts
            // as zero; for example, costs 100000, income 5000 and own contribution 15000 give
            // 80000. The result always overwrites the matching 4.4 Rok, and it stores 0 when all
            // three parses fail.
            double _sumaRoku = 0;
            double _kwota_1 = 0;
            double _kwota_2 = 0;
            double _kwota_3 = 0;

            if (Double.TryParse(cutDecimalText(((XmlElement)_budzetProjektu_4_1_KosztyOgolem.SelectNodes("Rok")[nodeIndex]).GetAttribute("val").Replace(".", ",")), out _kwota_1))
            {
                ((XmlElement)_budzetProjektu_4_1_KosztyOgolem.SelectNodes("Rok")[nodeIndex]).SetAttribute("val", cutDecimalText(((XmlElement)_budzetProjektu_4_1_KosztyOgolem.SelectNodes("Rok")[nodeIndex]).GetAttribute("val")).Replace(",", "."));
                _sumaRoku += _kwota_1;
            }

            if (Double.TryParse(cutDecimalText(((XmlElement)_budzetProjektu_4_2_PrzychodProjektu.SelectNodes("Rok")[nodeIndex]).GetAttribute("val").Replace(".", ",")), out _kwota_2))
            {
                ((XmlElement)_budzetProjektu_4_2_PrzychodProjektu.SelectNodes("Rok")[nodeIndex]).SetAttribute("val", cutDecimalText(((XmlElement)_budzetProjektu_4_2_PrzychodProjektu.SelectNodes("Rok")[nodeIndex]).GetAttribute("val")).Replace(",", "."));
                _sumaRoku -= _kwota_2;
            }

            if (Double.TryParse(cutDecimalText(((XmlElement)_budzetProjektu_4_3_WkladWlasny.SelectNodes("Rok")[nodeIndex]).GetAttribute("val").Replace(".", ",")), out _kwota_3))
            {
                ((XmlElement)_budzetProjektu_4_3_WkladWlasny.SelectNodes("Rok")[nodeIndex]).SetAttribute("val", cutDecimalText(((XmlElement)_budzetProjektu_4_3_WkladWlasny.SelectNodes("Rok")[nodeIndex]).GetAttribute("val")).Replace(",", "."));
                _sumaRoku -= _kwota_3;
            }

            // 4.4 WNIOSKOWANE DOFINANSOWANIE

            ((XmlElement)_budzetProjektu_4_4_WnioskowaneDofinansowanie.SelectNodes("Rok")[nodeIndex]).SetAttribute("val", _sumaRoku.ToString().Replace(",", "."));
        }

        // suma wnioskowanego dofinansowania
        double _sumaWnioskowanejWartosciProjektu4_4 = 0;
        // The 4.4 total sums the yearly values just written; unlike the other loops, these are
        // parsed without cutDecimalText and are not rewritten.
        foreach (XmlNode _xmlUnit in _budzetProjektu_4_4_WnioskowaneDofinansowanie.SelectNodes("Rok"))
        {
            double _kwota = 0;
            if (Double.TryParse(((XmlElement)_xmlUnit).GetAttribute("val").Replace(".", ","), out _kwota))
            {
                _sumaWnioskowanejWartosciProjektu4_4 += _kwota;
            }
        }
        ((XmlElement)_budzetProjektu_4_4_WnioskowaneDofinansowanie.SelectSingleNode("Ogolem")).SetAttribute("val", _sumaWnioskowanejWartosciProjektu4_4.ToString().Replace(",", "."));

        // Picks every Kategoria after the first whose label is 'w tym koszty personelu'. There can
        // be several, and each gets its own Ogolem summed from its own years, with unparseable
        // years counted as zero.
        XmlNodeList kategorieWydatkow = _budzetProjektu_KategoriaWydatku.SelectNodes("Kategoria[position()>1 and Kategoria/@val='w tym koszty personelu' ]");

        // suma w tym koszty personelu
        foreach (XmlNode _xmlNode in kategorieWydatkow)
        {
            XmlNodeList xnl_kwoty = _xmlNode.SelectNodes("Rok");
            double sumaLat = 0;
            foreach (XmlNode _xmlRokNode in xnl_kwoty)
            {
                double kwota = 0;
                if (Double.TryParse(((XmlElement)_xmlRokNode).GetAttribute("val").Replace(".", ","), out kwota))
                {
                    sumaLat += kwota;
                }
            }
            ((XmlElement)_xmlNode.SelectSingleNode("Ogolem")).SetAttribute("val", sumaLat.ToString().Replace(",", "."));
        }


        double liczbaUczestnikow;
        // The participant count comes from the first Wniosek/KlasyfikacjaProjektu/Ogolem found
        // anywhere in the document; an unparseable value counts as 0.
        if (!Double.TryParse(((XmlElement)_xmlDoc.DocumentElement.SelectSingleNode("//Wniosek/KlasyfikacjaProjektu/Ogolem")).GetAttribute("val").Replace(".", ","), out liczbaUczestnikow))
            liczbaUczestnikow = 0;

        double kosztyOgolem;
        // The total of 4.1 Koszty ogółem is the stored Ogolem; it is not recomputed here from the
        // yearly values.
        if (!Double.TryParse(((XmlElement)_budzetProjektu_4_1_KosztyOgolem.SelectSingleNode("Ogolem")).GetAttribute("val").Replace(".", ","), out kosztyOgolem))
            kosztyOgolem = 0;

        double kosztyNaUczestnika = 0;
        // Division happens only for a positive count, so zero or negative participants give a cost
        // per participant of 0 rather than infinity; for example, 200000 over 40 participants
        // stores 5000.
        if (liczbaUczestnikow > 0)
            kosztyNaUczestnika = kosztyOgolem / liczbaUczestnikow;

        ((XmlElement)_xmlDoc.DocumentElement.SelectSingleNode("//Wniosek/BudzetProjektu/KosztNaUczestnika")).SetAttribute("val", cutDecimalText(kosztyNaUczestnika.ToString()).Replace(",", "."));
    }
}
