<?xml version="1.0" encoding="utf-8"?>
<!-- Service call summary (option CompletionOptions.AttachmentTemplate): the rows of the summary
     procedure (option CompletionOptions.SQLProcedure, as DataSet XML) become an XSL-FO document,
     one line per field, and the customer's signature when one was given. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns:fo="http://www.w3.org/1999/XSL/Format">
    <xsl:output method="xml" indent="yes" />
    <xsl:param name="ShowMeterCredits" />
    <xsl:param name="EnableHelpDesk" />
    <xsl:param name="ShowRemarks" />
    <xsl:param name="IncludePriceInformation" />
    <xsl:param name="HasSignature" />
    <xsl:param name="SignatureImage" />
    <xsl:param name="SignatureName" />
    <xsl:param name="SignatureTime" />
    <xsl:template match="/">
        <fo:root>
            <fo:layout-master-set>
                <fo:simple-page-master master-name="page" page-width="210mm" page-height="297mm" margin="15mm">
                    <fo:region-body />
                </fo:simple-page-master>
            </fo:layout-master-set>
            <fo:page-sequence master-reference="page">
                <fo:flow flow-name="xsl-region-body" font-family="Helvetica" font-size="10pt">
                    <xsl:for-each select="/*/*">
                        <fo:block font-size="14pt">Service call summary <xsl:value-of select="CallNumber" /></fo:block>
                        <xsl:call-template name="field"><xsl:with-param name="label">Call date</xsl:with-param><xsl:with-param name="value" select="translate(substring(CallDate, 1, 16), 'T', ' ')" /></xsl:call-template>
                        <xsl:call-template name="field"><xsl:with-param name="label">Status</xsl:with-param><xsl:with-param name="value" select="Status" /></xsl:call-template>
                        <xsl:call-template name="field"><xsl:with-param name="label">Customer</xsl:with-param><xsl:with-param name="value" select="CustomerName" /></xsl:call-template>
                        <xsl:call-template name="field"><xsl:with-param name="label">Address</xsl:with-param><xsl:with-param name="value" select="Address" /></xsl:call-template>
                        <xsl:call-template name="field"><xsl:with-param name="label">Caller</xsl:with-param><xsl:with-param name="value" select="Caller" /></xsl:call-template>
                        <xsl:call-template name="field"><xsl:with-param name="label">Equipment</xsl:with-param><xsl:with-param name="value" select="concat(EquipmentNumber, ' ', Model, ' ', SerialNumber)" /></xsl:call-template>
                        <xsl:call-template name="field"><xsl:with-param name="label">Problem</xsl:with-param><xsl:with-param name="value" select="Description" /></xsl:call-template>
                        <xsl:call-template name="field"><xsl:with-param name="label">Technician</xsl:with-param><xsl:with-param name="value" select="Technician" /></xsl:call-template>
                        <xsl:call-template name="field"><xsl:with-param name="label">Labor hours</xsl:with-param><xsl:with-param name="value" select="LaborHours" /></xsl:call-template>
                        <xsl:call-template name="field"><xsl:with-param name="label">Meter readings</xsl:with-param><xsl:with-param name="value" select="MeterReadings" /></xsl:call-template>
                        <xsl:call-template name="field"><xsl:with-param name="label">Materials</xsl:with-param><xsl:with-param name="value" select="Materials" /></xsl:call-template>
                        <xsl:call-template name="field"><xsl:with-param name="label">Incomplete</xsl:with-param><xsl:with-param name="value" select="IncompleteDescription" /></xsl:call-template>
                        <xsl:if test="$ShowRemarks = 'true'">
                            <xsl:call-template name="field"><xsl:with-param name="label">Remarks</xsl:with-param><xsl:with-param name="value" select="Remarks" /></xsl:call-template>
                        </xsl:if>
                    </xsl:for-each>
                    <xsl:if test="$HasSignature = 'true'">
                        <fo:block>Signed by <xsl:value-of select="$SignatureName" /> on <xsl:value-of select="$SignatureTime" /></fo:block>
                        <fo:block><fo:external-graphic src="{$SignatureImage}" /></fo:block>
                    </xsl:if>
                </fo:flow>
            </fo:page-sequence>
        </fo:root>
    </xsl:template>
    <!-- One line "label: value"; empty fields are left out. -->
    <xsl:template name="field">
        <xsl:param name="label" />
        <xsl:param name="value" />
        <xsl:if test="normalize-space($value) != ''">
            <fo:block><xsl:value-of select="$label" />: <xsl:value-of select="$value" /></fo:block>
        </xsl:if>
    </xsl:template>
</xsl:stylesheet>
