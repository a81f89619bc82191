/*
 * Lists the serial numbers of one item, taken from a source bin when sbin is given and from a
 * technician's stock otherwise, so the user can pick one and go back to the calling page. On first
 * load, Page_Load copies the query string into page hidden values, which carry the state across
 * postbacks. LoadUI rebuilds the list from those values each time it is called. The caller passes
 * a return URL with a {0} placeholder in s; the list links to that URL, and Cancel fills the
 * placeholder with -1. Next and Previous only change the stored result page and then call LoadUI
 * again.
 */
using System;
using System.Data;
using System.Reflection;
using System.Web;
using System.Web.UI.WebControls;
using DG.DB.Utils;
using prirorel.ServerBLObjects;
using Globals;
using RT.Localization;

namespace prirorel.RemoteTechWS
{
	/// <summary>
	/// Summary description for pfindser.
	/// </summary>
	public class pfindser : DGPDAPage
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Button btnPrev1;
		protected System.Web.UI.WebControls.Button btnNext1;
		protected WebControls.Controls.pListControl lstSerials;
		protected System.Web.UI.WebControls.Button btnPrev2;
		protected System.Web.UI.WebControls.Button btnNext2;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected WebControls.Controls.pTitlebar PTitlebar1;

		private void LocalizeControls()
		{
			LocalizeControl( btnPrev1, "PREVIOUS" );
			LocalizeControl( btnNext1, "NEXT" );
			LocalizeControl( btnPrev2, "PREVIOUS" );
			LocalizeControl( btnNext2, "NEXT" );
			LocalizeControl( btnCancel, "CANCEL" );
		}

		#region Local Properties
		/// <summary>
		/// Each of these properties is stored as a string in a page hidden value and parsed again
		/// on every read, so a value must be set before it is read.
		/// </summary>
		private int _iCallID
		{
			get { return int.Parse( getPageHiddenValue( "_iCallID" ) ); }
			set { setPageHiddenValue( "_iCallID", value.ToString() ); }
		}
		private int _iItemID
		{
			get { return int.Parse( getPageHiddenValue( "_iItemID" ) ); }
			set { setPageHiddenValue( "_iItemID", value.ToString() ); }
		}

		private int _iTechnicianID
		{
			get { return int.Parse( getPageHiddenValue( "_iTechnicianID" ) ); }
			set { setPageHiddenValue( "_iTechnicianID", value.ToString() ); }
		}

		private string _sURL
		{
			get { return getPageHiddenValue( "_sURL" ); }
			set { setPageHiddenValue( "_sURL", value ); }
		}
		private int _iResultPage
		{
			get{ return int.Parse( getPageHiddenValue( "_iResultPage" ) ); }
			set{ setPageHiddenValue( "_iResultPage", value.ToString() ); }
		}

		private bool _bReport
		{
			get { return bool.Parse( getPageHiddenValue("_bReport" ) ); }
			set { setPageHiddenValue( "_bReport", value.ToString() ); }
		}

		private int _iSrcBinID
		{
			get { return int.Parse( getPageHiddenValue("_iSrcBinID" ) ); }
			set { setPageHiddenValue( "_iSrcBinID", value.ToString() ); }
		}
		#endregion
		
		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void Page_Load(object sender, System.EventArgs e)
		{
			LocalizeControls();
			// These names must match the keys the properties below use, or their values will not
			// survive a postback.
			acquireHiddenValues( new string[] {"_sURL","_iResultPage","_bReport","_iItemID","_iTechnicianID","_iSrcBinID", "_iCallID"} );
			try
			{
				if ( !IsPostBack )
				{
					// CallID is optional and becomes 0 when absent; it is only sent back by
					// Cancel.
					object oCallID = Request.QueryString["CallID"];
					if( oCallID != null )
					{
						_iCallID = int.Parse ( oCallID.ToString () );
					}
					else
					{
						_iCallID = 0;
					}
					string sURL = Request.QueryString["s"];
					// The return URL is later used directly for Cancel and for the list links, so
					// anything but a relative path is rejected before it is stored.
					if( !IsLocalUrl( sURL ) )
					{
						throw new ArgumentException( "Invalid return URL." );
					}
					_sURL = sURL;
					// r, it and tech are required: a missing or malformed value makes Parse throw,
					// and the catch below shows the error without loading the list.
					_bReport = bool.Parse( Request.QueryString["r"] );
					_iItemID = int.Parse( Request.QueryString["it"] );
					_iTechnicianID = int.Parse( Request.QueryString["tech"] );

					// The presence of sbin selects bin stock over technician stock in LoadUI;
					// Basic.IDNull marks "no bin".
					if( Request.QueryString["sbin"] != null )
					{
						_iSrcBinID = int.Parse( Request.QueryString["sbin"] );
					}
					else
					{
						_iSrcBinID = Basic.IDNull;
					}

					_iResultPage = 0;

					LoadUI();
				}
			}
			catch( Exception ex )
			{
				Globals.Environment.DisplayError( ex );
			}
		}
		private static bool IsLocalUrl( string sURL )
		{
			if( string.IsNullOrEmpty( sURL ) )
				return false;
			foreach( char c in sURL )
			{
				if( char.IsControl( c ) )
					return false;
			}
			string s = sURL.Trim().Replace( '\\', '/' );
			if( s.StartsWith( "//" ) )
				return false;
			int iEnd = s.IndexOfAny( new char[] { '/', '?', '#' } );
			int iColon = s.IndexOf( ':' );
			return iColon < 0 || ( iEnd >= 0 && iColon > iEnd );
		}

