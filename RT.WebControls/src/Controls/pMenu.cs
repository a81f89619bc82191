/*
 * Builds a call-navigation menu inside a panel by adding link controls as it loads. Initialize
 * stores the call ID, role, meter, editability and query-string state that every link helper
 * reads. OnLoad picks, from the page ID, which entry shows as plain current-page text and calls
 * the helpers in display order. Each helper adds its controls as a side effect and returns an
 * empty string. On Blackberry or MOTOQ devices, links become script anchors that submit the form.
 * Elsewhere they are LinkButtons whose clicks raise MenuClick and then redirect, and a
 * non-editable call also gets a message block after the links.
 */
using System;
using System.Data;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.Specialized;

namespace WebControls.Controls
{
    [System.Reflection.Obfuscation(Exclude = true, Feature = "renaming", StripAfterObfuscation = true)]
    public class pMenu : Panel
    {
        /// <summary>
        /// HTML separator, a spaced vertical bar, added as a literal before every link except the
        /// first in each row.
        /// </summary>
        private string LINK_DELIM = "&nbsp;|&nbsp;";
        private int _iCallID;
        private bool _IsPrimaryTech;
        private bool _HasMeters;
        private bool _HasRequiredMeters = false;
        /// <summary>
        /// Supplies the "search" value that MakeLink carries into targets and that GetHeaderLink
        /// uses to choose its back link.
        /// </summary>
        private NameValueCollection _QueryString;
        private bool _Editable;
        /// <summary>
        /// Resource key: it is looked up for the displayed reason, and GetHeaderLink compares it
        /// against two keys to decide whether to offer Holds.
        /// </summary>
        private string _NoneditableReason;
        private bool _bBlackberry;
        private bool _bMOTOQ;

        /// <summary>
        /// A handler returning false cancels the redirect; with several handlers, only the last
        /// one's return value counts.
        /// </summary>
        public event MenuEventHandler MenuClick;
        public delegate Boolean MenuEventHandler(object source, EventArgs e);
        
        public pMenu()
        {
        }

        /// <summary>
        /// For call ID 42 this is "../calldetails/#/42", and most links append a route such as
        /// "/materials".
        /// </summary>
        private string _sAngularCallRoot { get { return _sAngularAppRoot + _iCallID; } }

        private string _sAngularAppRoot { get { return "../calldetails/#/"; } }

        /// <summary>
        /// Needs to run before OnLoad. Without it, _Editable stays false and _iCallID stays 0, so
        /// the menu shows the non-editable message and leaves out every link that requires a
        /// positive call ID.
        /// </summary>
        public void Initialize(int CallID, bool isPrimaryTech, bool hasMeters, bool hasRequiredMeters, bool editable = true, string noneditableReason = "", NameValueCollection queryString = null)
        {
            _iCallID = CallID;
            _IsPrimaryTech = isPrimaryTech;
            _HasMeters = hasMeters;
            _QueryString = queryString;
            _Editable = editable;
            _NoneditableReason = noneditableReason;
            _HasRequiredMeters = hasRequiredMeters;
        }

