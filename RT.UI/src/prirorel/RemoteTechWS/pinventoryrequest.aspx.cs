/*
 * Builds an inventory request from a needed-by date, remarks and a list of parts with quantities,
 * submits it and returns to the tools page. Each part typed in is resolved to an item id and kept
 * as a list item. The item's value is the item id, and its attributes hold the part number and
 * quantity. Before redirecting to the part search page, the page stores its view state, date and
 * remarks in session. On the GET back with "fp", it treats the request as a postback, reloads that
 * stored view state once, and puts back the date, remarks and chosen part.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using RT.Localization;
using DG;
using DG.DB;
using WebControls.Controls;
using Globals;
    using DG.DB.Utils;

using prirorel.ServerBLObjects;

namespace prirorel.RemoteTechWS
{
	/// <summary>
	/// Summary description for pinventoryrequest.
	/// </summary>
	public class pinventoryrequest : DGPDAPage
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label lblDateNeeded;
		protected System.Web.UI.WebControls.TextBox txtDateNeeded;
		protected System.Web.UI.WebControls.Label lblRemarks;
		protected System.Web.UI.WebControls.TextBox txtRemarks;
		protected System.Web.UI.WebControls.Label lblPartsNeeded;
		protected System.Web.UI.WebControls.Button btnRemove;
		protected ListBox2 lstPartsNeeded;
		protected System.Web.UI.WebControls.Button btnAddPart;
		protected System.Web.UI.WebControls.Button btnAddPart2;
		protected System.Web.UI.WebControls.TextBox txtNeededPart;
		protected System.Web.UI.WebControls.Button btnFindPart;
		protected System.Web.UI.WebControls.Label lblQty;
		protected System.Web.UI.WebControls.TextBox txtQty;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected System.Web.UI.WebControls.Button btnOK;
		protected pTitlebar PTitlebar1;

		private void LocalizeControls()
		{
			LocalizeControl(this.lblDateNeeded,"DATE_NEEDED");
			LocalizeControl(this.lblRemarks,"REMARKS");
			LocalizeControl(this.lblPartsNeeded,"ITEMS_NEEDED");
			LocalizeControl(this.btnRemove,"REMOVE_ITEM");
			LocalizeControl(this.btnAddPart,"ADD_ITEM");
			LocalizeControl(this.btnAddPart2,"ADD_ITEM");
			LocalizeControl(this.lblQty,"QUANTITY");
			LocalizeControl(this.btnCancel,"CANCEL");
			LocalizeControl(this.btnOK,"OK");
		}

        #region Special View State Handling

        /// <summary>
        /// Set only by SaveSpecialViewState. It tells SavePageStateToPersistenceMedium to keep this
        /// request's view state in session instead of in the page.
        /// </summary>
        bool _bSpecial = false;



        /// <summary>
        /// When returning from part search with "fp" on a GET, form values are read as a postback
        /// so the restored view state is applied. The base method runs either way: Mono's page
        /// loads a saved view state only after it has run.
        /// </summary>
        protected override NameValueCollection DeterminePostBackMode()
        {
            NameValueCollection postBack = base.DeterminePostBackMode();
            // Need to capture all form values even 
            // If querystring posted back
            if(fp!=null)
                return Request.Form;
            else
                return postBack;
        }

        /// <summary>
        /// View state held in session between the part search redirect and the return. It reads as
        /// null if the session lookup throws.
        /// </summary>
        private object _ViewState
        {
            get
            {
                try
                {
                    return HttpContext.Current.Session["InvRequest_Pre_ViewState"];
                }
                catch
                {
                    return null;
                }
            }
            set
            {
                HttpContext.Current.Session["InvRequest_Pre_ViewState"] = value;
            }
        }

        /// <summary>
        /// Remarks copied to session before the part search redirect; RestoreSpecialViewState
        /// writes them back and clears them.
        /// </summary>
        private string _sRemarks
        {
            get
            {
                return HttpContext.Current.Session["InvRequest_Pre_sRemarks"].ToString();
            }
            set
            {
                HttpContext.Current.Session["InvRequest_Pre_sRemarks"] = value;
            }
        }
        private string _sDateNeeded
        {
            get
            {
                return HttpContext.Current.Session["InvRequest_Pre_sDateNeeded"].ToString();
            }
            set
            {
                HttpContext.Current.Session["InvRequest_Pre_sDateNeeded"] = value;
            }
        }



        /// <summary>
        /// Part number returned by the part search page. It is null unless the request is a GET
        /// with a non-empty "fp", so ordinary postbacks never trigger the restore.
        /// </summary>
        private string fp
        {
            get
            {
                if (Request.QueryString["fp"] != null
                    && Request.HttpMethod=="GET")
                {
                    string s = Request.QueryString["fp"];
                    if (s.Length > 0)
                        return s;
                }
                return null;
            }
        }

        /// <summary>
        /// A "-1" means no part was chosen, so the part box is left alone. Date and remarks are
        /// restored either way, and their session copies are cleared.
        /// </summary>
        private void RestoreSpecialViewState()
        {
            if (fp != null)
            {
                if (fp != "-1")
                {
                    this.txtNeededPart.Text = fp;
                }
                this.txtDateNeeded.Text = this._sDateNeeded;
                this.txtRemarks.Text = this._sRemarks;
                _sDateNeeded = "";
                _sRemarks = "";
            }
        }

        /// <summary>
        /// Called just before the Response.Redirect in btnFindPart_Click. That redirect does not
        /// end the request, so the page still saves its state, and the flag sends that state into
        /// session.
        /// </summary>
        private void SaveSpecialViewState()
        {
            _bSpecial=true;
            base.SaveViewState();
            base.SaveControlState();
            this._sRemarks = this.txtRemarks.Text;
            this._sDateNeeded = this.txtDateNeeded.Text;
        }

        protected override void SavePageStateToPersistenceMedium(object viewState)
        {
            if (_bSpecial == true)
            {
                _ViewState = viewState;
            }
            else
            {
                base.SavePageStateToPersistenceMedium(viewState);
            }
        }

        /// <summary>
        /// Stored view state is returned once and then cleared, so later requests load state from
        /// the page as usual.
        /// </summary>
        protected override object LoadPageStateFromPersistenceMedium()
        {
            if (_ViewState == null)
            {
                return base.LoadPageStateFromPersistenceMedium();
            }
            else
            {
                object ViewState = _ViewState;
                _ViewState = null;
                return ViewState;
            }
        }
        #endregion

		protected void Page_Load(object sender, System.EventArgs e)
		{
			LocalizeControls();
			acquireHiddenValues(null);

			try
			{
                // Runs before the IsPostBack check. On the return from part search that check is
                // true, so LoadUI does not wipe the restored part number.
                RestoreSpecialViewState();

				if(!IsPostBack)
				{
                    if (Globals.Environment.PDA.IsMOTOQ)
                    {
                        // MotoQ device cannot handle
                        // onclick for URL
                        this.btnAddPart.Visible = false;
                        this.btnAddPart2.Visible = true;
                    }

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
			// Resets the entry fields after every add attempt and after a failed submit; the parts
			// list itself is not touched.
			this.txtQty.Text="1";
			this.txtNeededPart.Text="";

			setControlFocus(this.txtNeededPart);
		}

		protected void btnRemove_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (lstPartsNeeded.SelectedIndex>=0)
				{
					lstPartsNeeded.Items.Remove(lstPartsNeeded.SelectedItem);
				}
				else
				{
					throw new ApplicationException(Strings.YOU_MUST_SELECT_AN_ITEM_TO_REMOVE);
				}
				
			}
			catch (Exception Ex)
			{
				Globals.Environment.DisplayError(Ex);
			}		
		}

		protected void btnAddPart_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (txtNeededPart.Text.Length>0)
				{				
					// The quantity must parse as a positive integer. A parse failure is rethrown
					// with a localized message, while 0 or below raises its own message, which
					// passes the FormatException handler.
					int Qty=1;
					try
					{
						Qty=Globals.Environment.Format.ParseInt(this.txtQty.Text,true,"QUANTITY");
						if (Qty<=0) 
							throw new ApplicationException(Strings.QUANTITY_MUST_BE_A_POSITIVE_VALUE);
					}
					catch(FormatException)
					{
						throw new FormatException(Strings.PLEASE_ENTER_A_VALID_NUMERIC_VALUE_IN_THE_QUANTITY_FIELD);
					}

					string PartNumber=this.txtNeededPart.Text;
					int ItemID;
                    try
                    {
                        // Resolves the typed number to an item id. A serialized item raises
                        // DGItemIsSerializedException with its id in Data["ItemID"], and that item
                        // is still added.
                        SBL_Inventory.IdentifyItem(ref PartNumber, out ItemID);
                    }
                    catch (DGItemIsSerializedException ex)
                    {
                        ItemID = (int)ex.Data["ItemID"];
                    }

					// For part "ABC", quantity 3 and item id 42, the entry shows "ABC (3)" with
					// value "42" and carries Quantity "3" and Item "ABC"; btnOK_Click reads these
					// back.
					System.Web.UI.WebControls.ListItem Item = new System.Web.UI.WebControls.ListItem(PartNumber+" ("+Qty+")",ItemID.ToString(System.Globalization.CultureInfo.InvariantCulture));
					Item.Attributes.Add("Quantity",Qty.ToString());
					Item.Attributes.Add("Item",PartNumber);

					this.lstPartsNeeded.Items.Add(Item);
				}
			}
			catch (Exception Ex)
			{
				Globals.Environment.DisplayError(Ex);
			}
		
			LoadUI();

		}

		protected void btnFindPart_Click(object sender, System.EventArgs e)
		{
            this.SaveSpecialViewState();

			// Passing false lets the page lifecycle finish, so the special view state gets saved.
			// The return URL carries "fp={0}", and fp is read back on return, where -1 means no
			// part.
			Response.Redirect("pfindpart.aspx?t=invreq&r=false"+
				"&s="+Server.UrlEncode("pinventoryrequest.aspx?fp={0}"),false);
		}

		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			Globals.Environment.Redirect("ptools.aspx");
		}

		protected void btnOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				DateTime DateNeeded;
                // An empty date means no date needed; a given date must not be earlier than today.
                if (this.txtDateNeeded.Text.Length == 0)
                {
                    DateNeeded = Basic.DateNull;
                }
                else
                {
                    DateNeeded = Globals.Environment.Format.ParseDateTime(this.txtDateNeeded.Text, false, "DATE_NEEDED");
                    // Comparing with Date drops the time of day, so today passes and yesterday
                    // fails.
                    if (DateNeeded.Date < DateTime.Today)
                    {
                        throw new ApplicationException(Strings.DATE_NEEDED_MUST_BE_TODAY_OR_LATER);
                    }
                }
                List<ItemInfo> Items = new List <ItemInfo>();
				
				for(int i=0;i<this.lstPartsNeeded.Items.Count;i++)
				{
					System.Web.UI.WebControls.ListItem Lit = lstPartsNeeded.Items[i];
					// Each list entry becomes an ItemInfo whose Available field carries the
					// requested quantity. Values are parsed with the invariant culture, the same
					// culture the item id was written with.
					ItemInfo item=new ItemInfo();
					
					item.Item=Lit.Attributes["Item"];
					item.ItemID=int.Parse(Lit.Value,System.Globalization.CultureInfo.InvariantCulture);
					item.Available=int.Parse(Lit.Attributes["Quantity"],System.Globalization.CultureInfo.InvariantCulture);

					Items.Add(item);
				}

				SBL_Inventory.CreateInventoryRequest(DateNeeded,txtRemarks.Text,Items);

				Globals.Environment.Redirect("ptools.aspx");
			}
			catch (Exception Ex)
			{
				// On failure the error is shown and the entry fields reset, while the parts list,
				// date and remarks stay for another try.
				Globals.Environment.DisplayError(Ex);
				LoadUI();
			}

		}

	}
}
