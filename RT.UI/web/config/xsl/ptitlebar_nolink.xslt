<?xml version="1.0" encoding="utf-8"?>
<!-- Title bar without links (pTitlebar for the admin user, and mode "nolink" for the sign-in page). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
    <xsl:output method="html" omit-xml-declaration="yes" />
    <xsl:param name="CopyrightMessage" />
    <xsl:param name="TrademarkMessage" />
    <xsl:param name="Version" />
    <xsl:template match="/">
        <div class="titlebar">
            <b>RemoteTech</b>
            <xsl:text> </xsl:text>
            <small><xsl:value-of select="$Version" /></small>
            <div class="smalltext" title="{$TrademarkMessage}"><xsl:value-of select="$CopyrightMessage" /></div>
        </div>
    </xsl:template>
</xsl:stylesheet>
