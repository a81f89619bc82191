/*
 * Starts a part swap request: the user types or looks up an item, and the page checks that it
 * exists and forwards its ID to pswap1.aspx. Access depends on the field transfer feature option.
 * The Find button sends the user to pfindpart.aspx with a return URL to this page. That return
 * comes back as fp, which Page_Load puts into the item box unless it is empty or "-1".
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
	/// Summary description for pswap.
	/// </summary>
	public class pswap : DGPDAPage
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label Label2;
		protected WebControls.Controls.TextBox2 txtPartNumber;
		protected System.Web.UI.WebControls.Button btnFindPart;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected System.Web.UI.WebControls.Button btnOK;
		protected WebControls.Controls.pTitlebar PTitlebar1;

		private void LocalizeControls()
		{
			LocalizeControl( Label2, "ITEM" );
			LocalizeControl( btnCancel, "CANCEL" );
			LocalizeControl( btnOK, "OK" );
		}

		/// <summary>
		/// Access is denied unless the AllowFieldTransfer feature option is set to "1"; any other
		/// value, including none, blocks the page.
		/// </summary>
		protected override bool DenyAccess()
		{
			return ( Globals.Configuration.GetOption( Globals.Constants.RTFeatures.AllowFieldTransfer, "Enabled" ) != "1" );
		}

		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void Page_Load(object sender, System.EventArgs e)
		{
			LocalizeControls();
			acquireHiddenValues(null);
			try
			{
				if ( !IsPostBack )
				{
					// fp is filled in by pfindpart when it returns here, and "-1" means the lookup
					// was cancelled, so the box is left as it is.
					string sFindPartNumber = Request.QueryString["fp"];
					if( sFindPartNumber != null )
					{
						if( sFindPartNumber.Length > 0 && sFindPartNumber != "-1" )
						{
							txtPartNumber.Text = sFindPartNumber;
						}
					}

					LoadUI();
					setControlFocus( txtPartNumber );
				}
			}
			catch( Exception ex )
			{
				Globals.Environment.DisplayError( ex );
			}
		}

		private void LoadUI()
		{
			
		}

		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void btnFindPart_Click(object sender, System.EventArgs e)
		{
			// The return URL is encoded so that its own '?' and '{0}' reach pfindpart as a single
			// s value.
			string sFindPartURL = Server.UrlEncode( "pswap.aspx?fp={0}" );
			Globals.Environment.Redirect( "pfindpart.aspx?t=swap&r=true&s="+sFindPartURL );
		}

		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			Globals.Environment.Redirect( "ptools.aspx" );
		}

		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void btnOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				if( txtPartNumber.Text.Length == 0 )
				{
					throw new ApplicationException( Strings.NO_ITEM_SPECIFIED_ITEM_IS_REQUIRED_TO_PROCEED );
				}
			
				int iItemID = 0;
				bool bItemFound = false;
			
				try
				{
					string partNumber = txtPartNumber.Text;
					// IdentifyItem takes the part number by ref and reports through its return
					// value whether it found a match.
					bItemFound = SBL_Inventory.IdentifyItem( ref partNumber, out iItemID );
				}
				catch( DGItemIsSerializedException )
				{
					//Accepting serialzed items (code already exist to process them)
					bItemFound = true;
				}

				// Reaching this point with no match shows the not-found message; nothing is
				// redirected.
				if( !bItemFound )
				{
					throw new ApplicationException( Strings.THE_ITEM_NUMBER_YOU_BAVE_DOES_NOT_MATCH_EXISTING_PRIROREL );
				}

				// The item ID is passed on as the it query value.
				string sUrl = "pswap1.aspx?&it="+iItemID;
				Globals.Environment.Redirect( sUrl );
			}
			catch( Exception ex )
			{
                Globals.Environment.DisplayError( ex );
			}
			LoadUI();
		}
	}
}
