/*
 * Shows the notes tied to one service call, grouped by entity (call, work order, equipment, model,
 * make, customer, caller contact, contract, technician), and saves the primary note of each group
 * plus the work-order remarks. Page_Load prepares the menu and, on the first request only, LoadUI
 * fills each group through LoadNoteData, which picks that group's controls and applies the
 * ShowCallNotes options keyed by entity name. Panel visibility is the state the methods share:
 * LoadNoteData and LoadUI hide groups that are switched off, not linked to the call, or failing,
 * and SaveData writes only groups whose panel is still visible. Saving runs on a menu click and
 * before the redirect an add button makes.
 */
using System;
using System.Linq;
using System.Web.UI.WebControls;
using System.Collections.Generic;

using DG.DB;
using Utils = DG.DB.Utils;
using RT.Localization;
using Globals;
using prirorel.ServerBLObjects;
using prirorel.RemoteTechObj;

using WebControls.Controls;

namespace prirorel.RemoteTechWS
{
	public partial class pnotes : DGPDAPage_Call, IDGMenuClick
	{
		/// <summary>
		/// Sets each heading and caption from a resource key; which group a numbered label belongs
		/// to is given by its panel in the designer file, not by its number.
		/// </summary>
		private void LocalizeControls()
		{
			LocalizeControl(lblCallNotes, nameof(Strings.CALL_NOTES));
			LocalizeControl(lblCallPrimaryNote, nameof(Strings.PRIMARY_NOTE));
			LocalizeControl(lblWorkOrderPrimaryNote, nameof(Strings.PRIMARY_NOTE));
			LocalizeControl(lblWorkOrderNoteCount, nameof(Strings.NOTES));
			LocalizeControl(Label1, nameof(Strings.WORK_ORDER_NOTES));
			LocalizeControl(Label2, nameof(Strings.REMARKS));
			LocalizeControl(Label3, nameof(Strings.REMARKS));
			LocalizeControl(Label4, nameof(Strings.PRIMARY_NOTE));
			LocalizeControl(Label13, nameof(Strings.MODEL_NOTES));
			LocalizeControl(Label14, nameof(Strings.PRIMARY_NOTE));
			LocalizeControl(Label15, nameof(Strings.MAKE_NOTES));
			LocalizeControl(Label16, nameof(Strings.PRIMARY_NOTE));
			LocalizeControl(Label5, nameof(Strings.CUSTOMER_NOTES));
			LocalizeControl(Label6, nameof(Strings.PRIMARY_NOTE));
			LocalizeControl(Label7, nameof(Strings.CALLER_CONTACT_NOTES));
			LocalizeControl(Label8, nameof(Strings.PRIMARY_NOTE));
			LocalizeControl(Label9, nameof(Strings.CONTRACT_NOTES));
			LocalizeControl(Label10, nameof(Strings.PRIMARY_NOTE));
			LocalizeControl(Label11, nameof(Strings.TECHNICIAN_NOTES));
			LocalizeControl(Label12, nameof(Strings.PRIMARY_NOTE));
		}

		/// <summary>
		/// The menu is initialized on every request, postbacks included, while the groups are
		/// filled only on the first request, so text typed into the boxes survives the postback for
		/// SaveData to read. Errors are displayed instead of being thrown.
		/// </summary>
		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void Page_Load(object sender, EventArgs e)
		{
			LocalizeControls();

			try
			{
				PMenu1.Initialize(CallID, IsPrimaryTech, HasMeters, HasRequiredMeters, IsEditable, NonEditableReason, Request.QueryString);

				if (!IsPostBack)
					LoadUI();
			}
			catch (Exception ex)
			{
				Globals.Environment.DisplayError(ex);
			}
		}

