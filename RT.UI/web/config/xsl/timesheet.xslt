<?xml version="1.0" encoding="utf-8"?>
<!-- The activities time sheet of a time card (pTimeCardSummaryPreview): the XML of the procedure
     named by option PrintActivitiesTimesheet.SQLProcedure (<TimeSheet>, <Day>, <Entry>) to XSL-FO
     for the PDF renderer. Dates and times in the user's culture through urn:taTime (XslUtils). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns:fo="http://www.w3.org/1999/XSL/Format" xmlns:ta="urn:taTime" exclude-result-prefixes="ta">
    <xsl:output method="xml" indent="yes" />
    <xsl:template match="/TimeSheet">
        <fo:root>
            <fo:layout-master-set>
                <fo:simple-page-master master-name="page" page-height="29.7cm" page-width="21cm" margin="1.5cm">
                    <fo:region-body />
                </fo:simple-page-master>
            </fo:layout-master-set>
            <fo:page-sequence master-reference="page">
                <fo:flow flow-name="xsl-region-body" font-family="Helvetica" font-size="9pt">
                    <fo:block font-size="14pt" font-weight="bold">Time sheet</fo:block>
                    <fo:block>Technician: <xsl:value-of select="@TechnicianNumber" /> - <xsl:value-of select="@TechnicianName" /></fo:block>
                    <fo:block>Pay period: <xsl:value-of select="@PayPeriod" /> (<xsl:value-of select="ta:DateString(string(@PayFromDate))" /> - <xsl:value-of select="ta:DateString(string(@PayToDate))" />)</fo:block>
                    <fo:block>Status: <xsl:value-of select="@Status" /></fo:block>
                    <fo:block>Paid hours: <xsl:value-of select="@PaidHours" />  Unpaid hours: <xsl:value-of select="@UnpaidHours" /></fo:block>
                    <xsl:apply-templates select="Day[Entry or @PaidHours != 0 or @UnpaidHours != 0 or @Gaps != 0 or @Conflicts != 0]" />
                </fo:flow>
            </fo:page-sequence>
        </fo:root>
    </xsl:template>
    <xsl:template match="Day">
        <fo:block font-weight="bold" space-before="6pt">
            <xsl:value-of select="@Weekday" />
            <xsl:text> </xsl:text>
            <xsl:value-of select="ta:DateString(string(@Date))" />: paid <xsl:value-of select="@PaidHours" />, unpaid <xsl:value-of select="@UnpaidHours" />, total <xsl:value-of select="@TotalHours" /><xsl:if test="@Gaps != 0">, gaps <xsl:value-of select="@Gaps" /></xsl:if><xsl:if test="@Conflicts != 0">, conflicts <xsl:value-of select="@Conflicts" /></xsl:if>
        </fo:block>
        <xsl:for-each select="Entry">
            <fo:block margin-left="1cm">
                <xsl:value-of select="ta:TimeString(string(@TimeIn))" /> - <xsl:value-of select="ta:TimeString(string(@TimeOut))" />
                <xsl:text>  </xsl:text>
                <xsl:value-of select="@ActivityCode" />
                <xsl:text>  </xsl:text>
                <xsl:value-of select="@Hours" /> h<xsl:if test="@Paid = 0"> unpaid</xsl:if>
                <xsl:if test="@Description != ''"><xsl:text>  </xsl:text><xsl:value-of select="@Description" /></xsl:if>
                <xsl:if test="@BeginOdometer != ''"> (odometer <xsl:value-of select="@BeginOdometer" /> - <xsl:value-of select="@EndOdometer" />)</xsl:if>
            </fo:block>
        </xsl:for-each>
    </xsl:template>
</xsl:stylesheet>
