/*
 * Runs the item search described by its query string and shows the matches as a paged list. Each
 * row links either to the caller's URL or, for reports, to an item detail page. Page_Load copies
 * the query-string parameters into hidden values on the first request only and sets the result
 * page to 0. LoadUI then queries SBL_Inventory.FindItemByFilter and configures lstParts from those
 * values. btnNext_Click and btnPrev_Click change the stored page number and call LoadUI again, so
 * each page is fetched fresh from the current hidden values. btnCancel_Click leaves for the
 * caller's URL.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using static DG.DB.SQLSearcher;
using DG.DB.Utils;
using prirorel.ServerBLObjects;
using UILocalization = RT.Localization;

namespace prirorel.RemoteTechWS
{
	public class pfindpartresults : DGPDAPage
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Button btnPrev1;
		protected System.Web.UI.WebControls.Button btnNext1;
		protected WebControls.Controls.pListControl lstParts;
		protected System.Web.UI.WebControls.Button btnPrev2;
		protected System.Web.UI.WebControls.Button btnNext2;
		protected System.Web.UI.WebControls.Button btnCancel;

		protected WebControls.Controls.pTitlebar PTitlebar1;

		private void LocalizeControls()
		{
			LocalizeControl(this.btnPrev1, "PREVIOUS");
			LocalizeControl(this.btnNext1, "NEXT");
			LocalizeControl(this.btnPrev2, "PREVIOUS");
			LocalizeControl(this.btnNext2, "NEXT");
			LocalizeControl(this.btnCancel, "CANCEL");
		}

		#region Hidden Values
		private int _iCallID
		{
			get { return int.Parse(this.getPageHiddenValue("_iCallID")); }
			set { this.setPageHiddenValue("_iCallID", value.ToString()); }
		}

		/// <summary>
		/// The user's search text from "q", passed unchanged to FindItemByFilter.
		/// </summary>
		private string _sPartInquiry
		{
			get { return this.getPageHiddenValue("_sPartInquiry"); }
			set { this.setPageHiddenValue("_sPartInquiry", value); }
		}

		private string _sURL
		{
			get { return CheckLocalUrl(this.getPageHiddenValue("_sURL")); }
			set { this.setPageHiddenValue("_sURL", CheckLocalUrl(value)); }
		}

		private static string CheckLocalUrl(string url)
		{
			if (string.IsNullOrEmpty(url))
				return url;
			foreach (char c in url)
			{
				if (char.IsControl(c))
					throw new ArgumentException("The return URL must be a local address.");
			}
			string u = url.TrimStart();
			if (u.StartsWith("//") || u.StartsWith("/\\") || u.StartsWith("\\"))
				throw new ArgumentException("The return URL must be a local address.");
			int colon = u.IndexOf(':');
			int end = u.IndexOfAny(new char[] { '/', '?', '#' });
			if (colon >= 0 && (end < 0 || colon < end))
				throw new ArgumentException("The return URL must be a local address.");
			return url;
		}

		/// <summary>
		/// Zero-based page of the list. It starts at 0 and moves by one on each Next or Prev click.
		/// </summary>
		private int _iResultPage
		{
			get { return int.Parse(this.getPageHiddenValue("_iResultPage")); }
			set { this.setPageHiddenValue("_iResultPage", value.ToString()); }
		}

		private bool _bReport
		{
			get { return bool.Parse(this.getPageHiddenValue("_bReport")); }
			set { this.setPageHiddenValue("_bReport", value.ToString()); }
		}

		private bool _bBinLimit
		{
			get { return bool.Parse(this.getPageHiddenValue("_bBinLimit")); }
			set { this.setPageHiddenValue("_bBinLimit", value.ToString()); }
		}

		private bool _bRelatedLimit
		{
			get { return bool.Parse(this.getPageHiddenValue("_bRelatedLimit")); }
			set { this.setPageHiddenValue("_bRelatedLimit", value.ToString()); }
		}

		private bool _bAllowedLimit
		{
			get { return bool.Parse(this.getPageHiddenValue("_bAllowedLimit")); }
			set { this.setPageHiddenValue("_bAllowedLimit", value.ToString()); }
		}

		private string _sType
		{
			get { return this.getPageHiddenValue("_sType"); }
			set { this.setPageHiddenValue("_sType", value); }
		}

		private int _iSrcBinID
		{
			get { return int.Parse(this.getPageHiddenValue("_iSrcBinID")); }
			set { this.setPageHiddenValue("_iSrcBinID", value.ToString()); }
		}
		#endregion
		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void Page_Load(object sender, System.EventArgs e)
		{
			LocalizeControls();
			this.acquireHiddenValues(new string[] { "_sPartInquiry", "_sURL", "_iResultPage", 
				"_bReport", "_bBinLimit", "_bRelatedLimit", "_bAllowedLimit", "_sType", "_iSrcBinID", "_iCallID" });

			try
			{
				if (!IsPostBack)
				{
					object callid = Request.QueryString["CallID"];
					_iCallID = (callid != null) ? int.Parse(callid.ToString()) : 0;
					_sURL = Request.QueryString["s"];
					// The r, bin, rel and ai values are parsed with bool.Parse, matching the
					// "true"/"false" values the search page writes.
					_bReport = bool.Parse(Request.QueryString["r"]);
					_sPartInquiry = Request.QueryString["q"];
					_bBinLimit = bool.Parse(Request.QueryString["bin"]);
					_bRelatedLimit = bool.Parse(Request.QueryString["rel"]);
					_bAllowedLimit = bool.Parse(Request.QueryString["ai"]);
					_sType = Request.QueryString["t"];

					if (Request.QueryString["b"] != null)
						_iSrcBinID = int.Parse(Request.QueryString["b"]);
					else
						_iSrcBinID = Basic.IDNull;

					_iResultPage = 0;

					LoadUI();
				}
			}
			catch (Exception ex)
			{
				Globals.Environment.DisplayError(ex);
			}
		}

		private void LoadUI()
		{
			DataSet ds;
			enPatternMatchType pattern = enPatternMatchType.INVARIANT_PHRASE;

			SBL_Inventory sblInv = new SBL_Inventory();
			int agentId = 0;
			// Agent 0 is passed unless the inventory limit is on, in which case the signed-in
			// agent's ID restricts the search. The related-items limit is dropped in report mode,
			// and the match pattern is always INVARIANT_PHRASE.
			if (_bBinLimit)
				agentId = Globals.Environment.AgentID;
			sblInv.FindItemByFilter(agentId, _iCallID, _bRelatedLimit && !_bReport, _bAllowedLimit, false, _sType, _iSrcBinID, _sPartInquiry, out ds, pattern);


			// The list is reset before columns are added, so each call rebuilds it from scratch.
			lstParts.Reset();
			lstParts.LimitResults();
			lstParts.AddColumnInfo("Item", "ITEM", 100);

			if (_sType != "invreq") // Invreq doesn't have qty
			{
				lstParts.AddColumnInfo("Available", "AVAILABLE", 10, WebControls.Controls.ListControlFlags.FLAG_ALIGN_RIGHT);
			}

			lstParts.AddColumnInfo("Description", "DESCRIPTION", 150);
			lstParts.AddColumnInfo("Category", "CATEGORY", 100);
			lstParts.EmptyMessage = UILocalization.Strings.THERE_ARE_CURRENTLY_NO_ITEMS_MATCHING_YOUR_QUERY;

			// In report mode rows are keyed by ItemID and link to the detail page. Otherwise rows
			// are keyed by the Item column and link straight to _sURL.
			if (_bReport)
			{
				lstParts.RowIdent = "ItemID";
				lstParts.HyperlinkText = UILocalization.Strings.VIEW;
				lstParts.HyperlinkHeader = UILocalization.Strings.ACTIONS;
				// _sURL is nested inside the detail link, so its "{0}" is moved to "{1}" to leave
				// "{0}" for the item ID. The rest of _sURL is URL-encoded. For example, "p.aspx?i={0}"
				// becomes "ppartinfo.aspx?s=p.aspx%3fi%3d{1}&id={0}".
				lstParts.URL = "ppartinfo.aspx?s=" + HttpUtility.UrlEncode(this._sURL).Replace(HttpUtility.UrlEncode("{0}"), "{1}") + "&id={0}";
			}
			else
			{
				lstParts.RowIdent = "Item";
				lstParts.HyperlinkText = UILocalization.Strings.CHOOSE;
				lstParts.HyperlinkHeader = UILocalization.Strings.ACTIONS;
				lstParts.URL = _sURL;
			}

			lstParts.HyperlinkWidth = 30;
			lstParts.ResultPage = _iResultPage;
			lstParts.CellPadding = 2;
			lstParts.CellSpacing = 0;
			// View state is off for the list, so LoadUI runs on each Next and Prev postback to
			// refill it.
			lstParts.EnableViewState = false;
			lstParts.GridLines = GridLines.Both;
			// Only the first table of the result set is shown.
			lstParts.Data = ds.Tables[0];

			// Paging buttons appear only when the user is off the first page or when more pages
			// follow. For example, on page 0 with more rows, Next is enabled and Prev is disabled;
			// on page 0 with no more rows, all four are hidden. The top pair shows only on mobile
			// devices.
			bool needsPaging = _iResultPage != 0 || lstParts.areMorePages;
			btnNext1.Enabled = lstParts.areMorePages;
			btnNext2.Enabled = lstParts.areMorePages;
			btnPrev1.Enabled = (_iResultPage != 0);
			btnPrev2.Enabled = (_iResultPage != 0);

			btnNext1.Visible = needsPaging && Globals.Environment.PDA.IsMobileDevice;
			btnNext2.Visible = needsPaging;
			btnPrev1.Visible = needsPaging && Globals.Environment.PDA.IsMobileDevice;
			btnPrev2.Visible = needsPaging;
		}

		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Passes -1 in place of "{0}" in the caller's URL, the same as cancelling the search
			// page.
			Globals.Environment.Redirect(_sURL.Replace("{0}", "-1"));
		}

		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void btnNext_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The stored page number changes before LoadUI reads it into lstParts.ResultPage.
				_iResultPage++;
			}
			catch (Exception ex)
			{
				Globals.Environment.DisplayError(ex);
			}
			LoadUI();
		}

		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void btnPrev_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Prev is enabled only when the page is not 0, so this normally lowers a page
				// number of 1 or more.
				_iResultPage--;
			}
			catch (Exception ex)
			{
				Globals.Environment.DisplayError(ex);
			}
			LoadUI();
		}

	}
}