		/// <summary>
		/// Fills every group from the database and configuration; MenuClick also calls it after a
		/// failed save to rebuild the page from stored values.
		/// </summary>
		private void LoadUI()
		{
			// These four groups depend only on configuration, not on which links the call has.
			LoadNoteData(Globals.Constants.NoteEntities.Call);
			LoadNoteData(Globals.Constants.NoteEntities.WorkOrder);
			LoadNoteData(Globals.Constants.NoteEntities.Customer);
			LoadNoteData(Globals.Constants.NoteEntities.Technician);

			SQLString sqlCallInfo = new SQLString();
			sqlCallInfo.Append("\nSELECT EquipmentID," +
				"\n    CallerContactID," +
				"\n    ContractID" +
				"\nFROM SCCalls c" +
				"\nWHERE CallID = [@CallID]");
			sqlCallInfo.addInt("@CallID", CallID);

			Results rstCallInfo = null;
			try
			{
				// The equipment, caller and contract groups depend on which links exist on the
				// call. If the query returns nothing, those panels keep their markup visibility
				// and are not loaded. If it throws, the error is shown and those panels are hidden.
				if (Connection.ExecuteSQLStringWithRs(sqlCallInfo, out rstCallInfo))
				{
					// Model and make groups are shown only together with the equipment group, so a
					// call without equipment hides all three.
					if(rstCallInfo.NZFieldValueInt("EquipmentID") != Utils.Basic.IDNull)
					{
						LoadNoteData(Globals.Constants.NoteEntities.Equipment);
						LoadNoteData(Globals.Constants.NoteEntities.Model);
						LoadNoteData(Globals.Constants.NoteEntities.Make);
					}
					else
					{
						pnlEquipmentNotes.Visible = false;
						pnlModelNotes.Visible = false;
						pnlMakeNotes.Visible = false;
					}

					if (rstCallInfo.NZFieldValueInt("CallerContactID") != Utils.Basic.IDNull)
						LoadNoteData(Globals.Constants.NoteEntities.CallerContact);
					else
						pnlCallerContactNotes.Visible = false;

					if (rstCallInfo.NZFieldValueInt("ContractID") != Utils.Basic.IDNull)
						LoadNoteData(Globals.Constants.NoteEntities.Contract);
					else
						pnlContractNotes.Visible = false;
				}
			}
			catch (Exception ex)
			{
				pnlEquipmentNotes.Visible = false;
				pnlModelNotes.Visible = false;
				pnlMakeNotes.Visible = false;
				pnlCallerContactNotes.Visible = false;
				pnlContractNotes.Visible = false;
				Globals.Environment.DisplayError(ex);
			}
			finally
			{
				// Runs on success, failure or exception; if the query call threw before assigning
				// the out parameter, rstCallInfo is still the null it was initialized with.
				Connection.CloseResults(rstCallInfo);
			}

			// Must follow LoadNoteData for the work order, because that call may hide the panel
			// and decides whether the primary note box is enabled, which the remarks box copies.
			if (pnlWorkOrderNotes.Visible)
			{
				try
				{
					txtWorkOrderRemarks.Enabled = txtWorkOrderPrimaryNote.Enabled;
					// get/show remarks
					txtWorkOrderRemarks.Text = Connection.GetSingleDBValueNZString("SELECT Remarks FROM SCCalls c INNER JOIN SCWorkOrders wo ON c.WorkOrderID = wo.WorkOrderID WHERE c.CallID = " + CallID);
				}
				catch (Exception ex)
				{
					// Hiding the panel also makes SaveData, which tests the same flag, skip the
					// work-order remarks and primary note.
					txtWorkOrderRemarks.Text = "";
					pnlWorkOrderNotes.Visible = false;
					Globals.Environment.DisplayError(ex);
				}
			}
		}

