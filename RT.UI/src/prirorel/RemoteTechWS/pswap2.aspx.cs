/*
 * Edits one swap request line: item, quantity or serial number. It works in one of two modes, kept
 * in _iFormMode. Mode 1 creates a new request from it and tech. Mode 2, chosen by an a value in
 * the query string, edits an existing request identified by TOID. LoadUI loads the item, and in
 * mode 2 the request, and SetUI turns on either the quantity box or the serial box depending on
 * whether the item is serialized. btnOK_Click uses whichever box is enabled. Find Serial goes to
 * pfindser.aspx and comes back here with the chosen serial in fs.
 */
using System;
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
	/// Summary description for pswap2.
	/// </summary>
	public class pswap2 : DGPDAPage
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label lblItem;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label lblDescription;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.Label lblCategory;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.TextBox txtQuantity;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.TextBox txtSerialNumber;
		protected System.Web.UI.WebControls.Button btnFindSerial;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected System.Web.UI.WebControls.Button btnOK;
		protected WebControls.Controls.pTitlebar PTitlebar1;

		private void LocalizeControls()
		{
			LocalizeControl( Label1, "ITEM" );
			LocalizeControl( Label2, "DESCRIPTION" );
			LocalizeControl( Label5, "CATEGORY" );
			LocalizeControl( Label3, "QUANTITY" );
			LocalizeControl( Label4, "SERIAL" );
			LocalizeControl( btnCancel, "CANCEL" );
			LocalizeControl( btnOK, "OK" );
		}

		#region Local Properties

		/// <summary>
		/// Page hidden values keep the mode and IDs between postbacks. In mode 2, LoadUI fills the
		/// item and technician IDs from the request.
		/// </summary>
		private int _iItemID
		{
			get { return int.Parse( getPageHiddenValue( "_iItemID" ) ); }
			set { setPageHiddenValue( "_iItemID", value.ToString() ); }
		}
		private int _iSourceTechnicianID
		{
			get { return int.Parse( getPageHiddenValue( "_iSourceTechnicianID" ) ); }
			set { setPageHiddenValue( "_iSourceTechnicianID", value.ToString() ); }
		}
		private int _iTOID
		{
			get { return int.Parse( getPageHiddenValue( "_iTOID" ) ); }
			set { setPageHiddenValue( "_iTOID", value.ToString() ); }
		}
		private int _iFormMode
		{
			get { return int.Parse( getPageHiddenValue( "_iFormMode" ) ); }
			set { setPageHiddenValue( "_iFormMode", value.ToString() ); }
		}
		#endregion

		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void Page_Load(object sender, System.EventArgs e)
		{
			LocalizeControls();
			acquireHiddenValues(new string[] {"_iSourceTechnicianID","_iItemID","_iTOID","_iFormMode"});
			try
			{
				
				if ( !IsPostBack )
				{
					// Only the presence of a is checked, not its value; pswap2's own Find Serial
					// link sends a=e.
					if( Request.QueryString["a"] != null )
					{
						_iFormMode = 2;
						_iTOID = int.Parse( Request.QueryString["TOID"] );
					}
					else
					{
						_iFormMode = 1;
						_iItemID = int.Parse( Request.QueryString["it"] );
						_iSourceTechnicianID = int.Parse( Request.QueryString["tech"] );
						txtQuantity.Text = "1";
					}

					// LoadUI clears the serial box, so the serial returned in fs has to be applied
					// after it and not before.
					LoadUI();


					string sFindSerial = Request.QueryString["fs"];
					if( sFindSerial != null )
					{
						// "-1" is what pfindser sends on Cancel, meaning no serial was chosen.
						if( sFindSerial.Length > 0 && sFindSerial != "-1" )
						{
							txtSerialNumber.Text = sFindSerial;
						}
					}
				}
			}
			catch( Exception ex )
			{
				Globals.Environment.DisplayError( ex );
			}
		}

		private void LoadUI()
		{
			txtSerialNumber.Text = "";
			ItemInfo ii;

			TOInfo TO = null;
			if( _iFormMode == 1 )
				SBL_Inventory.ItemInfo(_iItemID, 1, out ii);
			else
			{
				// TOInfo returns both the request and its item. The item and source technician IDs
				// are saved here so that OK and Find Serial can use them in mode 2.
				SBL_Inventory.TOInfo(_iTOID, out TO, out ii);
				_iItemID = ii.ItemID;
				_iSourceTechnicianID = TO.SourceTechnicianID;
			}

			LocalizeControl( lblDescription, ii.Description );
			LocalizeControl( lblItem, ii.Item );
			LocalizeControl( lblCategory, ii.Category );
			// The bNewRecord argument is not read by SetUI.
			SetUI(true, ii.Serialized);

			if( _iFormMode == 2 )
			{
				// In mode 2 the stored quantity, and for a serialized item the stored serial,
				// replace the defaults that SetUI just set.
				LocalizeControl( txtQuantity, Globals.Environment.Format.Double(TO.Quantity,-1) );
				if( ii.Serialized )
				{
					LocalizeControl( txtSerialNumber, TO.SerialNumber );
				}
			}
		}

		private void SetUI( bool bNewRecord, bool bSerialized )
		{
			// A serialized item is swapped one unit at a time, so the quantity is fixed at 1 and
			// only the serial can be entered. Otherwise only the quantity can be entered and the
			// serial is cleared.
			if( bSerialized )
			{
				txtQuantity.Text = "1";
				txtQuantity.Enabled = false;
				txtQuantity.BackColor = System.Drawing.SystemColors.ButtonFace;
				txtSerialNumber.Enabled = true;
				setControlFocus( txtSerialNumber );
			}
			else
			{
				txtQuantity.Enabled = true;
				txtSerialNumber.Enabled = false;
				txtSerialNumber.BackColor = System.Drawing.SystemColors.ButtonFace; 
				txtSerialNumber.Text = "";
				btnFindSerial.Enabled = false;
				setControlFocus( txtQuantity );
			}

			btnCancel.Enabled = true;
			btnCancel.Visible = true;
		}

		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void btnOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				string sDestURL = "";
				// The enabled box, set by SetUI from the item's serialized flag, picks the path.
				// Quantity paths send a blank serial; serial paths always send quantity 1.
				if( txtQuantity.Enabled )
				{

					int iQuantity;
					try
					{
						// Non-numeric text gives the friendly message. A number too large for an
						// int throws OverflowException, which is not caught here, so the outer
						// catch shows it as is.
						iQuantity = int.Parse( txtQuantity.Text );
					}
					catch( FormatException )
					{
						throw new ApplicationException( Strings.PLEASE_ENTER_A_VALID_QUANTITY );
					}

					// Zero and negative quantities are rejected, so only 1 or more reaches the
					// business layer.
					if( iQuantity <= 0 )
					{
						throw new ApplicationException( Strings.PLEASE_ENTER_A_VALID_QUANTITY );
					}
					
					// Mode 1 creates a new request for the current agent and returns to the tools
					// page; mode 2 updates the existing request and returns to the swap
					// information page.
					if( _iFormMode == 1 )
					{
						SBL_Inventory.RequestSwapItem( _iItemID, iQuantity, "", _iSourceTechnicianID, Globals.Environment.AgentID );
						sDestURL = "ptools.aspx";
					}
					else
					{
						SBL_Inventory.UpdateTO( _iTOID, _iItemID, iQuantity, "", _iSourceTechnicianID );
						sDestURL = "pswapinfo.aspx";
					}
				}
				else if( txtSerialNumber.Enabled )
				{
					// The serial is checked against a 30-character limit before it is used.
					Globals.Environment.CheckTextLength( Strings.SERIAL, txtSerialNumber.Text, 30, true );
					
					if( _iFormMode == 1 )
					{
						SBL_Inventory.RequestSwapItem( _iItemID, 1, txtSerialNumber.Text, _iSourceTechnicianID, Globals.Environment.AgentID );
						sDestURL = "ptools.aspx";
					}
					else
					{
						SBL_Inventory.UpdateTO( _iTOID, _iItemID, 1, txtSerialNumber.Text, _iSourceTechnicianID );
						sDestURL = "pswapinfo.aspx";
					}
				}
	
				Globals.Environment.Redirect( sDestURL );
			}
			catch( Exception ex )
			{
				Globals.Environment.DisplayError( ex );
				// After an error the form is loaded again from stored data, which also clears the
				// serial box.
				LoadUI();
			}
		}

		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]		
		protected void btnFindSerial_Click(object sender, System.EventArgs e)
		{
			string sDestinationURL;

			// The return URL includes the IDs that Page_Load needs to rebuild the same mode: it
			// and tech for mode 1, and a and TOID for mode 2. pfindser puts the chosen serial into
			// {0}. With r=false and no sbin, pfindser lists the technician's stock as links that
			// can be chosen.
			if( _iFormMode == 1 )
			{
				sDestinationURL = Server.UrlEncode( "pswap2.aspx?fs={0}&it="+_iItemID+"&tech="+_iSourceTechnicianID );
				Globals.Environment.Redirect( "pfindser.aspx?r=false&it="+_iItemID+"&tech="+_iSourceTechnicianID+"&s="+sDestinationURL );
			}
			else
			{
				sDestinationURL = Server.UrlEncode( "pswap2.aspx?fs={0}&" + "a=e&TOID=" + _iTOID );
				Globals.Environment.Redirect( "pfindser.aspx?r=false&it="+_iItemID+"&tech="+_iSourceTechnicianID+"&s="+sDestinationURL );
			}
		}

		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Cancel returns to the page the current mode came from.
			if( _iFormMode == 1 )
				Globals.Environment.Redirect( "ptools.aspx" );
			else
				Globals.Environment.Redirect( "pswapinfo.aspx" );
		}
	}
}
