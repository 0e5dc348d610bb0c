<?xml version="1.0" encoding="utf-8"?>
<!-- The preview: the printable application as a fragment of Podglad.aspx. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="Wydruk.xslt" />
  <xsl:output method="html" encoding="utf-8" />
  <xsl:param name="picturePath" select="'.'" />

  <xsl:template match="/">
    <div class="podglad">
      <xsl:call-template name="wniosek" />
    </div>
  </xsl:template>
</xsl:stylesheet>