		private void LoadUI()
		{
			DataSet serials;

			SBL_Inventory localSBL = new SBL_Inventory();
			
			// The stored bin ID decides the source: BinSerials for that bin, TechSerials for the
			// technician's stock.
			if( _iSrcBinID != Basic.IDNull )
			{
				localSBL.BinSerials(_iItemID, _iSrcBinID, out serials);
			}
			else
			{
				localSBL.TechSerials(_iItemID, _iTechnicianID, out serials);
			}

			// Reset clears any earlier column setup before the columns are added again, because
			// LoadUI runs on every page change.
			lstSerials.Reset();
			lstSerials.LimitResults();
			
			lstSerials.AddColumnInfo("SerialNumber", "SERIAL", 100);
			lstSerials.AddColumnInfo("Item", "ITEM", 100);
			lstSerials.AddColumnInfo("Description", "DESCRIPTION", 150);
			lstSerials.EmptyMessage = Strings.THERE_ARE_CURRENTLY_NO_SERIAL_NUMBERS_FOR_THIS_PART_IN_YOUR_STOCK;

			if( _bReport )
			{				
				throw new NotImplementedException("Developer Error.  Report function not implemented for the pfindser page.");
			}
			else
			{
				// Each row is identified by its SerialNumber. The list links to the return URL,
				// whose {0} placeholder pswap2 reads back as the chosen serial in fs.
				lstSerials.RowIdent = "SerialNumber";
				lstSerials.HyperlinkText = Strings.CHOOSE;
				lstSerials.HyperlinkHeader = Strings.ACTIONS;
				lstSerials.URL = _sURL;
				lstSerials.HyperlinkWidth = 30;
			}
			
			// The stored result page is zero-based and decides which slice of the data the list
			// shows.
			lstSerials.ResultPage = _iResultPage;

			lstSerials.CellPadding = 2;
			lstSerials.CellSpacing = 0;
			// With view state off, the list is not kept between postbacks, so each handler that
			// shows it has to call LoadUI again.
			lstSerials.EnableViewState = false;
			lstSerials.GridLines = GridLines.Both;

			lstSerials.Data = serials.Tables[0];
		
			// Navigation shows only if there is a page before or after this one. Example: page 0
			// with more rows shows both bottom buttons, with Next enabled and Previous disabled.
			bool showNav = _iResultPage != 0 || lstSerials.areMorePages;

			btnNext1.Enabled = lstSerials.areMorePages;
			btnNext2.Enabled = lstSerials.areMorePages;
			btnPrev1.Enabled = _iResultPage != 0;
			btnPrev2.Enabled = _iResultPage != 0;

			// The top pair of buttons appears only on mobile devices; the bottom pair appears
			// whenever navigation is needed.
			btnNext1.Visible = showNav && Globals.Environment.PDA.IsMobileDevice;
			btnNext2.Visible = showNav;
			btnPrev1.Visible = showNav && Globals.Environment.PDA.IsMobileDevice;
			btnPrev2.Visible = showNav;
		}
		
		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			// The -1 tells the return page that nothing was chosen; pswap2 ignores an fs of "-1".
			Globals.Environment.Redirect( _sURL.Replace("{0}", "-1") + "&CallID=" + _iCallID );
		}

		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void btnNext_Click(object sender, System.EventArgs e)
		{
			try
			{
				_iResultPage++;
			}
			catch( Exception ex )
			{
				Globals.Environment.DisplayError( ex );
			}
				
			LoadUI();
		}

		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void btnPrev_Click(object sender, System.EventArgs e)
		{
			try
			{
				_iResultPage--;
			}
			catch( Exception ex )
			{
				Globals.Environment.DisplayError( ex );
			}

			LoadUI();
		}
	}
}
