<?xml version="1.0" encoding="utf-8"?>
<!-- The printable application, a whole HTML page in Windows-1250 that htmldoc turns into the PDF. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="Wydruk.xslt" />
  <xsl:output method="html" encoding="windows-1250" />
  <!-- the application folder, where the printout may find its pictures -->
  <xsl:param name="picturePath" select="''" />

  <xsl:template match="/">
    <html>
      <head>
        <meta http-equiv="Content-Type" content="text/html; charset=windows-1250" />
        <title>Wniosek o dofinansowanie projektu</title>
      </head>
      <body>
        <xsl:call-template name="wniosek" />
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
