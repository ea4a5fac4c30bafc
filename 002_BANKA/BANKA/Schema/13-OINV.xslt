<?xml version="1.0" encoding="utf-8"?>
<!-- The cancelling A/R invoice of a cash sale (CALLAZA_SAPFORM storno): the invoice's XML (BOM/BO) copied with its
     total, quantities and line totals negated; UTF-16, as the code writes the result. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" encoding="utf-16" indent="yes"/>
  <xsl:template match="@*|node()">
    <xsl:copy><xsl:apply-templates select="@*|node()"/></xsl:copy>
  </xsl:template>
  <xsl:template match="Documents/row/DocTotal|Document_Lines/row/Quantity|Document_Lines/row/LineTotal">
    <xsl:copy><xsl:value-of select="-number(.)"/></xsl:copy>
  </xsl:template>
</xsl:stylesheet>