		/// <summary>
		/// Binds one entity's group: selects its eight controls, then applies the entity's options,
		/// primary note, note count, show links and list setup.
		/// </summary>
		private void LoadNoteData(Globals.Constants.NoteEntities enmNoteEntity)
		{
			Panel pnlNoteGroup;
			pListControl lstNoteGroup;
			TextBox txtNoteGroupPrimaryNote;
			Button btnNoteGroupAdd;
			Label lblNoteCount;
			HyperLink lnkNoteShowTop;
			Label lblNoteLinkDivider;
			HyperLink lnkNoteShowAll;

			switch (enmNoteEntity)
			{
				case Globals.Constants.NoteEntities.Call:
					pnlNoteGroup = pnlCallNotes;
					lstNoteGroup = lstCallNotes;
					txtNoteGroupPrimaryNote = txtCallPrimaryNote;
					btnNoteGroupAdd = btnCallNoteAdd;
					lblNoteCount = lblCallNoteCount;
					lnkNoteShowTop = lnkCallNoteShowTop;
					lblNoteLinkDivider = lblCallNoteLinkDivider;
					lnkNoteShowAll = lnkCallNoteShowAll;
					break;
				case Globals.Constants.NoteEntities.WorkOrder:
					pnlNoteGroup = pnlWorkOrderNotes;
					lstNoteGroup = lstWorkOrderNotes;
					txtNoteGroupPrimaryNote = txtWorkOrderPrimaryNote;
					btnNoteGroupAdd = btnWorkOrderNoteAdd;
					lblNoteCount = lblWorkOrderNoteCount;
					lnkNoteShowTop = lnkWorkOrderNoteShowTop;
					lblNoteLinkDivider = lblWorkOrderNoteLinkDivider;
					lnkNoteShowAll = lnkWorkOrderNoteShowAll;
					break;
				case Globals.Constants.NoteEntities.Equipment:
					pnlNoteGroup = pnlEquipmentNotes;
					lstNoteGroup = lstEquipmentNotes;
					txtNoteGroupPrimaryNote = txtEquipmentPrimaryNote;
					btnNoteGroupAdd = btnEquipmentNoteAdd;
					lblNoteCount = lblEquipmentNoteCount;
					lnkNoteShowTop = lnkEquipmentNoteShowTop;
					lblNoteLinkDivider = lblEquipmentNoteLinkDivider;
					lnkNoteShowAll = lnkEquipmentNoteShowAll;
					break;
				case Globals.Constants.NoteEntities.Model:
					pnlNoteGroup = pnlModelNotes;
					lstNoteGroup = lstModelNotes;
					txtNoteGroupPrimaryNote = txtModelPrimaryNote;
					btnNoteGroupAdd = btnModelNoteAdd;
					lblNoteCount = lblModelNoteCount;
					lnkNoteShowTop = lnkModelNoteShowTop;
					lblNoteLinkDivider = lblModelNoteLinkDivider;
					lnkNoteShowAll = lnkModelNoteShowAll;
					break;
				case Globals.Constants.NoteEntities.Make:
					pnlNoteGroup = pnlMakeNotes;
					lstNoteGroup = lstMakeNotes;
					txtNoteGroupPrimaryNote = txtMakePrimaryNote;
					btnNoteGroupAdd = btnMakeNoteAdd;
					lblNoteCount = lblMakeNoteCount;
					lnkNoteShowTop = lnkMakeNoteShowTop;
					lblNoteLinkDivider = lblMakeNoteLinkDivider;
					lnkNoteShowAll = lnkMakeNoteShowAll;
					break;
				case Globals.Constants.NoteEntities.Customer:
					pnlNoteGroup = pnlCustomerNotes;
					lstNoteGroup = lstCustomerNotes;
					txtNoteGroupPrimaryNote = txtCustomerPrimaryNote;
					btnNoteGroupAdd = btnCustomerNoteAdd;
					lblNoteCount = lblCustomerNoteCount;
					lnkNoteShowTop = lnkCustomerNoteShowTop;
					lblNoteLinkDivider = lblCustomerNoteLinkDivider;
					lnkNoteShowAll = lnkCustomerNoteShowAll;
					break;
				case Globals.Constants.NoteEntities.CallerContact:
					pnlNoteGroup = pnlCallerContactNotes;
					lstNoteGroup = lstCallerContactNotes;
					txtNoteGroupPrimaryNote = txtCallerContactPrimaryNote;
					btnNoteGroupAdd = btnCallerContactNoteAdd;
					lblNoteCount = lblCallerContactNoteCount;
					lnkNoteShowTop = lnkCallerContactNoteShowTop;
					lblNoteLinkDivider = lblCallerContactNoteLinkDivider;
					lnkNoteShowAll = lnkCallerContactNoteShowAll;
					break;
				case Globals.Constants.NoteEntities.Contract:
					pnlNoteGroup = pnlContractNotes;
					lstNoteGroup = lstContractNotes;
					txtNoteGroupPrimaryNote = txtContractPrimaryNote;
					btnNoteGroupAdd = btnContractNoteAdd;
					lblNoteCount = lblContractNoteCount;
					lnkNoteShowTop = lnkContractNoteShowTop;
					lblNoteLinkDivider = lblContractNoteLinkDivider;
					lnkNoteShowAll = lnkContractNoteShowAll;
					break;
				case Globals.Constants.NoteEntities.Technician:
					pnlNoteGroup = pnlTechnicianNotes;
					lstNoteGroup = lstTechnicianNotes;
					txtNoteGroupPrimaryNote = txtTechnicianPrimaryNote;
					btnNoteGroupAdd = btnTechnicianNoteAdd;
					lblNoteCount = lblTechnicianNoteCount;
					lnkNoteShowTop = lnkTechnicianNoteShowTop;
					lblNoteLinkDivider = lblTechnicianNoteLinkDivider;
					lnkNoteShowAll = lnkTechnicianNoteShowAll;
					break;
				// An entity value not listed above leaves every control untouched.
				default:
					return;
			}

			// Options are looked up by entity name: the bare name gates the whole group, and the
			// suffixes PrimaryNoteEdit, AddNotes and EditNotes are "1" flags. For Customer, any
			// value of option "Customer" other than "1" hides the panel and stops here.
			if (Configuration.GetOption(Globals.Constants.RTFeatures.ShowCallNotes, enmNoteEntity.ToString()) != "1")
			{
				pnlNoteGroup.Visible = false;
				return;
			}

			// This only disables; otherwise the box keeps the Enabled state it already has.
			if (!IsEditable || Configuration.GetOption(Globals.Constants.RTFeatures.ShowCallNotes, enmNoteEntity.ToString() + "PrimaryNoteEdit") != "1")
				txtNoteGroupPrimaryNote.Enabled = false;

			Dictionary<int, NoteType> dctNoteTypes = SBL_Utils.LoadNoteTypes(enmNoteEntity);

			// The add button is also disabled when none of the entity's note types is both
			// selectable and active.
			if (!IsEditable || Configuration.GetOption(Globals.Constants.RTFeatures.ShowCallNotes, enmNoteEntity.ToString() + "AddNotes") != "1" ||
				dctNoteTypes.Where(n => n.Value.IsSelectable && n.Value.Active).Count() == 0)
				btnNoteGroupAdd.Enabled = false;

			txtNoteGroupPrimaryNote.Text = SBL_Utils.GetNote(CallID, enmNoteEntity);

			// int.Parse throws if the NoteCount option is missing or not numeric, and the
			// exception leaves this method; a value of 0 is treated below as no limit.
			int intNoteCountSetting = int.Parse(Configuration.GetOption(Globals.Constants.RTFeatures.ShowCallNotes, enmNoteEntity.ToString() + "NoteCount"));
			int intNoteCountTotal;

			// Returns at most the configured number of notes and reports the full count through
			// the out parameter.
			NoteDetail[] arrNoteDetails = SBL_Utils.LoadNoteDetails(CallID, intNoteCountSetting, enmNoteEntity, out intNoteCountTotal);

			// A total of exactly 1 uses the singular format; 0 or 5 use the plural one.
			lblNoteCount.Text = string.Format(intNoteCountTotal == 1 ? Strings.NOTE_COUNT_SINGLE : Strings.NOTE_COUNT, intNoteCountTotal);

			// With a limit of 5 and 3 notes, everything fits, so one toggle reads show all and
			// hide all and the divider and show-all link are hidden. With a limit of 5 and 12
			// notes, the toggle uses the show-top and hide-top texts with 5, and the show-all link
			// opens pnotecategory.aspx with the entity's integer value and CallID.
			if (intNoteCountSetting == 0 || intNoteCountSetting >= intNoteCountTotal)
			{
				LocalizeControl(lnkNoteShowTop, nameof(Strings.SHOW_ALL));
				lnkNoteShowTop.Attributes.Add("data-showmessage", Strings.SHOW_ALL);
				lnkNoteShowTop.Attributes.Add("data-hidemessage", Strings.HIDE_ALL);
				lblNoteLinkDivider.Visible = false;
				lnkNoteShowAll.Visible = false;
			}
			else
			{
				lnkNoteShowTop.Attributes.Add("data-showmessage", string.Format(Strings.SHOW_TOP, intNoteCountSetting));
				lnkNoteShowTop.Attributes.Add("data-hidemessage", string.Format(Strings.HIDE_TOP, intNoteCountSetting));
				lnkNoteShowTop.Text = string.Format(Strings.SHOW_TOP, intNoteCountSetting);
				LocalizeControl(lnkNoteShowAll, nameof(Strings.SHOW_ALL));
				lnkNoteShowAll.NavigateUrl = "pnotecategory.aspx?type=" + (int)enmNoteEntity + "&CallID=" + CallID;
			}

			// The list is reset before its columns are defined because this method can run a
			// second time in one request when LoadUI rebuilds the page after a failed save.
			lstNoteGroup.Reset();

			lstNoteGroup.AddColumnInfo("ShortNote", Strings.NOTE, 140);
			lstNoteGroup.AddColumnInfo("NoteType", Strings.TYPE, 100);

			lstNoteGroup.AddColumnInfo("CreatorID", Strings.CREATOR, 100);
			lstNoteGroup.AddColumnInfo("CreateDate", Strings.CREATE_DATE, 100);

			lstNoteGroup.AddColumnInfo("UpdatorID", Strings.UPDATER, 100);
			lstNoteGroup.AddColumnInfo("LastUpdate", Strings.LAST_UPDATE, 100);

			lstNoteGroup.EmptyMessage = Strings.THERE_ARE_CURRENTLY_NO_NOTES_RECORDED_ON_THIS_CALL;

			// NoteDetailID identifies each row; the row link below carries a {0} placeholder
			// alongside the entity number and CallID.
			lstNoteGroup.RowIdent = "NoteDetailID";

			lstNoteGroup.HyperlinkText = Strings.VIEW;
			lstNoteGroup.HyperlinkHeader = Strings.ACTIONS;
			lstNoteGroup.HyperlinkWidth = 30;
			lstNoteGroup.URL = "pnoteedit.aspx?id={0}&type=" + (int)enmNoteEntity + "&CallID=" + CallID;

			lstNoteGroup.CellPadding = 2;
			lstNoteGroup.CellSpacing = 0;
			lstNoteGroup.EnableViewState = false;
			lstNoteGroup.GridLines = GridLines.Both;

			// The edit caption is set up only when the page is editable and the EditNotes option
			// is "1", and it is tied to each row's IsEditable field compared with the string
			// "true".
			if (IsEditable && Configuration.GetOption(Globals.Constants.RTFeatures.ShowCallNotes, enmNoteEntity.ToString() + "EditNotes") == "1")
			{
				lstNoteGroup.HyperlinkConditionalText = Strings.EDIT;
				lstNoteGroup.HyperlinkConditionalRowIdent = "IsEditable";
				lstNoteGroup.HyperlinkConditionalCheckString = "true";
			}

			lstNoteGroup.Data = arrNoteDetails;
		}

