/*
 * Lists bins matching a search text one result page at a time, with a choose link per bin built
 * for the caller's return URL. The first request reads call id, source bin, return URL and search
 * text from the query string into page hidden values and starts at page 0. LoadUI reruns the
 * search and rebuilds the list on every paging click, because the list keeps no view state. Cancel
 * returns to the caller with -1 and the call id.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DG;
using DG.DB;
using static DG.DB.SQLSearcher;
using DG.DB.Utils;
using RT.Localization;
using WebControls.Controls;
using Globals;

using prirorel.ServerBLObjects;

namespace prirorel.RemoteTechWS
{
	/// <summary>
	/// Summary description for pfindbinresults.
	/// </summary>
	public class pfindbinresults : DGPDAPage
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Button btnPrev1;
		protected System.Web.UI.WebControls.Button btnNext1;
		protected pListControl lstBins;
		protected System.Web.UI.WebControls.Button btnPrev2;
		protected System.Web.UI.WebControls.Button btnNext2;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected pTitlebar PTitlebar1;

		private void LocalizeControls()
		{
			LocalizeControl(this.btnPrev1, "PREVIOUS");
			LocalizeControl(this.btnNext1, "NEXT");
			LocalizeControl(this.btnPrev2, "PREVIOUS");
			LocalizeControl(this.btnNext2, "NEXT");
			LocalizeControl(this.btnCancel, "CANCEL");
		}


		/// <summary>
		/// Call id passed back on Cancel; it is 0 when the query string has none.
		/// </summary>
		private int _iCallID
		{
			get
			{
				return int.Parse(getPageHiddenValue("_iCallID"));
			}
			set
			{
				setPageHiddenValue("_iCallID",value.ToString());
			}
		}
		
		/// <summary>
		/// Source bin given to the search filter; it is Basic.IDNull when no "sbin" was supplied.
		/// </summary>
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
		
		private string _sBinInquiry
		{
			get
			{
				return getPageHiddenValue("_sBinInquiry");
			}
			set
			{
				setPageHiddenValue("_sBinInquiry",value);
			}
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
		
		/// <summary>
		/// Zero-based result page. After the first request, only the Next and Previous handlers
		/// change it.
		/// </summary>
		private int _iResultPage
		{
			get
			{
				return int.Parse(getPageHiddenValue("_iResultPage"));
			}
			set
			{
				setPageHiddenValue("_iResultPage",value.ToString());
			}
		}


		protected void Page_Load(object sender, System.EventArgs e)
		{
			LocalizeControls();
			acquireHiddenValues(new string[] { "_iSourceBinID", "_sBinInquiry", "_sURL","_iResultPage","_iCallID" });

			try
			{
				if(!IsPostBack)
				{
					object CID=Request.QueryString["CallID"];
					if (CID!=null)
						_iCallID=int.Parse(CID.ToString());
					else
						_iCallID=0;

					if (Request.QueryString["sbin"]!=null)
						_iSourceBinID=int.Parse(Request.QueryString["sbin"]);
					else
						_iSourceBinID=Basic.IDNull;

					string sURL=Request.QueryString["s"];
					// Same relative-URL check as the bin search page. A rejected URL raises HTTP
					// 400, shown through DisplayError, and LoadUI does not run.
					if (!IsLocalUrl(sURL))
						throw new HttpException(400,"Bad Request");
					_sURL=sURL;
					_sBinInquiry=Request.QueryString["q"];
					_iResultPage=0;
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
			DataSet Result;

			enPatternMatchType MatchSearch=enPatternMatchType.MatchContains;

			SBL_Inventory.FindBinByFilter(_iSourceBinID,_sBinInquiry,out Result,MatchSearch);

			// Reset comes first because this method runs again on each paging click. The list then
			// gets its columns, empty message, BinID row key, choose link, return URL and page
			// number before its data is assigned.
			lstBins.Reset();
			lstBins.LimitResults();
            lstBins.AddColumnInfo("Warehouse", "WAREHOUSE", 100);
            lstBins.AddColumnInfo("Bin", "BIN", 100);
            lstBins.AddColumnInfo("WHDescription", "WAREHOUSE_DESC", 100);
            lstBins.AddColumnInfo("BinDescription", "BIN_DESC", 100);
            lstBins.AddColumnInfo("StockType", "STOCK_TYPE", 100);

		    lstBins.EmptyMessage = Strings.THERE_ARE_CURRENTLY_NO_BINS_MATCHING_YOUR_QUERY;
			lstBins.RowIdent = "BinID";
			lstBins.HyperlinkText = Strings.CHOOSE;
			lstBins.HyperlinkHeader = Strings.ACTIONS;
			lstBins.HyperlinkWidth = 30;

			lstBins.URL = _sURL;
			lstBins.ResultPage = _iResultPage;

			this.lstBins.CellPadding=2;
			this.lstBins.CellSpacing=0;
			this.lstBins.EnableViewState=false;
			this.lstBins.GridLines=GridLines.Both;

			lstBins.Data = Result.Tables[0];

			// Paging buttons appear only when more than one page exists. On page 0 with more rows,
			// Next is enabled and Previous disabled. On page 2 with no more rows, Previous is
			// enabled and Next disabled. The top pair also requires a mobile device.
			bool morePages = ((_iResultPage!=0) || lstBins.areMorePages);

			this.btnNext1.Enabled = lstBins.areMorePages;
			this.btnNext2.Enabled = lstBins.areMorePages;
			this.btnPrev1.Enabled = (_iResultPage!=0);
			this.btnPrev2.Enabled = (_iResultPage!=0);

			this.btnNext1.Visible = morePages	&& Globals.Environment.PDA.IsMobileDevice ;
			this.btnNext2.Visible = morePages;
			this.btnPrev1.Visible = morePages && Globals.Environment.PDA.IsMobileDevice;
			this.btnPrev2.Visible = morePages;
		}

		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			// The "{0}" in the return URL becomes -1 and the call id is appended with "&", so the
			// URL is expected to carry a query string already.
			Globals.Environment.Redirect(this._sURL.Replace("{0}","-1")+ "&CallID="+ _iCallID);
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

		/// <summary>
		/// Moves one page forward and rebuilds the list. LoadUI runs even if changing the page
		/// throws.
		/// </summary>
		protected void btnNext_Click(object sender, System.EventArgs e)
		{
			try
			{
				_iResultPage++;			
			}
			catch(Exception Ex)
			{
				Globals.Environment.DisplayError(Ex);
			}
			LoadUI();
		}
		/// <summary>
		/// Moves one page back; the Previous buttons are disabled on page 0, so this runs only from
		/// later pages.
		/// </summary>
		protected void btnPrev_Click(object sender, System.EventArgs e)
		{
			try
			{
				_iResultPage--;			
			}
			catch(Exception Ex)
			{
				Globals.Environment.DisplayError(Ex);
			}
			LoadUI();
		}
	}
}
