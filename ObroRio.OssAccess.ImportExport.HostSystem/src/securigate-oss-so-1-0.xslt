<?xml version="1.0" encoding="utf-8"?>
<!-- Securigate OSS-SO 1.0 configuration to plain OSS-SO 1.0: everything is copied but the host's
     signature. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
                xmlns:ds="http://www.w3.org/2000/09/xmldsig#">
  <xsl:template match="@*|node()">
    <xsl:copy>
      <xsl:apply-templates select="@*|node()" />
    </xsl:copy>
  </xsl:template>
  <xsl:template match="ds:Signature" />
</xsl:stylesheet>
