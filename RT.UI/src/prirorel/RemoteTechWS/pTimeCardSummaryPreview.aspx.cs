/*
 * Streams a timecard summary PDF to the browser as a download. It reads the timecard ID from TCID
 * and the report's stored procedure name from configuration. It then has SBL_Utils build the PDF
 * into a memory stream, which also returns the report name used for the file name. This happens
 * only on the first request, and any failure goes to DisplayError.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using WebControls.Controls;
using DG.DB;

using prirorel.ServerBLObjects;
using prirorel.RemoteTechObj;
using RT.Localization;
using System.IO;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace prirorel.RemoteTechWS
{
    /// <summary>
    /// Posts a preview PDF of a timecard to the browser
    /// Parameters:
    /// -- TCID = TimeCardID
    /// </summary>
    public class pTimeCardSummaryPreview : DGPDAPage
    {
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Page_Load(object sender, System.EventArgs e)
        {
            acquireHiddenValues(null);

            if (!IsPostBack)
            {
                try
                {
                    // Int32.Parse throws on a missing or non-numeric TCID, and the catch below
                    // shows that error instead of a PDF.
                    int iTimeCardID = Int32.Parse(Request.QueryString["TCID"]);

                    MemoryStream ms;

                    // The report's stored procedure name comes from the SQLProcedure option of the
                    // PrintActivitiesTimesheet feature.
                    string SQLProcedure = Globals.Configuration.GetOption(Globals.Constants.RTFeatures.PrintActivitiesTimesheet, "SQLProcedure");
                    string reportName = SBL_Utils.GetTimeSummaryPdf(
                        SQLProcedure,
                        iTimeCardID,
                        Server.MapPath("~"),
                        out ms);

                    // inform the browser what's coming
                    Response.Clear();
                    Response.ContentType = "application/pdf";
                    // The attachment disposition makes the browser save the file rather than show
                    // it. It is named from the returned report name plus .pdf.
                    Response.AddHeader("content-disposition", "attachment;filename=" + reportName + ".pdf");
                    Response.Buffer = true;
                    ms.WriteTo(Response.OutputStream);
                    Response.End();
                    ms.Flush();
                    ms.Close();

                }
                catch (Exception ex)
                {
                    Globals.Environment.DisplayError(ex);
                }
            }
        }
    }
}
