using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Xsl;
using System.Xml.XPath;

namespace WebControls.Controls
{
    [System.Reflection.Obfuscation(Exclude = true, Feature = "renaming", StripAfterObfuscation = true)]
    public class pTitlebar : PlaceHolder
    {
        private string sTitlebarMode = "linked";
        public string TitlebarMode
        {
            get
            {
                return sTitlebarMode;
            }
            set
            {
                sTitlebarMode = value;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            LiteralControl control = new LiteralControl();

            XPathDocument xsl_data;
            StringReader sr;

            string sLocation = "~/config/xsl/";
            // In "linked" mode, the user "admin" (any case) gets "ptitlebar_nolink.xslt" and
            // everyone else gets "ptitlebar.xslt"; a mode "mini" would load "ptitlebar_mini.xslt".
            string sFileName = "ptitlebar" + (TitlebarMode != "linked" ? "_" + TitlebarMode : Globals.Environment.User.Equals("admin", System.StringComparison.InvariantCultureIgnoreCase) ? "_nolink" : "") + ".xslt";
            string sMapPath = System.Web.HttpContext.Current.Server.MapPath(sLocation + sFileName);

            // All content comes from the stylesheet and its parameters, so the input is just an
            // empty root element.
            sr = new StringReader("<?xml version='1.0'?><root></root>");
            xsl_data = new XPathDocument(sr);

            XslCompiledTransform transform = new XslCompiledTransform();
            // The stylesheet is loaded and compiled again on every pre-render.
            transform.Load(sMapPath);

            XsltArgumentList arguments = new XsltArgumentList();

            arguments.AddParam("CopyrightMessage", "", string.Format(RT.Localization.Strings.COPYRIGHT_MESSAGE, 2005, 2023, "Contoso Systems, LLC"));
            arguments.AddParam("TrademarkMessage", "", string.Format(RT.Localization.Strings.TRADEMARK_MESSAGE, "RemoteTech", "Contoso Systems, LLC"));
            arguments.AddParam("Version", "", "23.0.6.854");

            StringBuilder sb = new StringBuilder();
            StringWriter sw = new StringWriter(sb);
            transform.Transform(xsl_data, arguments, sw);

            // Replaces every "~" in the output, not only those at the start of paths.
            sb.Replace("~", Globals.Environment.ApplicationRootPath);

            control.Text = sb.ToString();
            this.Controls.Add(control);
            base.OnPreRender(e);
        }
    }
}
