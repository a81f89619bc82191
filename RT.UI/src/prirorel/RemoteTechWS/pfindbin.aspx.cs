/*
 * Takes a bin number and forwards it to the bin results page. The request carries the caller's
 * return URL, the bin type and, for type "d", a source bin. These values are read from the query
 * string on the first request and kept in page hidden values for the button handlers.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DG;
using DG.DB;
using RT.Localization;
using WebControls.Controls;

namespace prirorel.RemoteTechWS
{
	/// <summary>
	/// Summary description for pfindbin.
	/// </summary>
	public class pfindbin : DGPDAPage
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.TextBox txtBinNumber;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected pTitlebar PTitlebar1;

		private void LocalizeControls()
		{
			LocalizeControl(this.btnSearch, "SEARCH");
			LocalizeControl(this.btnCancel, "CANCEL");
		}

		private string _sURL
		{
			get
			{
				return getPageHiddenValue("_sURL");
			}
			set
			{
				setPageHiddenValue("_sURL",value);
			}
		}

		private string _sBinType
		{
			get
			{
				return getPageHiddenValue("_sBinType");
			}
			set
			{
				setPageHiddenValue("_sBinType",value);
			}
		}
		
		private int _iSourceBinID
		{
			get
			{
				return int.Parse(getPageHiddenValue("_iSourceBinID"));
			}
			set
			{
				setPageHiddenValue("_iSourceBinID",value.ToString());
			}
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			LocalizeControls();
			acquireHiddenValues(new string[] { "_sURL","_sBinType","_iSourceBinID" });

			try
			{
				if(!IsPostBack)
				{
					string sURL=Request.QueryString["s"];
					// The return URL is checked before it is stored, because Cancel and the
					// results page redirect to it. A rejected URL raises HTTP 400, shown through
					// DisplayError.
					if (!IsLocalUrl(sURL))
						throw new HttpException(400,"Bad Request");
					_sURL=sURL;
					_sBinType=Request.QueryString["bt"];
					// Only bin type "d" carries a source bin, and that value must parse as an
					// integer; other types store -1.
					if (_sBinType=="d")
						_iSourceBinID=int.Parse(Request.QueryString["sbin"]);
					else
						_iSourceBinID=-1;

					LoadUI();
				}
			}
			catch (Exception Ex)
			{
				Globals.Environment.DisplayError(Ex);
			}
		}

		private void LoadUI()
		{
			setControlFocus(this.txtBinNumber);
		}

		private static bool IsLocalUrl(string url)
		{
			if (string.IsNullOrEmpty(url))
				return true;
			string s=url.Trim();
			if (s.StartsWith("//") || s.StartsWith("/\\") || s.StartsWith("\\"))
				return false;
			int end=s.IndexOfAny(new char[] { '?','#' });
			string path=(end>=0) ? s.Substring(0,end) : s;
			return path.IndexOf(':')<0;
		}

		protected void btnSearch_Click(object sender, System.EventArgs e)
		{
			Globals.Environment.Redirect("pfindbinresults.aspx"+
											"?s="+Server.UrlEncode(this._sURL)+
											"&q="+Server.UrlEncode(this.txtBinNumber.Text)+
											"&bt="+_sBinType+
											(_sBinType=="d"?"&sbin="+_iSourceBinID:"")
										);
		}

		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			// The "{0}" placeholder in the return URL gets -1 instead of a bin identifier.
			Globals.Environment.Redirect(this._sURL.Replace("{0}","-1"));
		}

	}
}