		/// <summary>
		/// Writes the primary note of each group whose panel is visible, in a fixed order; an
		/// exception stops the loop, so groups written before it stay saved.
		/// </summary>
		private void SaveData()
		{
			if (pnlCallNotes.Visible)
				SBL_Utils.AddUpdateNote(CallID, Globals.Constants.NoteEntities.Call, txtCallPrimaryNote.Text);

			if (pnlWorkOrderNotes.Visible)
			{
				try
				{
					// The work order is looked up from the call, and the stored remarks are
					// compared with the box so that unchanged remarks produce no update and leave
					// UpdatorID and LastUpdate as they were.
					int intWorkOrderID = Connection.GetSingleDBValueInt("SELECT WorkOrderID FROM SCCalls WHERE CallID = " + CallID);

					// save remarks
					if (Connection.GetSingleDBValueNZString("SELECT Remarks FROM SCWorkOrders WHERE WorkOrderID = " + intWorkOrderID) != txtWorkOrderRemarks.Text)
					{
						SQLStatement sqlWorkOrder = new SQLStatement("SCWorkOrders");

						sqlWorkOrder.addString("Remarks", txtWorkOrderRemarks.Text);
						sqlWorkOrder.addString("UpdatorID", Globals.Environment.User);
						// LastUpdate is given the SQL expression GETDATE() through
						// addPreparedString, unlike the string values set above.
						sqlWorkOrder.addPreparedString("LastUpdate", "GETDATE()");

						sqlWorkOrder.Where.Append("WorkOrderID = [@WorkOrderID]");
						sqlWorkOrder.Where.addInt("@WorkOrderID", intWorkOrderID);

						Connection.ExecuteStatement(sqlWorkOrder, SQLStatement.StatementType.Update);
					}
				}
				catch (Exception)
				{
					// Any failure while reading or updating the remarks becomes this localized
					// message without the original exception; the throw also skips the work-order
					// primary note below.
					throw new ApplicationException(Strings.THE_NOTE_COULD_NOT_BE_SAVED);
				}

				SBL_Utils.AddUpdateNote(CallID, Globals.Constants.NoteEntities.WorkOrder, txtWorkOrderPrimaryNote.Text);
			}

			if (pnlEquipmentNotes.Visible)
				SBL_Utils.AddUpdateNote(CallID, Globals.Constants.NoteEntities.Equipment, txtEquipmentPrimaryNote.Text);

			if (pnlModelNotes.Visible)
				SBL_Utils.AddUpdateNote(CallID, Globals.Constants.NoteEntities.Model, txtModelPrimaryNote.Text);

			if (pnlMakeNotes.Visible)
				SBL_Utils.AddUpdateNote(CallID, Globals.Constants.NoteEntities.Make, txtMakePrimaryNote.Text);

			if (pnlCustomerNotes.Visible)
				SBL_Utils.AddUpdateNote(CallID, Globals.Constants.NoteEntities.Customer, txtCustomerPrimaryNote.Text);

			if (pnlCallerContactNotes.Visible)
				SBL_Utils.AddUpdateNote(CallID, Globals.Constants.NoteEntities.CallerContact, txtCallerContactPrimaryNote.Text);

			if (pnlContractNotes.Visible)
				SBL_Utils.AddUpdateNote(CallID, Globals.Constants.NoteEntities.Contract, txtContractPrimaryNote.Text);

			if (pnlTechnicianNotes.Visible)
				SBL_Utils.AddUpdateNote(CallID, Globals.Constants.NoteEntities.Technician, txtTechnicianPrimaryNote.Text);
		}

