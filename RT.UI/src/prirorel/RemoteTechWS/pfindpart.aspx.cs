/*
 * Lets a user enter an item search and pick filter options, then passes the search to
 * pfindpartresults.aspx through its query string. On the first request Page_Load copies the
 * caller's query string (CallID, s, r, t, b) into page hidden values, and LoadUI decides which
 * filter boxes show and which start checked. The hidden values carry these settings across the
 * postback that btnSearch_Click or btnCancel_Click handles. Both handlers redirect, and cancel
 * returns to the caller's URL.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DG.DB.Utils;
using UILocalization = RT.Localization;

namespace prirorel.RemoteTechWS
{
	public class pfindpart : DGPDAPage
	{

		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.TextBox txtPartNumber;
		protected System.Web.UI.WebControls.CheckBox chkBinLimit;
		protected System.Web.UI.WebControls.CheckBox chkRelatedLimit;
		protected System.Web.UI.WebControls.CheckBox chkAllowedLimit;
		protected System.Web.UI.WebControls.Button btnCancel;

		protected WebControls.Controls.pTitlebar PTitlebar1;

		protected override void Localize()
		{
			Title = UILocalization.Strings.FIND_ITEM;
			LocalizeControl(this.btnSearch, "SEARCH");
			LocalizeControl(this.chkBinLimit, "SEARCH_ONLY_MY_INVENTORY");
			LocalizeControl(this.chkRelatedLimit, "SEARCH_ONLY_RELATED_ITEMS");
			LocalizeControl(this.chkAllowedLimit, "SEARCH_ONLY_ALLOWED_ITEMS");
			LocalizeControl(this.btnCancel, "CANCEL");
		}


		#region Hidden Values
		/// <summary>
		/// Parsed from the hidden value on each read. Page_Load stores 0 when no CallID is given.
		/// </summary>
		private int _iCallID
		{
			get { return int.Parse(getPageHiddenValue("_iCallID")); }
			set { setPageHiddenValue("_iCallID", value.ToString()); }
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

		private string _sReport
		{
			get { return this.getPageHiddenValue("_sReport"); }
			set { this.setPageHiddenValue("_sReport", value); }
		}

		private string _sType
		{
			get { return this.getPageHiddenValue("_sType"); }
			set { this.setPageHiddenValue("_sType", value); }
		}

		/// <summary>
		/// Holds Basic.IDNull when the query string has no "b".
		/// </summary>
		private int _iSrcBinID
		{
			get { return int.Parse(this.getPageHiddenValue("_iSrcBinID")); }
			set { this.setPageHiddenValue("_iSrcBinID", value.ToString()); }
		}
		#endregion

		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// These keys match the ones used by the hidden-value properties above.
			this.acquireHiddenValues(new string[]
                                     {
                                         "_sURL", "_sReport", "_sType", "_iSrcBinID", "_iCallID"
                                     });

			try
			{
				// Query-string values are read only on the first request; postbacks use the hidden
				// values instead.
				if (!IsPostBack)
				{
					object callid = Request.QueryString["CallID"];
					_iCallID = (callid != null) ? int.Parse(callid.ToString()) : 0;
					_sURL = Request.QueryString["s"];
					_sReport = Request.QueryString["r"];
					_sType = Request.QueryString["t"];

					if (Request.QueryString["b"] != null)
						_iSrcBinID = int.Parse(Request.QueryString["b"]);
					else
						_iSrcBinID = Basic.IDNull;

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
			// Reports and the "invreq" and "transfer" types hide and uncheck all three filters, so
			// the search sends each one as "false". The "part" type starts with the inventory
			// filter on, and every other type starts with it off.
			if (bool.Parse(_sReport) || _sType == "invreq" || _sType == "transfer")
			{
				chkRelatedLimit.Checked = false;
				chkRelatedLimit.Visible = false;
				chkBinLimit.Checked = false;
				chkBinLimit.Visible = false;
				chkAllowedLimit.Checked = false;
				chkAllowedLimit.Visible = false;
			}
			else if (_sType == "part")
			{
				chkBinLimit.Checked = true;
			}
			else
			{
				chkBinLimit.Checked = false;
			}

			setControlFocus(txtPartNumber);
		}

		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void btnSearch_Click(object sender, System.EventArgs e)
		{
			// A query made only of percent signs, such as "%%%", is cleared and the page stays.
			// Any other text, including empty text, is sent on.
			if (!System.Text.RegularExpressions.Regex.IsMatch(txtPartNumber.Text, @"^[%]+$"))
			{
				// Checkbox states are sent as lowercase "true" or "false", which the results page
				// reads with bool.Parse. _iSrcBinID and _iCallID are passed along so the next page
				// can restore them.
				Globals.Environment.Redirect(
					"pfindpartresults.aspx?r=" + _sReport +
					"&s=" + Server.UrlEncode(_sURL) +
					"&q=" + Server.UrlEncode(txtPartNumber.Text) +
					"&bin=" + chkBinLimit.Checked.ToString().ToLower() +
					"&rel=" + chkRelatedLimit.Checked.ToString().ToLower() +
					"&ai=" + chkAllowedLimit.Checked.ToString().ToLower() +
					"&t=" + _sType +
					"&b=" + _iSrcBinID +
					"&CallID=" + _iCallID);
			}
			else
			{
				txtPartNumber.Text = string.Empty;
				return;
			}
		}

		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			// The caller's "{0}" placeholder receives -1, so "p.aspx?i={0}" returns to
			// "p.aspx?i=-1".
			Globals.Environment.Redirect(_sURL.Replace("{0}", "-1"));
		}
	}
}
