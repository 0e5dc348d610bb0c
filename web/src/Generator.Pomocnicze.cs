/*
 * Helpers for a web page that tidy and recompute an XML form document, where every value is stored
 * in a "val" attribute. They drop unused region and partner entries when a flag says so, recompute
 * the schedule and headcount totals, write the application version number, and cut comma-decimal
 * text to two places. XmlDocGetInt and XmlDocSetInt work on the shared workXmlDoc field, so
 * przeliczeniaCharakterystyki assigns it before calling them. A null document passed to the
 * pruning methods sends the user to SessionEnd.aspx.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Schema;


using System.Security.Cryptography;

using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


public partial class Generator : System.Web.UI.Page, IRequiresSessionState
{
    protected string directoryName = String.Empty;
    protected bool PozwalajNaNiezgodnaSume = true;
	/// <summary>
	/// Rethrows each schema validation problem, so validation stops at the first error instead of
	/// only recording it.
	/// </summary>
	private void Schemas_ValidationEventHandler(object sender, ValidationEventArgs e) 
	{
		throw(e.Exception);
	}
	
	/// <summary>
	/// Truncates without rounding by cutting characters off the end of the string. For example,
	/// "12,3456" has a fraction "3456", so i is 2 and the result is "12,34". Text with no comma, or
	/// with at most two decimals, comes back unchanged.
	/// </summary>
	protected string cutDecimalText(string str)
	{
		string[] temp = str.Split(',');
		if (temp.Length > 1 && temp[1].Length > 2)
		{
			int i = temp[1].Length - 2;
			str = str.Substring(0, str.Length - i);
		}
		return str;
	}

	protected string addZero(string str){
		return str;
	}

	protected void UsunRegiony(XmlDocument _xmlDoc)
	{
		if (_xmlDoc == null)
		{
			// Without a document the user session is treated as ended, and no pruning is
			// attempted.
			Response.Redirect("SessionEnd.aspx");
			return;
		}

		XmlElement calyKrajE = (XmlElement)_xmlDoc.DocumentElement.SelectSingleNode("//Wniosek/DaneProjektu/CalyKraj");
		// The pruning runs only when CalyKraj is "T".
		if (calyKrajE.GetAttribute("val")=="T")
		{
			// The first Miejsce entry is never changed. The second has its three fields blanked,
			// and every entry from the third onward is removed.
			XmlNodeList miejsceR = _xmlDoc.DocumentElement.SelectNodes("//Wniosek/DaneProjektu/Miejsce");

	// Usun regiony - pozostawiajac jeden pusty
			if (miejsceR.Count == 2)
			{
				((XmlElement)miejsceR[1].SelectSingleNode("Wojewodztwo")).SetAttribute("val", "");
				((XmlElement)miejsceR[1].SelectSingleNode("Powiat")).SetAttribute("val", "");
				((XmlElement)miejsceR[1].SelectSingleNode("Gmina")).SetAttribute("val", "");
			}
			else if (miejsceR.Count > 2)
			{
				((XmlElement)miejsceR[1].SelectSingleNode("Wojewodztwo")).SetAttribute("val", "");
				((XmlElement)miejsceR[1].SelectSingleNode("Powiat")).SetAttribute("val", "");
				((XmlElement)miejsceR[1].SelectSingleNode("Gmina")).SetAttribute("val", "");

				XmlElement daneProjektuE = (XmlElement)_xmlDoc.DocumentElement.SelectSingleNode("//Wniosek/DaneProjektu");
				// Removes entries from the last one down to index 2, leaving the first two in
				// place.
				for (int i = miejsceR.Count - 1; i > 1; i--)
				{
					daneProjektuE.RemoveChild(miejsceR[i]);
				}
			}
		}
	}

	protected void UsunPartnerow(XmlDocument _xmlDoc)
	{
		if (_xmlDoc == null)
		{
			Response.Redirect("SessionEnd.aspx");
			return;
		}

		XmlElement partnerzyE = (XmlElement)_xmlDoc.DocumentElement.SelectSingleNode("//Wniosek/Beneficjent/CzyPartnerzy");
		// The pruning runs only when CzyPartnerzy is "N". The first Partnerzy entry is kept as it
		// is, and every later one is removed from Beneficjent.
		if (partnerzyE.GetAttribute("val")=="N")
		{
			XmlNodeList partnerzyR = _xmlDoc.DocumentElement.SelectNodes("//Wniosek/Beneficjent/Partnerzy");

	// Usun partnerow - pozostawiajac jednego pustego
			if (partnerzyR.Count > 1)
			{
				XmlElement beneficjentE=(XmlElement)_xmlDoc.DocumentElement.SelectSingleNode("//Wniosek/Beneficjent");
				for (int i = partnerzyR.Count - 1; i > 0; i--)
				{
					beneficjentE.RemoveChild(partnerzyR[i]);
				}
			}
		}
	}

	protected void przeliczeniaHarmonogramu(XmlDocument xmlDoc)
	{
		// The XPath skips the first two EtapHarmonogramu rows, so only the third row onward gets a
		// recomputed total.
		XmlNodeList harmonogramPozycjeR = xmlDoc.DocumentElement.SelectNodes("//Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu[position()>2]/Etap");
		foreach(XmlNode etapN in harmonogramPozycjeR)
		{
			XmlNodeList rokBFinalnyR = etapN.SelectNodes("Rok/Beneficjent");
			
			int harmRazem = 0;
			foreach (XmlNode rokN in rokBFinalnyR)
			{
				int v = 0;
				// Values that are not integers, including empty ones, add nothing to the total.
				// For example, "100", "" and "250" give a Razem of 350.
				if (int.TryParse(((XmlElement)rokN).GetAttribute("val"), out v))
				{
					harmRazem += v;
				}
			}
			// A stage with no Razem element keeps its computed sum unwritten.
			if (etapN.SelectSingleNode("Razem") != null)
			{
				((XmlElement)etapN.SelectSingleNode("Razem")).SetAttribute("val", harmRazem.ToString());
			}
		}
	}

	protected void aktualizacjaWersji(XmlDocument xmlDoc)
	{
		((XmlElement)xmlDoc.DocumentElement.SelectSingleNode("Wniosek/NumerWersji")).SetAttribute("val", GWAApp.Instance.versionNo);
	}

	protected int XmlDocGetInt(string node)
	{
		// The node must exist, or the cast result is null and GetAttribute throws. Text that is
		// empty or not a number parses as 0.
		string vStr = ((XmlElement)workXmlDoc.DocumentElement.SelectSingleNode(node)).GetAttribute("val");
		int v;
		int.TryParse(vStr, out v);
		return v;
	}
	protected void XmlDocSetInt(string node, int value)
	{
		((XmlElement)workXmlDoc.DocumentElement.SelectSingleNode(node)).SetAttribute("val", value.ToString());
	}

	protected void replaceEmptyToZero(string node)
	{
		int v = XmlDocGetInt(node);
		// Any value that parses to 0, such as an empty or non-numeric one, is rewritten as "0".
		if (v == 0) XmlDocSetInt(node, v);
	}

	protected void przeliczeniaCharakterystyki(XmlDocument xmlDoc)
	{
		// This assignment must come before the calls below, because those helpers read and write
		// workXmlDoc.
		workXmlDoc = xmlDoc;
		replaceEmptyToZero("//Wniosek/KlasyfikacjaProjektu/Bezrobotni");
		replaceEmptyToZero("//Wniosek/KlasyfikacjaProjektu/WTymOsobyDlugotrwaleBezrobotne");
		replaceEmptyToZero("//Wniosek/KlasyfikacjaProjektu/OsobyNieaktywneZawodowo");
		replaceEmptyToZero("//Wniosek/KlasyfikacjaProjektu/WTymOsobyUczaceLubKsztalcaceSie");
		replaceEmptyToZero("//Wniosek/KlasyfikacjaProjektu/Zatrudnieni");
		replaceEmptyToZero("//Wniosek/KlasyfikacjaProjektu/WTymRolnicy");
		replaceEmptyToZero("//Wniosek/KlasyfikacjaProjektu/WTymSamozatrudnieni");
		replaceEmptyToZero("//Wniosek/KlasyfikacjaProjektu/WTymZatrudnieniWMikroprzedsiebiorstwach");
		replaceEmptyToZero("//Wniosek/KlasyfikacjaProjektu/WTymZatrudnieniWMalychISrednichPrzedsiebiorstwach");
		replaceEmptyToZero("//Wniosek/KlasyfikacjaProjektu/WTymZatrudnieniWDuzychPrzedsiebiorstwach");
		replaceEmptyToZero("//Wniosek/KlasyfikacjaProjektu/WTymPracownicyWGorszymPolozeniu");
		replaceEmptyToZero("//Wniosek/KlasyfikacjaProjektu/WTymCzlonkowieMniejszosciEtnicznychINarodowych");
		replaceEmptyToZero("//Wniosek/KlasyfikacjaProjektu/WTymMigranci");
		replaceEmptyToZero("//Wniosek/KlasyfikacjaProjektu/WTymOsobyNiepelnosprawne");
		// Ogolem adds only the three main groups, and the WTym subcounts are left out. For
		// example, 5 + 3 + 12 gives 20.
		int s = 0;
		s += XmlDocGetInt("//Wniosek/KlasyfikacjaProjektu/Bezrobotni");
		s += XmlDocGetInt("//Wniosek/KlasyfikacjaProjektu/OsobyNieaktywneZawodowo");
		s += XmlDocGetInt("//Wniosek/KlasyfikacjaProjektu/Zatrudnieni");
		XmlDocSetInt("//Wniosek/KlasyfikacjaProjektu/Ogolem", s);
	}
}