		/// <summary>
		/// Returns true when every visible group saved. On failure it shows the error and reloads
		/// the page through LoadUI, which replaces the typed text with the stored values, then
		/// returns false.
		/// </summary>
		bool IDGMenuClick.MenuClick()
		{
			try
			{
				SaveData();
			}
			catch (Exception ex)
			{
				Globals.Environment.DisplayError(ex);
				LoadUI();
				return false;
			}

			return true;
		}

		/// <summary>
		/// The menu's event handler delegates to the interface method so both ways of saving behave
		/// the same.
		/// </summary>
		protected bool PMenu1_MenuClick(object source, EventArgs e)
		{
			return ((IDGMenuClick)this).MenuClick();
		}

		/// <summary>
		/// Saves the typed primary notes before leaving the page; exceptions from SaveData are not
		/// caught here.
		/// </summary>
		protected void btnNoteAdd_OnClick(object sender, EventArgs e)
		{
			SaveData();

			Globals.Constants.NoteEntities enmNoteEntity;

			// The clicked button's ID picks the entity; an unknown ID reloads the page and stays
			// on it.
			switch (((Button)sender).ID)
			{
				case "btnCallNoteAdd":
					enmNoteEntity = Globals.Constants.NoteEntities.Call;
					break;
				case "btnWorkOrderNoteAdd":
					enmNoteEntity = Globals.Constants.NoteEntities.WorkOrder;
					break;
				case "btnEquipmentNoteAdd":
					enmNoteEntity = Globals.Constants.NoteEntities.Equipment;
					break;
				case "btnModelNoteAdd":
					enmNoteEntity = Globals.Constants.NoteEntities.Model;
					break;
				case "btnMakeNoteAdd":
					enmNoteEntity = Globals.Constants.NoteEntities.Make;
					break;
				case "btnCustomerNoteAdd":
					enmNoteEntity = Globals.Constants.NoteEntities.Customer;
					break;
				case "btnCallerContactNoteAdd":
					enmNoteEntity = Globals.Constants.NoteEntities.CallerContact;
					break;
				case "btnContractNoteAdd":
					enmNoteEntity = Globals.Constants.NoteEntities.Contract;
					break;
				case "btnTechnicianNoteAdd":
					enmNoteEntity = Globals.Constants.NoteEntities.Technician;
					break;
				default:
					LoadUI();
					return;
			}

			// mode=a opens the note editor to add a note of the chosen entity type for this call.
			Globals.Environment.Redirect("pnoteedit.aspx?mode=a&type=" + (int)enmNoteEntity + "&CallID=" + CallID);
		}
	}
}
