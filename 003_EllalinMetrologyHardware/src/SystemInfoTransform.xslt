<?xml version="1.0" encoding="utf-8"?>
<!-- Upgrades a systemInfo.config older than version 1.0.0.0 (same elements, no namespace) to
     version 1.0.0.0: the elements move into the systeminfo1000 namespace, and a Transform element
     reports the outcome (status OK, or Error when the file holds no SystemInfo element). -->
<xsl:stylesheet version="1.0"
                xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
                xmlns:si="http://www.ellalin.com/metrology/systeminfo1000"
                exclude-result-prefixes="si">
  <xsl:output method="xml" indent="yes" encoding="utf-8"/>

  <xsl:template match="/">
    <xsl:element name="configuration" namespace="http://www.ellalin.com/metrology/systeminfo1000">
      <xsl:attribute name="version">1.0.0.0</xsl:attribute>
      <xsl:variable name="systemInfo" select="/*[local-name()='configuration']/*[local-name()='SystemInfo']"/>
      <xsl:choose>
        <xsl:when test="$systemInfo">
          <xsl:element name="Transform" namespace="http://www.ellalin.com/metrology/systeminfo1000">
            <xsl:attribute name="status">OK</xsl:attribute>
            <xsl:attribute name="description">Upgraded to version 1.0.0.0.</xsl:attribute>
            <xsl:attribute name="version">1.0.0.0</xsl:attribute>
          </xsl:element>
          <xsl:apply-templates select="$systemInfo"/>
        </xsl:when>
        <xsl:otherwise>
          <xsl:element name="Transform" namespace="http://www.ellalin.com/metrology/systeminfo1000">
            <xsl:attribute name="status">Error</xsl:attribute>
            <xsl:attribute name="description">The file holds no SystemInfo element.</xsl:attribute>
            <xsl:attribute name="version">1.0.0.0</xsl:attribute>
          </xsl:element>
        </xsl:otherwise>
      </xsl:choose>
    </xsl:element>
  </xsl:template>

  <xsl:template match="*">
    <xsl:element name="{local-name()}" namespace="http://www.ellalin.com/metrology/systeminfo1000">
      <xsl:copy-of select="@*"/>
      <xsl:apply-templates/>
    </xsl:element>
  </xsl:template>
</xsl:stylesheet>
