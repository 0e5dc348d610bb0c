<?xml version="1.0" encoding="utf-8"?>
<!-- The application as a document: every section with its labels and values, the budgets and the
     schedule as tables. Shared by the preview and the printout. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="Etykiety.xslt" />

  <xsl:template name="wniosek">
    <xsl:variable name="W" select="/Dokumenty/Wniosek" />
    <h1>Wniosek o dofinansowanie projektu</h1>
    <h2><xsl:value-of select="$W/DaneProjektu/ProgramOperacyjny/@val" /></h2>
    <p>Wersja wniosku: <xsl:value-of select="$W/NumerWersji/@val" />
      <xsl:if test="/Dokumenty/SumaKontrolna/@val != ''">, suma kontrolna: <b><xsl:value-of select="/Dokumenty/SumaKontrolna/@val" /></b></xsl:if></p>
    <h3>1. Informacje o projekcie</h3>
    <xsl:apply-templates select="$W/DaneProjektu" mode="print" />
    <h3>2. Beneficjent (projektodawca)</h3>
    <xsl:apply-templates select="$W/Beneficjent" mode="print" />
    <h3>3. Charakterystyka projektu</h3>
    <xsl:apply-templates select="$W/KlasyfikacjaProjektu" mode="print" />
    <h3>4. Budżet projektu</h3>
    <table border="1" cellpadding="2" cellspacing="0">
      <xsl:apply-templates select="$W/BudzetProjektu/KategoriaWydatku/Kategoria[not(@break='1')]" mode="print" />
    </table>
    <p><xsl:apply-templates select="$W/BudzetProjektu/KosztNaUczestnika" mode="label" />: <xsl:value-of select="$W/BudzetProjektu/KosztNaUczestnika/@val" /></p>
    <h3>Szczegółowy budżet projektu</h3>
    <table border="1" cellpadding="2" cellspacing="0">
      <xsl:apply-templates select="$W/SzczegolowyBudzetProjektu/Kategoria[not(@break='1')]" mode="print" />
    </table>
    <xsl:apply-templates select="$W/SzczegolowyBudzetProjektu" mode="print" />
    <xsl:for-each select="$W/SzczegolowyBudzetProjektu/Uzasadnieniekosztow/Uzasadnienie/Tresc">
      <p><b><xsl:value-of select="@desc" /></b><br /><xsl:value-of select="@val" disable-output-escaping="yes" /></p>
    </xsl:for-each>
    <h3>Harmonogram realizacji projektu</h3>
    <table border="1" cellpadding="2" cellspacing="0">
      <xsl:for-each select="$W/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu[position() &gt; 1]/Etap[Rok/*]">
        <tr>
          <td><xsl:value-of select="@num" /><xsl:text> </xsl:text><xsl:value-of select="Opis/@val" /></td>
          <xsl:for-each select="Rok[position() &gt; 1]/*">
            <td align="center">
              <xsl:choose>
                <xsl:when test="@val = 'checked'">X</xsl:when>
                <xsl:when test="@val = 'unchecked'">&#160;</xsl:when>
                <xsl:otherwise><xsl:value-of select="@val" /></xsl:otherwise>
              </xsl:choose>
            </td>
          </xsl:for-each>
        </tr>
      </xsl:for-each>
    </table>
    <h3>Oświadczenie</h3>
    <p>Oświadczam, że informacje zawarte we wniosku są zgodne z prawdą:
      <b><xsl:value-of select="substring('NIETAK', 1 + 3 * ($W/Oswiadczenie/@val = '1'), 3)" /></b></p>
  </xsl:template>

  <!-- a section's values, then its repeating rows as a table -->
  <xsl:template match="*" mode="print">
    <table border="0" cellpadding="2" width="100%">
      <xsl:for-each select="*[@val and not(starts-with(name(), 'LastData'))] | *[not(@val) and not(@add)]/*[@val and not(starts-with(name(), 'LastData'))]">
        <tr>
          <td valign="top" width="40%"><xsl:apply-templates select="." mode="label" /></td>
          <td><b><xsl:value-of select="@val" disable-output-escaping="yes" /></b></td>
        </tr>
      </xsl:for-each>
    </table>
    <xsl:for-each select="*[@add='1'][1]">
      <xsl:variable name="name" select="name()" />
      <p><xsl:apply-templates select="." mode="label" /></p>
      <table border="1" cellpadding="2" cellspacing="0">
        <tr><xsl:for-each select="*[not(self::Pozycja)]"><th><xsl:apply-templates select="." mode="label" /></th></xsl:for-each></tr>
        <xsl:for-each select="../*[name() = $name][not(@break='1')]">
          <tr><xsl:for-each select="*[not(self::Pozycja)]"><td><xsl:value-of select="@val" /></td></xsl:for-each></tr>
        </xsl:for-each>
      </table>
    </xsl:for-each>
  </xsl:template>

  <xsl:template match="Kategoria" mode="print">
    <tr>
      <td><xsl:value-of select="@num" /></td>
      <xsl:for-each select="*[@val] | Rok/*">
        <td><xsl:value-of select="@val" /></td>
      </xsl:for-each>
    </tr>
  </xsl:template>

  <xsl:template match="*" mode="label">
    <xsl:call-template name="label" />
  </xsl:template>
</xsl:stylesheet>