        private void OnClick(object source, EventArgs e)
        {
            bool Continue = true;

            if (MenuClick != null)
            {
                Continue = MenuClick(source, e);
            }

            if (Continue)
            {
                // Source is the LinkButton made in MakeLink, whose CommandArgument holds the
                // target page, including any search parameter.
                Globals.Environment.Redirect(((IButtonControl)source).CommandArgument);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // A page ID of "online_plabor_aspx" becomes "plabor.aspx". Every remaining underscore
            // also turns into a dot.
            string PageName = Page.ID.Replace("online_", "").Replace("_", ".");

            _bBlackberry = Globals.Environment.PDA.IsBlackberry;
            _bMOTOQ = Globals.Environment.PDA.IsMOTOQ;

            if (_bBlackberry || _bMOTOQ)
            {
                // Script links write their target page into this hidden field before submitting
                // the form.
                Literal l = new Literal();
                l.Text = "<input type='hidden' name='DGMenuClick' id='DGMenuClick' value='' />";
                Controls.Add(l);
            }

            string sLinks;

            // The case decides which single entry gets true and renders as unlinked text; the
            // default case links every entry. The + operands run left to right, so this order is
            // the order in which controls are added.
            switch (PageName)
            {
                case "plabor.aspx":
                    sLinks = GetHeaderLink() + 
                    MakeNewLine() + 
                    GetSummaryLink(false) +
                    GetPartsLink(false) +
                    GetMetersLink(false) +
                    GetProbRepLink(false) +
                    GetMiscLink(false) +
                    GetLaborLink(true) +
                    GetNotesLink(false) +
                    GetAttachmentsLink(false) +
                    GetSwapLink(false) +
                    GetHistoryLink(false);
                    break;
                case "pequipexchange.aspx":
                    sLinks = GetHeaderLink() +
                    MakeNewLine() +
                    GetSummaryLink(false) +
                    GetPartsLink(false) +
                    GetMetersLink(false) +
                    GetProbRepLink(false) +
                    GetMiscLink(false) +
                    GetLaborLink(false) +
                    GetNotesLink(false) +
                    GetAttachmentsLink(false) +
                    GetSwapLink(true) +
                    GetHistoryLink(false);
                    break;
                case "pnotes.aspx":
                    sLinks = GetHeaderLink() +
                    MakeNewLine() +
                    GetSummaryLink(false) +
                    GetPartsLink(false) +
                    GetMetersLink(false) +
                    GetProbRepLink(false) +
                    GetMiscLink(false) +
                    GetLaborLink(false) +
                    GetNotesLink(true) +
                    GetAttachmentsLink(false) +
                    GetSwapLink(false) +
                    GetHistoryLink(false);
                    break;
                default: 
                    sLinks = GetHeaderLink() +
                    MakeNewLine() +
                    GetSummaryLink(false) +
                    GetPartsLink(false) +
                    GetMetersLink(false) +
                    GetProbRepLink(false) +
                    GetMiscLink(false) +
                    GetLaborLink(false) +
                    GetNotesLink(false) +
                    GetAttachmentsLink(false) +
                    GetSwapLink(false) +
                    GetHistoryLink(false);
                    break;
            }

            // Runs after the links, so the message block follows them inside the panel.
            GetEditabilityInfo();
            base.OnLoad(e);
        }

        private void GetEditabilityInfo()
        {
            if (!_Editable)
            {
                HtmlGenericControl noneditableMessage = new HtmlGenericControl("fieldset");
                noneditableMessage.ID = "message-noneditable";

                noneditableMessage.Controls.Add(new HtmlGenericControl("span")
                {
                    InnerText = RT.Localization.Strings.CALL_IS_NOT_EDITABLE
                });

                var sNoneditableReason = new HtmlGenericControl("span")
                {
                    InnerText = RT.Localization.Strings.ResourceManager.GetString(_NoneditableReason),
                };

                sNoneditableReason.Attributes["class"] = "reason";

                noneditableMessage.Controls.Add(sNoneditableReason);
                Controls.Add(noneditableMessage);
            }
        }

        private string MakeNewLine()
        {
            Literal l = new Literal();
            l.Text = "<br/>";
            Controls.Add(l);
            return "";
        }

        private string MakeDelim(string LINK_DELIM)
        {
            Literal l = new Literal();
            l.Text = LINK_DELIM;
            Controls.Add(l);
            return "";
        }

        private string MakeLink(string sPage, string sTitle, bool bOnItnow, bool bIncludeSearch = true)
        {
            // The current page is shown as a pText span instead of a link, and no search parameter
            // is added.
            if (bOnItnow == true)
            {
                Literal l = new Literal();
                l.Text = "<span class='pText'>" + sTitle + "</span>";
                Controls.Add(l);
            }
            else
            {
                // For "plabor.aspx?CallID=42" with search "a b", the target becomes
                // "plabor.aspx?CallID=42&search=a%20b"; a target without "?" gets "?search="
                // instead.
                if (bIncludeSearch && _QueryString != null && _QueryString["search"] != null)
                {
                    if (sPage.Contains("?"))
                        sPage += "&";
                    else
                        sPage += "?";

                    sPage += "search=" + Uri.EscapeDataString(_QueryString["search"]);
                }

                if (_bBlackberry || _bMOTOQ)
                {
                    Literal l = new Literal();
                    // JavaScriptStringEncode protects the single-quoted script literal. Each % is
                    // doubled to %25 because the browser percent-decodes a javascript: URL before
                    // running it, so "a%20b" is sent as "a%2520b" and arrives as "a%20b".
                    // HtmlAttributeEncode then protects the double-quoted href.
                    string sScriptPage = HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(sPage).Replace("%", "%25"));
                    l.Text = "<a href=\"javascript: document.getElementById('DGMenuClick').value='" + sScriptPage + "'; document.forms[0].submit();\" class='pLink'>" + sTitle + "</a>";
                    Controls.Add(l);
                }
                else
                {
                    // Posts back instead of navigating directly, so OnClick can consult MenuClick
                    // before redirecting to CommandArgument.
                    LinkButton m = new LinkButton();
                    m.Text = sTitle;
                    m.CssClass = "pLink";
                    m.CommandArgument = sPage;
                    m.Click += new EventHandler(OnClick);
                    Controls.Add(m);
                }
            }

            return "";
        }

