/*
 * Shows one exchange (move order) detail of a call so it can be viewed, added, updated or deleted,
 * then returns the user to the exchange list. Page_Load picks the mode from the query string. An
 * "id" loads an existing detail; otherwise "fe" and "eq" seed a new one. The chosen values live in
 * page hidden values across postbacks. SetupForm sets the default control states, and LoadUI, run
 * only on the first request, fills the fields and may override those states. btnOK_Click chooses
 * remove, update or add from the delete box and those hidden values.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DG;
using DG.DB;
using RT.Localization;
using WebControls.Controls;

using DG.DB.Utils;
using Globals;

using prirorel.ServerBLObjects;
using prirorel.RemoteTechObj;

namespace prirorel.RemoteTechWS
{
	/// <summary>
	/// Summary description for pequipexchangedetail.
	/// </summary>
	public class pequipexchangedetail : DGPDAPage_Call
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.TextBox txtEquipmentNumber;
		protected System.Web.UI.WebControls.Button btnFindEquipment;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label lblSerialNumber;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Label lblMake;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.Label lblModel;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.Label lblSrcLocation;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.Label lblDestLocation;
		protected System.Web.UI.WebControls.Label Label7;
		protected System.Web.UI.WebControls.TextBox txtLocationRemarks;
		protected System.Web.UI.WebControls.Label lblLocationRemarks;
		protected System.Web.UI.WebControls.Label Label8;
		protected System.Web.UI.WebControls.Label lblLinkedEquipNumber;
		protected System.Web.UI.WebControls.CheckBox chkDelete;
		protected System.Web.UI.WebControls.Button btnAddDetail;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected System.Web.UI.WebControls.Button btnOK;
		protected pTitlebar PTitlebar1;

		private void LocalizeControls()
		{
			LocalizeControl(this.Label1,"EQUIPMENT_NUMBER");
			LocalizeControl(this.Label2,"SERIAL");
			LocalizeControl(this.Label3,"MAKE");
			LocalizeControl(this.Label4,"MODEL");
			LocalizeControl(this.Label5,"ADD_EQUIPMENT");
			LocalizeControl(this.Label6,"DEST_LOCATION");
			LocalizeControl(this.Label7,"LOCATION_REMARKS");
			LocalizeControl(this.Label8,"LINKED_EQUIPMENT");
			LocalizeControl(this.chkDelete,"DELETE_THIS_DETAIL");
			LocalizeControl(this.btnAddDetail,"ADD_LINKED_DETAIL");
			LocalizeControl(this.btnCancel,"CANCEL");
			LocalizeControl(this.btnOK,"OK");
		}

	
		/// <summary>
		/// Equipment number that this detail links to; an empty value marks a source detail. It is
		/// kept in a page hidden value, so it survives postbacks.
		/// </summary>
		private string _sLinkedEquipmentNumber
		{
			get
			{
				return getPageHiddenValue("_sLinkedEquipmentNumber");
			}
			set
			{
				setPageHiddenValue("_sLinkedEquipmentNumber",value);
			}
		}

			
		/// <summary>
		/// Identifier of the detail being edited, or 0 when adding. The getter parses the hidden
		/// value, so the value must be set earlier in the same request.
		/// </summary>
		private int _iCallMaterialBinID
		{
			get
			{
				return int.Parse(getPageHiddenValue("_iCallMaterialBinID"));
			}
			set
			{
				setPageHiddenValue("_iCallMaterialBinID",value.ToString());
			}
		}

		private string _sEquipNumber
		{
			get
			{
				return getPageHiddenValue("_sEquipNumber");
			}
			set
			{
				setPageHiddenValue("_sEquipNumber",value);
			}
		}


		protected void Page_Load(object sender, System.EventArgs e)
		{
			LocalizeControls();
			// Hidden values must be acquired before any of the properties above are read or
			// written.
			acquireHiddenValues(new string[] { "_iCallMaterialBinID","_sLinkedEquipmentNumber","_sEquipNumber" });

			try
			{
				// This runs on every request, postbacks included, so the hidden values are set
				// again from the query string each time.
				if (Request.QueryString["id"]!=null)
				{
					_iCallMaterialBinID=int.Parse(Request.QueryString["id"]);
					SetupForm(true);
				}
				else
				{
					_iCallMaterialBinID=0;
					SetupForm(false);
				}

				if (_iCallMaterialBinID==0)
				{
					_sEquipNumber=Request.QueryString["fe"];
					// A "-1" coming back from the equipment search means no equipment was chosen,
					// so the box starts empty.
					if (_sEquipNumber=="-1") _sEquipNumber="";
					_sLinkedEquipmentNumber=Request.QueryString["eq"];
				}

				if (!IsPostBack)
					LoadUI();
			}
			catch (Exception Ex)
			{
				Globals.Environment.DisplayError(Ex);
			}
		}


		/// <summary>
		/// An existing record keeps its equipment number fixed and is the only kind that can be
		/// deleted. A new record takes an equipment number and cannot be deleted. Remarks start
		/// editable and the add-linked button starts hidden; LoadUI changes both for source
		/// details.
		/// </summary>
		private void SetupForm(bool existingRecord)
		{
			this.txtEquipmentNumber.Enabled=!existingRecord;
			this.btnFindEquipment.Enabled=!existingRecord;
			this.chkDelete.Enabled=existingRecord;
			this.chkDelete.Visible=existingRecord;

			this.txtLocationRemarks.Enabled=true;
			this.txtLocationRemarks.Visible=true;
			this.lblLocationRemarks.Enabled=false;
			this.lblLocationRemarks.Visible=false;

			this.btnAddDetail.Enabled=false;
			this.btnAddDetail.Visible=false;
		}


		private void LoadUI()
		{	
			MoveOrderDetail Detail=new MoveOrderDetail();

			if (_iCallMaterialBinID>0)
			{
				// loading an existing exchange detail
				SBL_Call sblCall=new SBL_Call();
				MoveOrder Order=new MoveOrder();

				Order.CallID=CallID;

				// All move order details of the call are loaded and scanned for the matching
				// identifier. If none matches, Detail stays an empty MoveOrderDetail and the
				// fields show its defaults.
				sblCall.LoadMoveOrderDetails(ref Order);
				for (int i=0; i<Order.Details.Count; i++)
				{
					if (Order.Details[i].CallMaterialBinID==_iCallMaterialBinID)
					{
						Detail=Order.Details[i];

						if (Detail.LinkedEquipNumber=="")
						{
							// this detail is a source exchange equipment
							this.txtLocationRemarks.Enabled=false;
							this.txtLocationRemarks.Visible=false;
							this.lblLocationRemarks.Enabled=true;
							this.lblLocationRemarks.Visible=true;
							this.btnAddDetail.Enabled=true;
							this.btnAddDetail.Visible=true;
							// A source detail that another detail links to (that detail's
							// LinkedEquipNumber equals this EquipmentNumber) cannot be deleted, so
							// the delete box is disabled.
							for (int j=0; j<Order.Details.Count; j++)
							{
								if (Order.Details[j].LinkedEquipNumber==Detail.EquipmentNumber)
								{
									this.chkDelete.Enabled=false;
									break;								
								}
							}
						}

						break;
					}
				}
			}
			else
			{
				// adding a new exchange detail
				SBL_Call sblCall=new SBL_Call();
				Detail.EquipmentNumber=_sEquipNumber;

				// Fills serial, make, model and locations for the typed equipment number under
				// this call.
				sblCall.GetMoveOrderDetailInfoFromEquipNumber(CallID,ref Detail);
				
				Detail.LinkedEquipNumber=_sLinkedEquipmentNumber;
			}
	
			this.txtEquipmentNumber.Text=Detail.EquipmentNumber;
			this.lblSerialNumber.Text=Detail.SerialNumber;
			this.lblMake.Text=Detail.Make;
			this.lblModel.Text=Detail.Model;
			this.lblSrcLocation.Text=Detail.SrcLocation;
			this.lblDestLocation.Text=Detail.DestLocation;
			this.txtLocationRemarks.Text=Detail.LocationRemarks;
			this.lblLocationRemarks.Text=Detail.LocationRemarks;
			this.lblLinkedEquipNumber.Text=Detail.LinkedEquipNumber;
			this._sLinkedEquipmentNumber=Detail.LinkedEquipNumber;

			
			// When the call is not editable, every editing control is hidden or locked, OK
			// included, so only Cancel remains.
			if (!IsEditable)
			{
				this.txtEquipmentNumber.Enabled=false;
				this.btnFindEquipment.Visible=false;
				this.txtLocationRemarks.ReadOnly=true;
				this.chkDelete.Visible=false;
				this.btnAddDetail.Visible=false;
				this.btnOK.Visible=false;
			}
		}

		protected void btnOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				SBL_Call sblCall=new SBL_Call();

				if (chkDelete.Checked)
				{
					sblCall.RemoveMoveOrderDetail(CallID,_iCallMaterialBinID);
				}
				else
				{
					// Only linked details, whose remarks are editable, are updated. A source
					// detail shows its remarks as a label, so nothing is saved for it.
					if (_iCallMaterialBinID>0)
					{
						if (_sLinkedEquipmentNumber!="")
						{
							sblCall.UpdateMoveOrderDetail(CallID,_iCallMaterialBinID,this.txtLocationRemarks.Text);
						}
					}
					else
					{
						sblCall.AddMoveOrderDetail(CallID,this.txtEquipmentNumber.Text,this._sLinkedEquipmentNumber,this.txtLocationRemarks.Text);
					}
				}

				Globals.Environment.Redirect("pequipexchange.aspx?CallID="+CallID);
			}
			catch (Exception Ex)
			{
				Globals.Environment.DisplayError(Ex);
			}
		}

		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			Globals.Environment.Redirect("pequipexchange.aspx?CallID="+CallID);
		}

		/// <summary>
		/// Reopens this page with no id and with the current equipment number as "eq", so the new
		/// detail is linked to this source equipment.
		/// </summary>
		protected void btnAddDetail_Click(object sender, System.EventArgs e)
		{
			Globals.Environment.Redirect("pequipexchangedetail.aspx?eq="+
											Server.UrlEncode(this.txtEquipmentNumber.Text)+
											"&CallID="+CallID);
			
		}

		protected void btnFindEquipment_Click(object sender, System.EventArgs e)
		{
			// The return URL keeps a literal "{fe}" token and the current linked number, and
			// Page_Load reads "fe" back on return. The URL is encoded so its own query string
			// survives inside "s".
			Globals.Environment.Redirect("pfindequip.aspx?t=exch&xe=true&r=false&CallID="+CallID+
											"&s="+
											Server.UrlEncode("pequipexchangedetail.aspx?eq="+_sLinkedEquipmentNumber+"&fe={fe}"+
											"&CallID="+CallID)
											);

		}
	}
}
