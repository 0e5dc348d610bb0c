<?xml version="1.0" encoding="utf-8"?>
<!-- The editor form: every editable value of the application as one field named by its path, in
     document order, so that the page reads each value back into its own node. All sections are
     rendered; the one named by "mode" is shown. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="Etykiety.xslt" />
  <xsl:output method="html" encoding="utf-8" indent="no" />
  <xsl:param name="mode" select="'divTableTitle'" />
  <xsl:variable name="W" select="/Dokumenty/Wniosek" />
  <xsl:variable name="S" select="/Dokumenty/Slowniki/Slowniki" />
  <!-- quotes for script arguments: a rule's path may hold apostrophes -->
  <xsl:variable name="apos">'</xsl:variable>
  <xsl:variable name="quot">"</xsl:variable>

  <xsl:template match="/">
    <div id="gwaForm">
      <xsl:call-template name="section">
        <xsl:with-param name="id" select="'divTableTitle'" />
        <xsl:with-param name="content">
          <h2><xsl:value-of select="$W/DaneProjektu/ProgramOperacyjny/@val" /></h2>
          <p>Wniosek o dofinansowanie projektu. Wybierz część wniosku z menu, aby ją wypełnić; pasek narzędzi pozwala utworzyć nowy wniosek, otworzyć zapisany, zapisać go, sprawdzić i wydrukować.</p>
        </xsl:with-param>
      </xsl:call-template>
      <xsl:call-template name="section">
        <xsl:with-param name="id" select="'divTableInformacjeOProjekcie'" />
        <xsl:with-param name="content"><h3>1. Informacje o projekcie</h3><xsl:apply-templates select="$W/DaneProjektu" mode="fields" /></xsl:with-param>
      </xsl:call-template>
      <xsl:call-template name="section">
        <xsl:with-param name="id" select="'divTableBeneficjent'" />
        <xsl:with-param name="content"><h3>2. Beneficjent (projektodawca)</h3><xsl:apply-templates select="$W/Beneficjent" mode="fields" /></xsl:with-param>
      </xsl:call-template>
      <xsl:call-template name="section">
        <xsl:with-param name="id" select="'divTableCharakterystyka'" />
        <xsl:with-param name="content">
          <h3>3. Charakterystyka projektu</h3>
          <xsl:apply-templates select="$W/KlasyfikacjaProjektu" mode="fields" />
          <input type="button" value="Przelicz uczestników" onclick="gwaCommand('WyliczanieCharakterystyki')" />
        </xsl:with-param>
      </xsl:call-template>
      <xsl:call-template name="section">
        <xsl:with-param name="id" select="'divTableOswiadczenie'" />
        <xsl:with-param name="content">
          <h3>Oświadczenie</h3>
          <p><xsl:apply-templates select="$W/Oswiadczenie" mode="input" /> Oświadczam, że informacje zawarte we wniosku są zgodne z prawdą.</p>
        </xsl:with-param>
      </xsl:call-template>
      <xsl:call-template name="section">
        <xsl:with-param name="id" select="'divTableBudzet'" />
        <xsl:with-param name="content">
          <h3>4. Budżet projektu</h3>
          <table class="grid"><xsl:apply-templates select="$W/BudzetProjektu/KategoriaWydatku/Kategoria" mode="row" /></table>
          <table class="fields"><xsl:apply-templates select="$W/BudzetProjektu/KosztNaUczestnika" mode="line" /></table>
          <input type="button" value="Przelicz budżet" onclick="gwaCommand('WyliczanieBudzetu')" />
        </xsl:with-param>
      </xsl:call-template>
      <xsl:call-template name="section">
        <xsl:with-param name="id" select="'divTableSzczegolowyBudzet'" />
        <xsl:with-param name="content">
          <h3>Szczegółowy budżet projektu</h3>
          <table class="grid"><xsl:apply-templates select="$W/SzczegolowyBudzetProjektu/Kategoria" mode="row" /></table>
          <input type="button" value="Dodaj zadanie" onclick="gwaCommand('AllRows')" />
          <input type="button" value="Przelicz budżet" onclick="gwaCommand('WyliczanieSzczegolowegoBudzetu')" />
          <table class="fields">
            <xsl:apply-templates select="$W/SzczegolowyBudzetProjektu/*[@val]" mode="line" />
            <xsl:for-each select="$W/SzczegolowyBudzetProjektu/Uzasadnieniekosztow/Uzasadnienie/Tresc">
              <tr><td class="label"><xsl:value-of select="@desc" /></td><td><xsl:apply-templates select="." mode="input" /></td></tr>
            </xsl:for-each>
          </table>
        </xsl:with-param>
      </xsl:call-template>
      <xsl:call-template name="section">
        <xsl:with-param name="id" select="'divTableHarmonogram'" />
        <xsl:with-param name="content">
          <h3>Harmonogram realizacji projektu</h3>
          <xsl:apply-templates select="$W/HarmonogramRealizacjiProjektu/Harmonogram" />
        </xsl:with-param>
      </xsl:call-template>
      <xsl:if test="/Dokumenty/ListaBledow/Blad">
        <div id="gwaErrors" class="errors">
          <xsl:for-each select="/Dokumenty/ListaBledow/Blad">
            <div><a href="#" onclick="return gwaShowError('{@inDiv}', '{translate(@nazwaObjektu, $apos, $quot)}', '{@pozycja}')"><xsl:value-of select="@opisPola" /></a>: <xsl:value-of select="@opisBledu" /></div>
          </xsl:for-each>
        </div>
      </xsl:if>
    </div>
  </xsl:template>

  <xsl:template name="section">
    <xsl:param name="id" />
    <xsl:param name="content" />
    <div id="{$id}" class="section">
      <xsl:if test="$id != $mode">
        <xsl:attribute name="style">display:none</xsl:attribute>
      </xsl:if>
      <xsl:copy-of select="$content" />
    </div>
  </xsl:template>

  <!-- path of a node from Wniosek down, without predicates: the name its field posts under -->
  <xsl:template name="path">
    <xsl:for-each select="ancestor-or-self::*[ancestor-or-self::Wniosek]">
      <xsl:if test="position() &gt; 1">/</xsl:if>
      <xsl:value-of select="name()" />
    </xsl:for-each>
  </xsl:template>

  <!-- a section's fields: single values as labelled lines, repeating rows as tables -->
  <xsl:template match="*" mode="fields">
    <table class="fields">
      <xsl:for-each select="*[@val] | *[not(@val) and not(@add)]/*[@val]">
        <xsl:apply-templates select="." mode="line" />
      </xsl:for-each>
    </table>
    <xsl:for-each select="*[@add='1'][1]">
      <xsl:variable name="name" select="name()" />
      <xsl:variable name="rows" select="../*[name() = $name]" />
      <h4><xsl:call-template name="label" /></h4>
      <table class="grid">
        <tr>
          <xsl:for-each select="*[not(self::Pozycja)]"><th><xsl:call-template name="label" /></th></xsl:for-each>
          <th />
        </tr>
        <xsl:for-each select="$rows[not(@break='1')]">
          <tr>
            <xsl:for-each select="*[not(self::Pozycja)]"><td><xsl:apply-templates select="." mode="input" /></td></xsl:for-each>
            <td><xsl:variable name="p"><xsl:call-template name="path" /></xsl:variable>
              <input type="button" value="Usuń" onclick="gwaCommand('Usun', '{$p}', '', '{count(preceding-sibling::*[name() = $name]) + 1}')" /></td>
          </tr>
        </xsl:for-each>
      </table>
      <xsl:variable name="p"><xsl:call-template name="path" /></xsl:variable>
      <input type="button" value="Dodaj wiersz" onclick="gwaCommand('Row', '{$p}', '', '1')" />
      <xsl:if test="self::Miejsce">
        <input type="button" value="Dodaj kolumnę gmina" onclick="gwaCommand('Col', '{$p}', 'Gmina', '')" />
      </xsl:if>
    </xsl:for-each>
  </xsl:template>

  <xsl:template match="*" mode="line">
    <tr>
      <xsl:if test="starts-with(name(), 'LastData')"><xsl:attribute name="style">display:none</xsl:attribute></xsl:if>
      <td class="label"><xsl:call-template name="label" /></td><td><xsl:apply-templates select="." mode="input" /></td>
    </tr>
  </xsl:template>

  <!-- one value: a posted field when it may be edited, else its text -->
  <xsl:template match="*" mode="input">
    <xsl:variable name="p"><xsl:call-template name="path" /></xsl:variable>
    <xsl:variable name="id">
      <xsl:value-of select="$p" />
      <xsl:if test="../Pozycja">-<xsl:value-of select="../Pozycja/@val" /></xsl:if>
    </xsl:variable>
    <xsl:variable name="n" select="name()" />
    <xsl:choose>
      <xsl:when test="@break='1' or @break='3'">
        <span class="value"><xsl:value-of select="@val" /></span>
      </xsl:when>
      <xsl:when test="$n='LastDataOd' or $n='LastDataDo'">
        <input type="hidden" name="{$p}" id="{$p}" value="{../*[name() = concat('Data', substring-after($n, 'LastData'))]/@val}" />
      </xsl:when>
      <xsl:when test="$n='Okres' or $n='Oswiadczenie'">
        <xsl:variable name="on" select="substring('checked1', 1 + 7 * ($n='Oswiadczenie'), 7 - 6 * ($n='Oswiadczenie'))" />
        <xsl:variable name="off" select="substring('unchecked0', 1 + 9 * ($n='Oswiadczenie'), 9 - 8 * ($n='Oswiadczenie'))" />
        <input type="hidden" name="{$p}" value="{@val}" />
        <input type="checkbox" id="{$id}" onclick="this.previousSibling.value = this.checked ? '{$on}' : '{$off}'">
          <xsl:if test="@val = $on"><xsl:attribute name="checked">checked</xsl:attribute></xsl:if>
        </input>
      </xsl:when>
      <xsl:when test="$n='CalyKraj' or $n='CzyPartnerzy' or $n='PolskiNip' or $n='ProjektZKomponentemPonadnarodowym' or $n='ZaliczycDoPomocyPublicznej' or $n='LiczycProcentyKP' or $n='CrossFinancing' or $n='PomocPubliczna'">
        <select name="{$p}" id="{$id}" onchange="gwaFlagChanged(this)">
          <xsl:if test="string(@val) = ''"><option value="" /></xsl:if>
          <xsl:call-template name="options">
            <xsl:with-param name="list" select="$S/TakNie/Opcja" />
            <xsl:with-param name="current" select="@val" />
          </xsl:call-template>
        </select>
      </xsl:when>
      <xsl:when test="$n='NumerINazwaPriorytetu' or $n='NumerINazwaDzialania' or $n='NumerINazwaPoddzialania' or $n='Instytucja' or $n='Wojewodztwo'">
        <xsl:variable name="priorytet" select="$S/Priorytety/Priorytet[@val = $W/DaneProjektu/NumerINazwaPriorytetu/@val]" />
        <select name="{$p}" id="{$id}" onchange="gwaCommand('Otwarty')">
          <option value="" />
          <xsl:call-template name="options">
            <xsl:with-param name="current" select="@val" />
            <xsl:with-param name="list" select="$S/Priorytety/Priorytet[$n='NumerINazwaPriorytetu'][@val != '']
              | $priorytet/Dzialanie[$n='NumerINazwaDzialania']
              | $priorytet/Dzialanie[@val = $W/DaneProjektu/NumerINazwaDzialania/@val]/Poddzialanie[$n='NumerINazwaPoddzialania']
              | $S/Instytucje/Instytucja[$n='Instytucja'] | $S/Wojewodztwa/Wojewodztwo[$n='Wojewodztwo']" />
          </xsl:call-template>
        </select>
      </xsl:when>
      <xsl:when test="$n='CelProjektu' or $n='GrupyDocelowe' or $n='Dzialania' or $n='Rezultaty' or $n='PotencjalProjektodawcy' or $n='Tresc'">
        <textarea name="{$p}" id="{$id}" rows="4" cols="80"><xsl:value-of select="@val" /></textarea>
      </xsl:when>
      <xsl:otherwise>
        <input type="text" name="{$p}" id="{$id}" value="{@val}">
          <xsl:if test="parent::KlasyfikacjaProjektu and $n='Ogolem'"><xsl:attribute name="readonly">readonly</xsl:attribute></xsl:if>
          <xsl:if test="$n='DataOd' or $n='DataDo'">
            <xsl:attribute name="class">date</xsl:attribute>
            <xsl:attribute name="onchange">gwaDateChanged()</xsl:attribute>
          </xsl:if>
        </input>
      </xsl:otherwise>
    </xsl:choose>
  </xsl:template>

  <xsl:template name="options">
    <xsl:param name="list" />
    <xsl:param name="current" />
    <xsl:for-each select="$list">
      <option value="{@val}">
        <xsl:if test="@val = $current"><xsl:attribute name="selected">selected</xsl:attribute></xsl:if>
        <xsl:value-of select="@val" />
        <xsl:if test="@opis"><xsl:value-of select="concat(' – ', @opis)" /></xsl:if>
      </option>
    </xsl:for-each>
  </xsl:template>

  <!-- budget rows: one cell per value, years as columns; templates stay hidden -->
  <xsl:template match="Kategoria" mode="row">
    <xsl:if test="not(@break='1')">
      <xsl:variable name="p"><xsl:call-template name="path" /></xsl:variable>
      <tr>
        <xsl:attribute name="class">
          <xsl:choose>
            <xsl:when test="Kategoria/@desc='Zadanie'">task</xsl:when>
            <xsl:when test="@csvType='3' or @csvType='4' or position() = 3">head</xsl:when>
            <xsl:when test="@add='-1'">sum</xsl:when>
          </xsl:choose>
        </xsl:attribute>
        <td class="num"><xsl:value-of select="@num" /></td>
        <xsl:for-each select="*">
          <xsl:if test="position() = 2 and ../@csvType and not(../CrossFinancing)"><td colspan="3" /></xsl:if>
          <xsl:choose>
            <xsl:when test="self::Rok and *">
              <xsl:for-each select="*">
                <td colspan="{4 - count(../*)}"><xsl:apply-templates select="." mode="input" /></td>
              </xsl:for-each>
            </xsl:when>
            <xsl:otherwise>
              <td colspan="{1 + 2 * (self::Rok and count(../../*/Rok/*) &gt; count(../../*/Rok))}"><xsl:apply-templates select="." mode="input" /></td>
            </xsl:otherwise>
          </xsl:choose>
        </xsl:for-each>
        <xsl:if test="@csvType='4'"><td /></xsl:if>
        <td>
          <xsl:if test="@guid != '' and @csvType='1'">
            <input type="button" value="Dodaj pozycję" onclick="gwaCommand('Guid', '{$p}', '{@guid}', '2')" />
            <input type="button" value="Usuń zadanie" onclick="gwaCommand('UsunGuid', '{$p}', '', '{@guid}')" />
          </xsl:if>
          <xsl:if test="@guid != '' and @csvType='2'">
            <input type="button" value="Usuń pozycję" onclick="gwaCommand('Usun', '{$p}', '', '{count(preceding-sibling::Kategoria) + 1}')" />
          </xsl:if>
        </td>
      </tr>
    </xsl:if>
  </xsl:template>

  <!-- schedule: years and quarters or months as columns, one row per stage line -->
  <xsl:template match="Harmonogram">
    <xsl:variable name="head" select="EtapHarmonogramu[2]" />
    <xsl:variable name="first" select="EtapHarmonogramu[1]/Etap[1]" />
    <table class="grid">
      <tr class="head">
        <th>Zadanie / etap</th>
        <xsl:for-each select="$head/Etap[2]/Rok[position() &gt; 1]">
          <xsl:variable name="i" select="position() + 1" />
          <th colspan="{count($first/Rok[$i]/*)}"><xsl:value-of select="@val" /></th>
        </xsl:for-each>
        <th />
      </tr>
      <tr class="head">
        <th />
        <xsl:for-each select="$first/Rok[position() &gt; 1]">
          <xsl:variable name="i" select="position() + 1" />
          <xsl:for-each select="Okres">
            <xsl:variable name="k" select="position()" />
            <th><xsl:value-of select="$head/Etap[3 + ($i = 2)]/Rok[$i]/Okres[$k]/@val" /></th>
          </xsl:for-each>
          <xsl:for-each select="Beneficjent"><th>osoby</th></xsl:for-each>
        </xsl:for-each>
        <th />
      </tr>
      <xsl:for-each select="EtapHarmonogramu[position() &gt; 2]">
        <xsl:variable name="stage" select="position() + 2" />
        <xsl:for-each select="Etap">
          <tr>
            <xsl:if test="position() = 1"><xsl:attribute name="class">task</xsl:attribute></xsl:if>
            <td><xsl:value-of select="@num" /><xsl:text> </xsl:text><xsl:apply-templates select="Opis" mode="input" /></td>
            <xsl:for-each select="Rok[position() &gt; 1]/*">
              <td><xsl:apply-templates select="." mode="input" /></td>
            </xsl:for-each>
            <td>
              <xsl:choose>
                <xsl:when test="position() = 1">
                  <input type="button" value="Dodaj wiersz" onclick="gwaCommand('GuidHarmonogram', 'Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu/Etap', '{@guid}', '1')" />
                </xsl:when>
                <!-- the personnel rows, below the task rows, start with their own heading row -->
                <xsl:when test="@guidPersonel and not(preceding-sibling::Etap/@guidPersonel)">
                  <input type="button" value="Dodaj osobę" onclick="gwaCommand('GuidHarmonogramOsoba', 'Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu/Etap', '{@guidPersonel}', '1')" />
                  <input type="button" value="Usuń personel" onclick="gwaCommand('UsunGuidPersonel', 'Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu/Etap', '', '{@guidPersonel}')" />
                </xsl:when>
                <xsl:otherwise>
                  <input type="button" value="Usuń wiersz" onclick="gwaCommand('Usun', 'Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu[{$stage}]/Etap', '', '{position()}')" />
                </xsl:otherwise>
              </xsl:choose>
            </td>
          </tr>
        </xsl:for-each>
      </xsl:for-each>
    </table>
  </xsl:template>

</xsl:stylesheet>