        private string GetHeaderLink()
        {
            string sReturn = "";

            // For a non-editable call reached from a search, the back link goes to call search and
            // skips appending the search value. Otherwise it goes to the call list and carries the
            // search along.
            if (!_Editable && _QueryString != null && !string.IsNullOrWhiteSpace(_QueryString["search"]))
                sReturn += MakeLink(_sAngularAppRoot + "callsearch", "&lt;&lt&nbsp;" + RT.Localization.Strings.MENU_SEARCH, false, false);        
            else
                sReturn += MakeLink(_sAngularAppRoot, "&lt;&lt&nbsp;" + RT.Localization.Strings.MENU_CALLS, false);

            if (_IsPrimaryTech)
            {
                // Holds stays available to the primary tech while the call is editable, and also
                // when it is locked for either of these two reason keys.
                if (_Editable || _NoneditableReason == "STATUS_DESCRIPTION_H" || _NoneditableReason == "OUT_OF_SEQUENCE")
                    sReturn += MakeDelim(LINK_DELIM) + MakeLink(_sAngularCallRoot + "/holds", RT.Localization.Strings.MENU_HOLDS, false);
            }

            if (_Editable && _IsPrimaryTech)
                sReturn += MakeDelim(LINK_DELIM) + MakeLink(_sAngularCallRoot + "/close", RT.Localization.Strings.MENU_CLOSE_CALL, false);

            return sReturn;
        }

        private string GetSummaryLink(bool bOnItNow)
        {
            return MakeLink(_sAngularCallRoot, RT.Localization.Strings.MENU_SUMMARY, bOnItNow);
        }

        private string GetPartsLink(bool bOnItNow)
        {
            return MakeDelim(LINK_DELIM) + MakeLink(_sAngularCallRoot + "/materials", RT.Localization.Strings.MENU_ITEMS, bOnItNow);
        }

        private string GetMetersLink(bool bOnItNow)
        {
            string sReturn = "";

            if (Globals.Configuration.EnableMeters && _HasMeters)
            {
                // The trailing asterisk marks a call whose meters include required ones.
                string sMeters = RT.Localization.Strings.MENU_METERS + (_HasRequiredMeters ? "*" : "");

                sReturn = MakeDelim(LINK_DELIM) + MakeLink(_sAngularCallRoot + "/meters", sMeters, bOnItNow);
            }

            return sReturn;
        }

        private string GetProbRepLink(bool bOnItNow)
        {
            return MakeDelim(LINK_DELIM) + MakeLink(_sAngularCallRoot + "/problemsandrepairs", RT.Localization.Strings.MENU_PROBLEMS_REPAIRS, bOnItNow);
        }

        private string GetMiscLink(bool bOnItNow)
        {
            return MakeDelim(LINK_DELIM) + MakeLink(_sAngularCallRoot + "/miscellaneous", RT.Localization.Strings.MENU_MISCELLANEOUS, bOnItNow);
        }

        private string GetLaborLink(bool bOnItNow)
        {
            return MakeDelim(LINK_DELIM) + MakeLink("plabor.aspx?CallID=" + _iCallID, RT.Localization.Strings.MENU_LABORS, bOnItNow);
        }

        private string GetNotesLink(bool bOnItNow)
        {
            string sReturn = "";
            // Shown only for a saved call (positive ID) when the ShowCallNotes feature's Enabled
            // option is exactly "1". The attachments and swap links below use the same test with
            // their own features.
            if (_iCallID > 0 && Globals.Configuration.GetOption(Globals.Constants.RTFeatures.ShowCallNotes, "Enabled") == "1")
				sReturn = MakeDelim(LINK_DELIM) + MakeLink("pnotes.aspx?CallID=" + _iCallID, RT.Localization.Strings.MENU_NOTES, bOnItNow);

			return sReturn;
        }

        private string GetAttachmentsLink(bool bOnItNow)
        {
            string sReturn = "";

            if (_iCallID > 0 && Globals.Configuration.GetOption(Globals.Constants.RTFeatures.AllowAttachments, "Enabled") == "1")
                sReturn = MakeDelim(LINK_DELIM) + MakeLink(_sAngularCallRoot + "/attachments", RT.Localization.Strings.MENU_ATTACHMENTS, bOnItNow);

            return sReturn;
        }

        private string GetSwapLink(bool bOnItNow)
		{
            string sReturn = "";

            if (_iCallID > 0 && Globals.Configuration.GetOption(Globals.Constants.RTFeatures.AllowEquipmentSwap, "Enabled") == "1")
                sReturn = MakeDelim(LINK_DELIM) + MakeLink("pequipexchange.aspx?CallID=" + _iCallID, RT.Localization.Strings.MENU_EXCHANGE_EQUIPMENT, bOnItNow);

            return sReturn;
        }

        private string GetHistoryLink(bool bOnItNow)
        {
            string sReturn = "";

            // History needs only a positive call ID and no feature option.
            if (_iCallID > 0)
                sReturn = MakeDelim(LINK_DELIM) + MakeLink(_sAngularCallRoot + "/history", RT.Localization.Strings.MENU_CALL_HISTORY, bOnItNow);

            return sReturn;
        }
    }
}
