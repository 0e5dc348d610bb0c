/*
 * Keeps the per-year Rok entries in each budget Kategoria of the application XML in line with the
 * project period given by DataOd and DataDo. wyliczanieLatBudzetu does this for the general budget
 * and wyliczanieLatSzczegolowegoBudzetu for the detailed budget. Each method reads the current
 * dates and the previous LastDataOd/LastDataDo, then takes one of three paths: it drops trailing
 * years, appends new years, or rebuilds all years from the first Rok. A Kategoria's position in
 * the selected list decides what its Rok holds: position 2 stores the calendar year in val, and
 * later positions store amounts in child elements that new years start at zero. The document is
 * changed in place and nothing is returned.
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
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;


public partial class Generator : System.Web.UI.Page
{
    /// <summary>
    /// The path is chosen from how the period moved. If the start is kept and the end moved
    /// earlier, Rok elements are trimmed. If the start is kept and the end moved later, Rok
    /// elements are appended. Anything else, including a moved start or an unchanged period,
    /// rebuilds every Kategoria from its first Rok, and that rebuild also zeroes all amounts.
    /// </summary>
    protected void wyliczanieLatBudzetu(XmlDocument xmlWniosek)
    {


        if (xmlWniosek == null)
        {
            // Response.Redirect with only a URL ends the response by default, so the return below
            // is reached only if it does not.
            Response.Redirect("SessionEnd.aspx");
            return;
        }

        XmlElement wnDaneOgEl, wniosekRoot;
        XmlNodeList nodeList, syList, ukList;

        wniosekRoot = xmlWniosek.DocumentElement;
        wnDaneOgEl = (XmlElement)wniosekRoot.SelectSingleNode("Wniosek/DaneProjektu/OkresRealizacjiProjektu");

        DateTime dataOd;
        // Both formats are tried with the current culture (null provider). A val that matches
        // neither format ends the method before anything is changed.
        if (!DateTime.TryParseExact(((XmlElement)wnDaneOgEl.SelectSingleNode("DataOd")).GetAttribute("val"), new String[] { "yyyy-MM-dd", "dd.MM.yyyy" }, null, System.Globalization.DateTimeStyles.None, out dataOd))
        {
            return;
        }
        DateTime dataDo;
        if (!DateTime.TryParseExact(((XmlElement)wnDaneOgEl.SelectSingleNode("DataDo")).GetAttribute("val"), new String[] { "yyyy-MM-dd", "dd.MM.yyyy" }, null, System.Globalization.DateTimeStyles.None, out dataDo))
        {
            return;
        }

        DateTime lastDataOd;
        // An unparsable previous start is treated as equal to the current one, so the period
        // counts as "start kept".
        if (!(DateTime.TryParseExact(((XmlElement)wnDaneOgEl.SelectSingleNode("LastDataOd")).GetAttribute("val"), new String[] { "yyyy-MM-dd", "dd.MM.yyyy" }, null, System.Globalization.DateTimeStyles.None, out lastDataOd)))
        {
            lastDataOd = dataOd;
        }
        DateTime lastDataDo;
        // With both previous dates unparsable, the period looks unchanged and falls through to the
        // full rebuild, which resets every amount to 0.
        if (!(DateTime.TryParseExact(((XmlElement)wnDaneOgEl.SelectSingleNode("LastDataDo")).GetAttribute("val"), new String[] { "yyyy-MM-dd", "dd.MM.yyyy" }, null, System.Globalization.DateTimeStyles.None, out lastDataDo)))
        {
            lastDataDo = dataDo;
        }

        if (dataOd > dataDo)
        {
            return;
        }

        // Counts calendar years touched, not elapsed years. For example, 2021-03-01 to 2023-06-30
        // gives 2023 - 2021 + 1 = 3.
        int t_lat = dataDo.Year - dataOd.Year + 1;

        // Selects every Kategoria across all KategoriaWydatku groups in document order, and tc
        // below counts positions across this whole list.
        nodeList = wniosekRoot.SelectNodes("Wniosek/BudzetProjektu/KategoriaWydatku/Kategoria");

        if (dataOd == lastDataOd && dataDo < lastDataDo)
        {

            // This is the number of trailing years to drop. A previous end of 2025 and a new end
            // of 2023 give 2, so the last two Rok of each Kategoria are removed. An end moved
            // earlier within the same year gives 0, and nothing changes.
            int oldRok = lastDataDo.Year - dataDo.Year;
            XmlNodeList yr;
            int yrc;
            foreach (XmlNode xmlnn in nodeList)
            {
                yr = xmlnn.SelectNodes("Rok");
                yrc = yr.Count;
                // Removes from the last Rok backwards, so the indexes of the ones still to remove
                // keep pointing at the same nodes.
                for (int i = yrc; i > yrc - oldRok; i--)
                {

                    xmlnn.RemoveChild(yr[i - 1]);


                }

            }
            return;

        }
        else
        {
            if (dataOd == lastDataOd && dataDo > lastDataDo)
            {

                // This is the number of years to add. A previous end of 2023 and a new end of 2025
                // give 2, appended as 2024 and 2025 for v = 1 and 2.
                int dtRazy = dataDo.Year - lastDataDo.Year;
                XmlElement yrElNew = null;

                for (int v = 1; v < dtRazy + 1; v++)
                {
                    int tc = 0;
                    // tc restarts at 0 on each pass because it identifies the Kategoria by
                    // position, not the year being added.
                    syList = wniosekRoot.SelectNodes("Wniosek/BudzetProjektu/KategoriaWydatku/Kategoria");
                    foreach (XmlNode xml in syList)
                    {

                        // XmlElement.Clone is deep, so the new Rok starts as a copy of the first
                        // year, children included.
                        yrElNew = (XmlElement)xml.SelectSingleNode("Rok").Clone();
                        yrElNew.SetAttribute("val", "0");
                        // Position 2 gets the new year number. Positions above 2 have their amount
                        // children zeroed. Positions 0 and 1 keep the val of 0 set just above.
                        if (tc == 2)
                        {
                            int rr = lastDataDo.Year + v;
                            yrElNew.SetAttribute("val", rr.ToString());
                        }
                        else if (tc > 2)
                        {
                            ukList = yrElNew.ChildNodes;

                            foreach (XmlNode xmln in ukList)
                            {

                                ((XmlElement)xmln).SetAttribute("val", "0");

                            }

                        }



                        // The Kategoria's break marker is copied onto each Rok added for it.
                        if (((XmlElement)xml).GetAttribute("break") == "1")
                        {
                            yrElNew.SetAttribute("break", "1");
                        }

                        XmlNodeList lst = xml.SelectNodes("Rok");
                        // Inserting after the current last Rok keeps the years in ascending order
                        // across repeated passes of v.
                        XmlNode nd = lst[lst.Count - 1];

                        xml.InsertAfter(yrElNew, nd);
                        tc++;


                    }

                }


                return;

            }

            XmlNodeList yearList;
            int yt;

            // On the rebuild path, each Kategoria is first cut down to its first Rok, which then
            // serves as the template for every year.
            foreach (XmlNode xmln in nodeList)
            {
                yearList = xmln.SelectNodes("Rok");
                yt = yearList.Count;
                for (int i = yt; i > 1; i--)
                {

                    xmln.RemoveChild(yearList[i - 1]);


                }

            }
            // r = 0 updates the first Rok in place, and each later r appends a clone. For a start
            // year of 2022 and t_lat = 3, the position-2 Kategoria ends up with 2022, 2023 and
            // 2024.
            for (int r = 0; r < t_lat; r++)
            {
                int tc = 0;
                nodeList = wniosekRoot.SelectNodes("Wniosek/BudzetProjektu/KategoriaWydatku/Kategoria");
                foreach (XmlNode xml in nodeList)
                {

                    if (r == 0)
                    {
                        // The first Rok keeps whatever break attribute it already has; only added
                        // clones take break from the Kategoria.
                        XmlElement yrEl = (XmlElement)xml.SelectSingleNode("Rok");

                        if (tc == 2)
                        {
                            int rok = dataOd.Year + r;
                            yrEl.SetAttribute("val", rok.ToString());

                        }
                        if (tc > 2)
                        {
                            XmlNodeList ukLst = yrEl.ChildNodes;

                            foreach (XmlNode xmln in ukLst)
                            {

                                ((XmlElement)xmln).SetAttribute("val", "0");

                            }

                        }

                    }
                    else
                    {
                        // This clones the first Rok after the r = 0 pass has already set its year
                        // and zeroed its amounts. Positions 0 and 1 therefore copy that Rok's val,
                        // and later positions are zeroed again.
                        XmlElement yrElNew = (XmlElement)xml.SelectSingleNode("Rok").Clone();
                        if (tc == 2)
                        {
                            int rok = dataOd.Year + r;
                            yrElNew.SetAttribute("val", rok.ToString());
                        }
                        if (tc > 2)
                        {
                            ukList = yrElNew.ChildNodes;

                            foreach (XmlNode xmln in ukList)
                            {

                                ((XmlElement)xmln).SetAttribute("val", "0");

                            }

                        }


                        if (((XmlElement)xml).GetAttribute("break") == "1")
                        {
                            yrElNew.SetAttribute("break", "1");
                        }

                        XmlNodeList lst = xml.SelectNodes("Rok");
                        XmlNode nd = lst[lst.Count - 1];

                        xml.InsertAfter(yrElNew, nd);
                    }

                    tc++;
                }
            }


        }
    }



    /// <summary>
    /// Same year alignment as wyliczanieLatBudzetu, applied to the detailed budget
    /// (SzczegolowyBudzetProjektu/Kategoria). Here amount zeroing starts at position 4, so position
    /// 3 is cloned with its values kept, like positions 0 and 1.
    /// </summary>
    protected void wyliczanieLatSzczegolowegoBudzetu(XmlDocument xmlWniosek)
    {


        if (xmlWniosek == null)
        {
            Response.Redirect("SessionEnd.aspx");
            return;
        }

        XmlElement wnDaneOgEl, wniosekRoot;
        XmlNodeList nodeList, syList, ukList;

        wniosekRoot = xmlWniosek.DocumentElement;
        wnDaneOgEl = (XmlElement)wniosekRoot.SelectSingleNode("Wniosek/DaneProjektu/OkresRealizacjiProjektu");

        DateTime dataOd;
        if (!DateTime.TryParseExact(((XmlElement)wnDaneOgEl.SelectSingleNode("DataOd")).GetAttribute("val"), new String[] { "yyyy-MM-dd", "dd.MM.yyyy" }, null, System.Globalization.DateTimeStyles.None, out dataOd))
        {
            return;
        }
        DateTime dataDo;
        if (!DateTime.TryParseExact(((XmlElement)wnDaneOgEl.SelectSingleNode("DataDo")).GetAttribute("val"), new String[] { "yyyy-MM-dd", "dd.MM.yyyy" }, null, System.Globalization.DateTimeStyles.None, out dataDo))
        {
            return;
        }

        DateTime lastDataOd;
        if (!(DateTime.TryParseExact(((XmlElement)wnDaneOgEl.SelectSingleNode("LastDataOd")).GetAttribute("val"), new String[] { "yyyy-MM-dd", "dd.MM.yyyy" }, null, System.Globalization.DateTimeStyles.None, out lastDataOd)))
        {
            lastDataOd = dataOd;
        }
        DateTime lastDataDo;
        if (!(DateTime.TryParseExact(((XmlElement)wnDaneOgEl.SelectSingleNode("LastDataDo")).GetAttribute("val"), new String[] { "yyyy-MM-dd", "dd.MM.yyyy" }, null, System.Globalization.DateTimeStyles.None, out lastDataDo)))
        {
            lastDataDo = dataDo;
        }

        if (dataOd > dataDo)
        {
            return;
        }

        int t_lat = dataDo.Year - dataOd.Year + 1;

        // The same pointer and "val" rules as in wyliczanieLatBudzetu apply. A missing DataOd or
        // DataDo ends the method without changes, and a missing LastDataOd or LastDataDo falls back
        // to the current date.
        nodeList = wniosekRoot.SelectNodes("Wniosek/SzczegolowyBudzetProjektu/Kategoria");

        // This trims the trailing years with the same count and backward removal as in the general
        // budget.
        if (dataOd == lastDataOd && dataDo < lastDataDo)
        {

            int oldRok = lastDataDo.Year - dataDo.Year;
            XmlNodeList yr;
            int yrc;
            foreach (XmlNode xmln in nodeList)
            {
                yr = xmln.SelectNodes("Rok");
                yrc = yr.Count;
                for (int i = yrc; i > yrc - oldRok; i--)
                {
                    xmln.RemoveChild(yr[i - 1]);
                }

            }
            return;

        }
        else
        {
            if (dataOd == lastDataOd && dataDo > lastDataDo)
            {

                // The year count is the same as in the general budget, and the position-2 val
                // becomes lastDataDo.Year + v.
                int dtRazy = dataDo.Year - lastDataDo.Year;
                XmlElement yrElNew = null;

                for (int v = 1; v < dtRazy + 1; v++)
                {
                    int tc = 0;
                    syList = wniosekRoot.SelectNodes("Wniosek/SzczegolowyBudzetProjektu/Kategoria");
                    foreach (XmlNode xml in syList)
                    {
                        // Unlike wyliczanieLatBudzetu, the clone's "val" is not reset to 0 here, so
                        // positions 0, 1 and 3 copy the first year's value.
                        yrElNew = (XmlElement)xml.SelectSingleNode("Rok").Clone();
                        // Position 3 matches neither branch, so its added Rok keeps the first
                        // year's val and amount children unchanged.
                        if(tc == 2)
                        {
                            int rr = lastDataDo.Year + v;
                            yrElNew.SetAttribute("val", rr.ToString());
                        }
                        else if (tc > 3)
                        {
                            ukList = yrElNew.ChildNodes;

                            foreach (XmlNode xmln in ukList)
                            { 
                                ((XmlElement)xmln).SetAttribute("val", "0");
                            }
                        }



                        if (((XmlElement)xml).GetAttribute("break") == "1")
                        {
                            yrElNew.SetAttribute("break", "1");
                        }

                        XmlNodeList lst = xml.SelectNodes("Rok");
                        XmlNode nd = lst[lst.Count - 1];

                        xml.InsertAfter(yrElNew, nd);
                        tc++;


                    }

                }
              
                return;

            }

            XmlNodeList yearList;
            int yt;

            // The rebuild path cuts each detailed Kategoria down to its first Rok, which becomes
            // the template for every year.
            foreach (XmlNode xmln in nodeList)
            {
                yearList = xmln.SelectNodes("Rok");
                yt = yearList.Count;
                for (int i = yt; i > 1; i--)
                {
                    xmln.RemoveChild(yearList[i - 1]);
                }

            }
            for (int r = 0; r < t_lat; r++)
            {
                int tc = 0;
                nodeList = wniosekRoot.SelectNodes("Wniosek/SzczegolowyBudzetProjektu/Kategoria");
                foreach (XmlNode xml in nodeList)
                {

                    if (r == 0)
                    {
                        XmlElement yrEl = (XmlElement)xml.SelectSingleNode("Rok");

                        if (tc == 2)
                        {
                            int rok = dataOd.Year + r;
                            yrEl.SetAttribute("val", rok.ToString());
                           
                        }
                        // Zeroing starts at position 4 here, so position 3 keeps the first year's
                        // amounts through the rebuild.
                        if (tc > 3)
                        {
                            XmlNodeList ukLst = yrEl.ChildNodes;

                            foreach (XmlNode xmln in ukLst)
                            {

                                ((XmlElement)xmln).SetAttribute("val", "0");

                            }

                        }

                    }
                    else
                    {
                        // This clones the first Rok, in which the r = 0 pass left the position 3
                        // amounts intact, so each rebuilt year of position 3 repeats them.
                        XmlElement yrElNew = (XmlElement)xml.SelectSingleNode("Rok").Clone();
                        if (tc == 2)
                        {
                            int rok = dataOd.Year + r;
                            yrElNew.SetAttribute("val", rok.ToString());
                        }
                        if (tc > 3)
                        {
                            ukList = yrElNew.ChildNodes;

                            foreach (XmlNode xmln in ukList)
                            {

                                ((XmlElement)xmln).SetAttribute("val", "0");

                            }

                        }


                        // As in the general budget, only added Rok elements take the Kategoria's
                        // break marker.
                        if (((XmlElement)xml).GetAttribute("break") == "1")
                        {
                            yrElNew.SetAttribute("break", "1");
                        }

                        XmlNodeList lst = xml.SelectNodes("Rok");
                        XmlNode nd = lst[lst.Count - 1];

                        xml.InsertAfter(yrElNew, nd);
                    }

                    tc++;
                }
            }


        }
    }
}
