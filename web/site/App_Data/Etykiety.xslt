<?xml version="1.0" encoding="utf-8"?>
<!-- The labels of the application's fields, shared by the form, the preview and the printout. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:template name="label">
    <xsl:variable name="n" select="name()" />
    <xsl:choose>
      <xsl:when test="$n='ProgramOperacyjny'">1.1 Program operacyjny</xsl:when>
      <xsl:when test="$n='NumerINazwaPriorytetu'">1.2 Priorytet</xsl:when>
      <xsl:when test="$n='NumerINazwaDzialania'">1.3 Działanie</xsl:when>
      <xsl:when test="$n='NumerINazwaPoddzialania'">1.4 Poddziałanie</xsl:when>
      <xsl:when test="$n='Instytucja'">1.5 Instytucja organizująca konkurs</xsl:when>
      <xsl:when test="$n='NumerKonkursu'">1.6 Numer konkursu</xsl:when>
      <xsl:when test="$n='TytulProjektu'">1.7 Tytuł projektu</xsl:when>
      <xsl:when test="$n='DataOd'">1.8 Okres realizacji projektu – od (dd.mm.rrrr)</xsl:when>
      <xsl:when test="$n='DataDo'">1.8 Okres realizacji projektu – do (dd.mm.rrrr)</xsl:when>
      <xsl:when test="$n='CalyKraj'">1.9 Obszar realizacji: cały kraj</xsl:when>
      <xsl:when test="$n='Miejsce'">1.9 Obszar realizacji projektu</xsl:when>
      <xsl:when test="$n='Wojewodztwo'">Województwo</xsl:when>
      <xsl:when test="$n='Powiat'">Powiat</xsl:when>
      <xsl:when test="$n='Gmina'">Gmina</xsl:when>
      <xsl:when test="$n='ProjektZKomponentemPonadnarodowym'">1.10 Projekt z komponentem ponadnarodowym</xsl:when>
      <xsl:when test="$n='Nazwa'">Nazwa</xsl:when>
      <xsl:when test="$n='StatusPrawny'">2.2 Status prawny</xsl:when>
      <xsl:when test="$n='PolskiNip'">Polski NIP</xsl:when>
      <xsl:when test="$n='NIP'">2.3 NIP</xsl:when>
      <xsl:when test="$n='REGON'">2.4 REGON</xsl:when>
      <xsl:when test="$n='Adres'">Adres</xsl:when>
      <xsl:when test="$n='Email'">2.6 E-mail</xsl:when>
      <xsl:when test="$n='CzyPartnerzy'">2.7 Projekt realizowany w partnerstwie</xsl:when>
      <xsl:when test="$n='Partnerzy'">2.8 Partnerzy</xsl:when>
      <xsl:when test="$n='CelProjektu'">3.1 Cel projektu</xsl:when>
      <xsl:when test="$n='GrupyDocelowe'">3.2 Grupy docelowe</xsl:when>
      <xsl:when test="$n='Dzialania'">3.3 Działania</xsl:when>
      <xsl:when test="$n='Rezultaty'">3.4 Rezultaty</xsl:when>
      <xsl:when test="$n='PotencjalProjektodawcy'">3.5 Potencjał projektodawcy</xsl:when>
      <xsl:when test="$n='Bezrobotni'">Bezrobotni</xsl:when>
      <xsl:when test="$n='WTymOsobyDlugotrwaleBezrobotne'">w tym osoby długotrwale bezrobotne</xsl:when>
      <xsl:when test="$n='OsobyNieaktywneZawodowo'">Osoby nieaktywne zawodowo</xsl:when>
      <xsl:when test="$n='WTymOsobyUczaceLubKsztalcaceSie'">w tym osoby uczące lub kształcące się</xsl:when>
      <xsl:when test="$n='Zatrudnieni'">Zatrudnieni</xsl:when>
      <xsl:when test="$n='WTymRolnicy'">w tym rolnicy</xsl:when>
      <xsl:when test="$n='WTymSamozatrudnieni'">w tym samozatrudnieni</xsl:when>
      <xsl:when test="$n='WTymZatrudnieniWMikroprzedsiebiorstwach'">w tym zatrudnieni w mikroprzedsiębiorstwach</xsl:when>
      <xsl:when test="$n='WTymZatrudnieniWMalychISrednichPrzedsiebiorstwach'">w tym zatrudnieni w małych i średnich przedsiębiorstwach</xsl:when>
      <xsl:when test="$n='WTymZatrudnieniWDuzychPrzedsiebiorstwach'">w tym zatrudnieni w dużych przedsiębiorstwach</xsl:when>
      <xsl:when test="$n='WTymPracownicyWGorszymPolozeniu'">w tym pracownicy w gorszym położeniu</xsl:when>
      <xsl:when test="$n='WTymCzlonkowieMniejszosciEtnicznychINarodowych'">w tym członkowie mniejszości etnicznych i narodowych</xsl:when>
      <xsl:when test="$n='WTymMigranci'">w tym migranci</xsl:when>
      <xsl:when test="$n='WTymOsobyNiepelnosprawne'">w tym osoby niepełnosprawne</xsl:when>
      <xsl:when test="$n='Ogolem'">Ogółem</xsl:when>
      <xsl:when test="$n='KosztNaUczestnika'">Koszt na uczestnika</xsl:when>
      <xsl:when test="$n='ZaliczycDoPomocyPublicznej'">Zaliczyć koszty pośrednie do pomocy publicznej</xsl:when>
      <xsl:when test="$n='LiczycProcentyKP'">Liczyć koszty pośrednie jako % kosztów bezpośrednich</xsl:when>
      <xsl:otherwise><xsl:value-of select="$n" /></xsl:otherwise>
    </xsl:choose>
  </xsl:template>
</xsl:stylesheet>
