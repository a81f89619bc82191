	using System.Transactions;
namespace prirorel.RemoteTechWS
{
	#region using...
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Linq;
	using System.Web;
	using System.Web.Script.Serialization;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using System.Web.UI.WebControls.WebParts;
	using System.Reflection;
	using System.Xml.Xsl;
	using DG.DB;
	using DG.DB.Utils;
	#endregion
	public partial class FeatureConfig : DGPage
	{
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void lstLC_CallTypes_ItemDataBound(Object sender, DataListItemEventArgs e)
		{
			if (e.Item.ItemType == ListItemType.Header)
			{
				LocalizeControl((Label)e.Item.FindControl("lblCallType"), "CALL_TYPE");
				LocalizeControl((Label)e.Item.FindControl("lblCategory"), "CATEGORY");
			}
		}
		#region Local Controls: LC_, EC_, and similar
		#region LC_OnHoldCodes
		/// <summary>
		/// Localize any text strings within the page itself (options panel, buttons, etc.).
		/// Avoid doing this within a Load...() function, as localization should be happening even
		/// when we don't have a valid licence.
		/// </summary>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void Localize_LCOverrides_OnHoldCodes()
		{
			// {3} gets an empty count, so the description names the button without a number.
			lblDescription.Text = String.Format(RT.Localization.AdminStrings.DESC_LCOVERRIDES_ONHOLDCODES,
				RT.Localization.AdminStrings.MENU_LCOVERRIDES_ONHOLDCODES,  // {0}
				RT.Localization.AdminStrings.ENABLE_FEATURE,                // {1}
				String.Format(RT.Localization.AdminStrings.SETTABLE_FROM_X, "RemoteTech"),    // {2}
				String.Format(RT.Localization.AdminStrings.X_SELECTED_ELLIPSIS, ""),        // {3}
				"RemoteTech",                                                               // {4}
				String.Format(RT.Localization.AdminStrings.RELEASABLE_FROM_X, "RemoteTech"),  // {5}
				RT.Localization.AdminStrings.EXTEND_PRIROREL_SETTINGS,     // {6}
				RT.Localization.AdminStrings.REPLACE_PRIROREL_SETTINGS);   // {7}

			LocalizeControl(lblLC_OHCSettableCodes, "SETTABLE_FROM_X", "RemoteTech");
			LocalizeControl(optLC_OHCExtendSettable, "EXTEND_PRIROREL_SETTINGS");
			LocalizeControl(optLC_OHCReplaceSettable, "REPLACE_PRIROREL_SETTINGS");

			LocalizeControl(lblLC_OHCReleasableCodes, "RELEASABLE_FROM_X", "RemoteTech");
			LocalizeControl(optLC_OHCExtendReleasable, "EXTEND_PRIROREL_SETTINGS");
			LocalizeControl(optLC_OHCReplaceReleasable, "REPLACE_PRIROREL_SETTINGS");

			LocalizeControl(btnLC_OHCSettableBack, "BACK");
			LocalizeControl(btnLC_OHCReleasableBack, "BACK");
		}
		/// <summary>
		/// Gets options from RTFeatureOptions table for this feature and technician, then sets up page controls to reflect those options
		/// </summary>
		/// <remarks>To set default options, edit this function.</remarks>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void LoadOption_LCOverrides_OnHoldCodes()
		{
			// Advanced options follow the feature's main Enabled box, so they can't be edited
			// while the feature itself is off.
			pnlAdvancedOptions.Visible = true;
			pnlAdvancedOptions.Enabled = chkEnabled.Checked;
			pnlLC_OHC.Visible = true;
			pnlLC_OHCSettings.Visible = true;
			// Only the settings panel shows on load; the two code-list panels are opened by their
			// buttons and closed again by Back, which calls this method.
			pnlLC_OHCSettableCodes.Visible = false;
			pnlLC_OHCReleasableCodes.Visible = false;

			Dictionary<string, string> options;
			bool hasOverride;
			// A technician ID of 0 stands for the global settings. hasOverride reports whether
			// this technician has rows of their own.
			Globals.Configuration.LoadFeatureOptions(Globals.Constants.RTFeatures.LCOverrides_OnHoldCodes, iCurrentTechID, out options, out hasOverride);

			// A technician's settings can only be edited once they override the global ones. The
			// global record has nothing to override, so the checkbox is cleared and locked and the
			// panel stays editable.
			if (iCurrentTechID != 0)
			{
				chkOverrideGlobalSettings.Enabled = true;
				chkOverrideGlobalSettings.Checked = hasOverride;
				pnlLC_OHC.Enabled = hasOverride;
			}
			else
			{
				chkOverrideGlobalSettings.Checked = false;
				chkOverrideGlobalSettings.Enabled = false;
				pnlLC_OHC.Enabled = true;
			}

			// The dictionary indexer throws KeyNotFoundException when a key is absent, so
			// LoadFeatureOptions must return all four keys. Any value other than "1" selects
			// Replace, so the two radio buttons never disagree.
			optLC_OHCExtendSettable.Checked = (options["ExtendRTSettable"] == "1");
			optLC_OHCReplaceSettable.Checked = (options["ExtendRTSettable"] != "1");
			// The raw comma list is kept in a hidden field so SaveOption can write it back
			// unchanged.
			hLC_OHCSettableCodes.Value = options["SettableCodes"];
			// RemoveEmptyEntries skips blanks, so "" counts 0 codes and "3,,7" counts 2.
			string[] settableCodes = options["SettableCodes"].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			LocalizeControl(btnLC_OHCSettableCodes, "X_SELECTED_ELLIPSIS", settableCodes.Length);

			optLC_OHCExtendReleasable.Checked = (options["ExtendRTReleasable"] == "1");
			optLC_OHCReplaceReleasable.Checked = (options["ExtendRTReleasable"] != "1");
			hLC_OHCReleasableCodes.Value = options["ReleasableCodes"];
			string[] releasableCodes = options["ReleasableCodes"].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			LocalizeControl(btnLC_OHCReleasableCodes, "X_SELECTED_ELLIPSIS", releasableCodes.Length);
		}
		/// <summary>
		/// Saves the options to the RTFeatureOptions table
		/// </summary>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void SaveOption_LCOverrides_OnHoldCodes()
		{
			// The global record (tech 0) is always saved. A technician without the override box
			// checked has their rows cleared, so they fall back to the global settings.
			if (chkOverrideGlobalSettings.Checked || iCurrentTechID == 0)
			{
				Dictionary<string, string> options = new Dictionary<string, string>();
				options.Add("ExtendRTSettable", (optLC_OHCExtendSettable.Checked ? "1" : "0"));
				options.Add("SettableCodes", hLC_OHCSettableCodes.Value);
				options.Add("ExtendRTReleasable", (optLC_OHCExtendReleasable.Checked ? "1" : "0"));
				options.Add("ReleasableCodes", hLC_OHCReleasableCodes.Value);

				Globals.Configuration.SaveFeatureOptions(Globals.Constants.RTFeatures.LCOverrides_OnHoldCodes, iCurrentTechID, options);
			}
			else
			{
				Globals.Configuration.ClearFeatureOptions(Globals.Constants.RTFeatures.LCOverrides_OnHoldCodes, iCurrentTechID);
			}
		}
		/// <summary>
		/// Shows the SettableCode edit options page
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void btnLC_OHCSettableCodes_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The options are saved before the list opens. LC_OHCAddOnHoldCode and
				// LC_OHCRemoveOnHoldCode only UPDATE existing rows, so the SettableCodes row must
				// already exist for this technician.
				SaveOption_LCOverrides_OnHoldCodes();
				// The override box is locked while the code list is open so the override state
				// can't change under the list. Back restores it through
				// LoadOption_LCOverrides_OnHoldCodes.
				chkOverrideGlobalSettings.Enabled = false;
				pnlLC_OHCSettings.Visible = false;
				pnlLC_OHCSettableCodes.Visible = true;
				LC_OHCLoadSettableCodeFilter();
			}
			catch (System.Exception ex)
			{
				Globals.Environment.DisplayError(ex);
			}
		}
		/// <summary>
		/// Shows the ReleasableCodes edit options page
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void btnLC_OHCReleasableCodes_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Saved first for the same reason as the settable button: the list edits only
				// UPDATE the ReleasableCodes row, so it has to exist already.
				SaveOption_LCOverrides_OnHoldCodes();
				chkOverrideGlobalSettings.Enabled = false;
				pnlLC_OHCSettings.Visible = false;
				pnlLC_OHCReleasableCodes.Visible = true;
				LC_OHCLoadReleasableCodeFilter();
			}
			catch (System.Exception ex)
			{
				Globals.Environment.DisplayError(ex);
			}
		}
		/// <summary>
		/// Reloads the saved options and returns to the settings panel
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void btnLC_OHCBack_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The page is rebuilt from the stored options, not from the controls. This hides
				// both code lists and picks up every Enable or Disable made in them.
				LoadOption_LCOverrides_OnHoldCodes();
			}
			catch (System.Exception ex)
			{
				Globals.Environment.DisplayError(ex);
			}
		}

		/// <summary>
		/// Loads the list of SettableCodes
		/// </summary>
		/// <returns>A List of OnHoldCode IDs</returns>
		private List<string> LC_OHCLoadSettableCodes()
		{
			// The value is read back from storage, not from the hidden field, so each list edit
			// starts from what was last written.
			string codes = Globals.Configuration.GetOption((int)iCurrentTechID, (Globals.Constants.RTFeatures.LCOverrides_OnHoldCodes), "SettableCodes");

			List<string> settableCodes = new List<string>();
			// An empty stored value gives an empty list, which means no codes are allowed.
			settableCodes.AddRange(codes.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
			return settableCodes;
		}

		/// <summary>
		/// Loads the list of OnHoldCodes for filtering SettableCodes
		/// </summary>
		private void LC_OHCLoadSettableCodeFilter()
		{
			List<OnHoldCodeFilterInfo> ls = new List<OnHoldCodeFilterInfo>();
			Results rs = null;

			try
			{
				SQLString sql = new SQLString();
				sql.Append(@"
SELECT hc.OnHoldCodeID,
	hc.OnHoldCode,
	hc.Description
FROM ShOnHoldCodes hc
WHERE hc.Active = 1
ORDER BY hc.OnHoldCode ASC, hc.Description ASC");
				if (Connection.ExecuteSQLStringWithRs(sql, out rs))
				{
					while (rs.HasMoreRecords())
					{
						OnHoldCodeFilterInfo hc = new OnHoldCodeFilterInfo(rs.FieldValueInt("OnHoldCodeID"),
							rs.FieldValueString("OnHoldCode"), rs.FieldValueString("Description"), false);
						ls.Add(hc);
						rs.MoveNext();
					}
				}
			}
			finally
			{
				Connection.CloseResults(rs);
			}

			// Check setting for each of our on hold codes so we can disable/set button as appropriate
			List<string> settableCodes = LC_OHCLoadSettableCodes();
			for (int k = 0; k < ls.Count; k++)
			{
				// The match is by exact string, so a stored "07" would not match ID 7. IDs are
				// always written with int.ToString, which keeps the two forms the same.
				ls[k].Enabled = settableCodes.Contains(ls[k].ID.ToString());
			}

			lstLC_OHCSettableCodes.DataSource = ls;
			lstLC_OHCSettableCodes.DataBind();
		}

		/// <summary>
		/// Loads the list of ReleasableCodes
		/// </summary>
		/// <returns>A List of OnHoldCode IDs</returns>
		private List<string> LC_OHCLoadReleasableCodes()
		{
			// Same as LC_OHCLoadSettableCodes, but reads the ReleasableCodes option.
			string codes = Globals.Configuration.GetOption((int)iCurrentTechID, (Globals.Constants.RTFeatures.LCOverrides_OnHoldCodes), "ReleasableCodes");

			List<string> releasableCodes = new List<string>();
			releasableCodes.AddRange(codes.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
			return releasableCodes;
		}

		/// <summary>
		/// Loads the list of OnHoldCodes for filtering ReleasableCodes
		/// </summary>
		private void LC_OHCLoadReleasableCodeFilter()
		{
			List<OnHoldCodeFilterInfo> ls = new List<OnHoldCodeFilterInfo>();
			Results rs = null;

			try
			{
				SQLString sql = new SQLString();
				sql.Append(@"
SELECT hc.OnHoldCodeID,
	hc.OnHoldCode,
	hc.Description
FROM ShOnHoldCodes hc
WHERE hc.Active = 1
ORDER BY hc.OnHoldCode ASC, hc.Description ASC");
				if (Connection.ExecuteSQLStringWithRs(sql, out rs))
				{
					while (rs.HasMoreRecords())
					{
						OnHoldCodeFilterInfo hc = new OnHoldCodeFilterInfo(rs.FieldValueInt("OnHoldCodeID"),
							rs.FieldValueString("OnHoldCode"), rs.FieldValueString("Description"), false);
						ls.Add(hc);
						rs.MoveNext();
					}
				}
			}
			finally
			{
				Connection.CloseResults(rs);
			}

			// Check setting for each of our on hold codes so we can disable/set button as appropriate
			List<string> releasableCodes = LC_OHCLoadReleasableCodes();
			for (int k = 0; k < ls.Count; k++)
			{
				// The releasable list is checked separately from the settable one, so a code can
				// be allowed in one list and not the other.
				ls[k].Enabled = releasableCodes.Contains(ls[k].ID.ToString());
			}

			lstLC_OHCReleasableCodes.DataSource = ls;
			lstLC_OHCReleasableCodes.DataBind();
		}

		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void lstLC_OHCSettableCodes_ItemDataBound(Object sender, DataListItemEventArgs e)
		{
			if (e.Item.ItemType == ListItemType.Header)
			{
				LocalizeControl((Label)e.Item.FindControl("lblOnHoldCode"), "ON_HOLD_CODE");
				LocalizeControl((Label)e.Item.FindControl("lblDescription"), "DESCRIPTION");
				LocalizeControl((Label)e.Item.FindControl("lblAction"), "ACTION");
			}
			if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				Button btn = (Button)e.Item.FindControl("btnAction");
				// The button's own text, uppercased, is used as the localization key. For example,
				// "Enable" looks up "ENABLE", so the template text must match an existing key.
				LocalizeControl(btn, btn.Text.ToUpper());
			}
		}

		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void lstLC_OHCSettableCodes_ItemCommand(Object sender, DataListCommandEventArgs args)
		{
			try
			{
				switch (args.CommandName)
				{
					case "Enable":
						// CommandArgument must hold the numeric code ID. If it doesn't, int.Parse
						// throws, and the catch below shows the error.
						LC_OHCAddOnHoldCode(int.Parse(args.CommandArgument.ToString()), "settable");
						// The list is rebuilt from storage after each change, so each button shows
						// the newly saved state.
						LC_OHCLoadSettableCodeFilter();
						break;

					case "Disable":
						LC_OHCRemoveOnHoldCode(int.Parse(args.CommandArgument.ToString()), "settable");
						LC_OHCLoadSettableCodeFilter();
						break;
				}
			}
			catch (Exception ex)
			{
				Globals.Environment.DisplayError(ex);
			}
		}

		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void lstLC_OHCReleasableCodes_ItemDataBound(Object sender, DataListItemEventArgs e)
		{
			if (e.Item.ItemType == ListItemType.Header)
			{
				LocalizeControl((Label)e.Item.FindControl("lblOnHoldCode"), "ON_HOLD_CODE");
				LocalizeControl((Label)e.Item.FindControl("lblDescription"), "DESCRIPTION");
				LocalizeControl((Label)e.Item.FindControl("lblAction"), "ACTION");
			}
			if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				Button btn = (Button)e.Item.FindControl("btnAction");
				LocalizeControl(btn, btn.Text.ToUpper());
			}
		}

		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void lstLC_OHCReleasableCodes_ItemCommand(Object sender, DataListCommandEventArgs args)
		{
			try
			{
				switch (args.CommandName)
				{
					case "Enable":
						// Same flow as the settable list, applied to the releasable filter.
						LC_OHCAddOnHoldCode(int.Parse(args.CommandArgument.ToString()), "releasable");
						LC_OHCLoadReleasableCodeFilter();
						break;

					case "Disable":
						LC_OHCRemoveOnHoldCode(int.Parse(args.CommandArgument.ToString()), "releasable");
						LC_OHCLoadReleasableCodeFilter();
						break;
				}
			}
			catch (Exception ex)
			{
				Globals.Environment.DisplayError(ex);
			}
		}

		/// <summary>
		/// Adds an OnHoldCode to the specified code filter
		/// </summary>
		/// <param name="iOnHoldCodeID">The ID of the OnHoldCode to add</param>
		/// <param name="sMode">Which code filter to change. Valid values: "settable", "releasable"</param>
		private void LC_OHCAddOnHoldCode(int iOnHoldCodeID, string sMode)
		{
			switch (sMode)
			{
				case "settable":
					List<string> settableCodes = LC_OHCLoadSettableCodes();
					// The Contains check keeps each ID once, so a repeated Enable leaves the value
					// unchanged.
					if (!settableCodes.Contains(iOnHoldCodeID.ToString()))
					{
						settableCodes.Add(iOnHoldCodeID.ToString());
					}

					SQLStatement uss = new SQLStatement("RTFeatureOptions");
					// The new ID is appended at the end. For example, "3,7" plus 12 becomes
					// "3,7,12".
					uss.addString("Value", string.Join(",", settableCodes.ToArray()));
					// This is an UPDATE only: if no row matches the feature, name and technician,
					// nothing is written and the code is not added. The ID is compared as text, so
					// the ID string shape must match what was stored.
					uss.Where.Append("RTFeatureID = [@RTFeatureID] AND Name = 'SettableCodes' AND " + TechnicianString + "[@TechnicianID]");
					// The WHERE clause uses the page's current feature, not the on-hold constant,
					// so this only updates the on-hold rows while this feature is the one being
					// edited.
					uss.Where.addInt("@RTFeatureID", (int)enmCurrentFeature);
					uss.Where.addZNInt("@TechnicianID", iCurrentTechID);
					Connection.ExecuteStatement(uss, SQLStatement.StatementType.Update);
					break;
				case "releasable":
					List<string> releasableCodes = LC_OHCLoadReleasableCodes();
					if (!releasableCodes.Contains(iOnHoldCodeID.ToString()))
					{
						releasableCodes.Add(iOnHoldCodeID.ToString());
					}

					SQLStatement urs = new SQLStatement("RTFeatureOptions");
					urs.addString("Value", string.Join(",", releasableCodes.ToArray()));
					urs.Where.Append("RTFeatureID = [@RTFeatureID] AND Name = 'ReleasableCodes' AND " + TechnicianString + "[@TechnicianID]");
					urs.Where.addInt("@RTFeatureID", (int)enmCurrentFeature);
					urs.Where.addZNInt("@TechnicianID", iCurrentTechID);
					Connection.ExecuteStatement(urs, SQLStatement.StatementType.Update);
					break;
			}
		}

		/// <summary>
		/// Removes an OnHoldCode from the specified code filter
		/// </summary>
		/// <param name="iOnHoldCodeID">The ID of the OnHoldCode to remove</param>
		/// <param name="sMode">Which code filter to change. Valid values: "settable", "releasable"</param>
		private void LC_OHCRemoveOnHoldCode(int iOnHoldCodeID, string sMode)
		{
			switch (sMode)
			{
				case "settable":
					List<string> settableCodes = LC_OHCLoadSettableCodes();
					// List.Remove drops only the first match. That is enough because adding never
					// stores duplicates.
					if (settableCodes.Contains(iOnHoldCodeID.ToString()))
					{
						settableCodes.Remove(iOnHoldCodeID.ToString());
					}

					SQLStatement uss = new SQLStatement("RTFeatureOptions");
					// Removing the last code writes "", which the loaders read as an empty list.
					uss.addString("Value", string.Join(",", settableCodes.ToArray()));
					uss.Where.Append("RTFeatureID = [@RTFeatureID] AND Name = 'SettableCodes' AND " + TechnicianString + "[@TechnicianID]");
					uss.Where.addInt("@RTFeatureID", (int)enmCurrentFeature);
					uss.Where.addZNInt("@TechnicianID", iCurrentTechID);
					Connection.ExecuteStatement(uss, SQLStatement.StatementType.Update);
					break;

				case "releasable":
					List<string> releasableCodes = LC_OHCLoadReleasableCodes();
					// Same as the settable case, applied to ReleasableCodes.
					if (releasableCodes.Contains(iOnHoldCodeID.ToString()))
					{
						releasableCodes.Remove(iOnHoldCodeID.ToString());
					}

					SQLStatement urs = new SQLStatement("RTFeatureOptions");
					urs.addString("Value", string.Join(",", releasableCodes.ToArray()));
					urs.Where.Append("RTFeatureID = [@RTFeatureID] AND Name = 'ReleasableCodes' AND " + TechnicianString + "[@TechnicianID]");
					urs.Where.addInt("@RTFeatureID", (int)enmCurrentFeature);
					urs.Where.addZNInt("@TechnicianID", iCurrentTechID);
					Connection.ExecuteStatement(urs, SQLStatement.StatementType.Update);
					break;
			}
		}
		#endregion
		#region LC_Line_Descriptions_Edit
		/// <summary>
		/// Localize any text strings within the page itself (options panel, buttons, etc.).
		/// Avoid doing this within a Load...() function, as localization should be happening even
		/// when we don't have a valid licence.
		/// </summary>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void Localize_LineDescriptionEdit()
		{
			lblDescription.Text = String.Format(RT.Localization.AdminStrings.DESC_LINEDESCRIPTIONEDIT,
				RT.Localization.AdminStrings.MENU_LINEDESCRIPTIONEDIT);      // {0}
		}
		/// <summary>
		/// Gets options from RTFeatureOptions table for this feature and technician, then sets up page controls to reflect those options
		/// </summary>
		/// <remarks>To set default options, edit this function.</remarks>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void LoadOption_LineDescriptionEdit()
		{
			// There are no options for this feature yet, but can be later.
		}
		/// <summary>
		/// Saves the options to the RTFeatureOptions table
		/// </summary>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void SaveOption_LineDescriptionEdit()
		{
			// There are no options for this feature yet, but can be later.
		}
		#endregion
		#region LC_LineNotes_Edit
		/// <summary>
		/// Localize any text strings within the page itself (options panel, buttons, etc.).
		/// Avoid doing this within a Load...() function, as localization should be happening even
		/// when we don't have a valid licence.
		/// </summary>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void Localize_LineNotesEdit()
		{
			lblDescription.Text = String.Format(RT.Localization.AdminStrings.DESC_LINENOTESEDIT,
				RT.Localization.AdminStrings.MENU_LINENOTESEDIT);            // {0}
		}
		/// <summary>
		/// Gets options from RTFeatureOptions table for this feature and technician, then sets up page controls to reflect those options
		/// </summary>
		/// <remarks>To set default options, edit this function.</remarks>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void LoadOption_LineNotesEdit()
		{
			// There are no options for this feature yet, but can be later.
		}
		/// <summary>
		/// Saves the options to the RTFeatureOptions table
		/// </summary>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void SaveOption_LineNotesEdit()
		{
			// There are no options for this feature yet, but can be later.
		}
		#endregion
		#region LC_Odometers
		/// <summary>
		/// Localize any text strings within the page itself (options panel, buttons, etc.).
		/// Avoid doing this within a Load...() function, as localization should be happening even
		/// when we don't have a valid licence.
		/// </summary>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void Localize_PopupOdometers()
		{
			lblDescription.Text = String.Format(RT.Localization.AdminStrings.DESC_POPUPODOMETERS,
				RT.Localization.AdminStrings.MENU_POPUPODOMETERS,       // {0}
				"RemoteTech");                                   // {1}
		}
		/// <summary>
		/// Gets options from RTFeatureOptions table for this feature and technician, then sets up page controls to reflect those options
		/// </summary>
		/// <remarks>To set default options, edit this function.</remarks>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void LoadOption_PopupOdometers()
		{
			// There are no options for this feature yet, but can be later.
		}
		/// <summary>
		/// Saves the options to the RTFeatureOptions table
		/// </summary>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void SaveOption_PopupOdometers()
		{
			// There are no options for this feature yet, but can be later.
		}
		#endregion
		#region LC_RequireCompleteSwaps
		/// <summary>
		/// Localize any text strings within the page itself (options panel, buttons, etc.).
		/// Avoid doing this within a Load...() function, as localization should be happening even
		/// when we don't have a valid licence.
		/// </summary>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void Localize_RequireCompleteSwaps()
		{
			lblDescription.Text = String.Format(RT.Localization.AdminStrings.DESC_REQUIRECOMPLETESWAPS,
				RT.Localization.AdminStrings.MENU_REQUIRECOMPLETESWAPS);     // {0}
		}
		/// <summary>
		/// Gets options from RTFeatureOptions table for this feature and technician, then sets up page controls to reflect those options
		/// </summary>
		/// <remarks>To set default options, edit this function.</remarks>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void LoadOption_RequireCompleteSwaps()
		{
			// There are no options for this feature yet, but can be later.
		}
		/// <summary>
		/// Saves the options to the RTFeatureOptions table
		/// </summary>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void SaveOption_RequireCompleteSwaps()
		{
			// There are no options for this feature yet, but can be later.
		}
		#endregion
		#region LC_RTAdministrator
		/// <summary>
		/// Localize any text strings within the page itself (options panel, buttons, etc.).
		/// Avoid doing this within a Load...() function, as localization should be happening even
		/// when we don't have a valid licence.
		/// </summary>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void Localize_RTAdministrator()
		{
			lblDescription.Text = String.Format(RT.Localization.AdminStrings.DESC_RTADMINISTRATOR,
				RT.Localization.AdminStrings.MENU_RTADMINISTRATOR, // {0}
				"RemoteTech");                              // {1}
		}
		/// <summary>
		/// Gets options from RTFeatureOptions table for this feature and technician, then sets up page controls to reflect those options
		/// </summary>
		/// <remarks>To set default options, edit this function.</remarks>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void LoadOption_RTAdministrator()
		{
			// There are no options for this feature yet, but can be later.
		}
		/// <summary>
		/// Saves the options to the RTFeatureOptions table
		/// </summary>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void SaveOption_RTAdministrator()
		{
			// There are no options for this feature yet, but can be later.
		}
		#endregion
		#region LC_SendTextMessages
		/// <summary>
		/// Localize any text strings within the page itself (options panel, buttons, etc.).
		/// Avoid doing this within a Load...() function, as localization should be happening even
		/// when we don't have a valid licence.
		/// </summary>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void Localize_SendTextMessages()
		{
			lblDescription.Text = String.Format(RT.Localization.AdminStrings.DESC_SENDTEXTMESSAGES,
				RT.Localization.AdminStrings.MENU_SENDTEXTMESSAGES); // {0}
			LocalizeControl(chkSendEmailIfNoMessagingDevice, "SEND_MESSAGES_TO_EMAIL_IF_NO_MESSAGING_DEVICE_EXISTS");
			LocalizeControl(chkMessageTechTriggeringEvent, "SEND_MESSAGE_TO_USER_TRIGGERING_EVENT");
		}
		/// <summary>
		/// Gets options from RTFeatureOptions table for this feature and technician, then sets up page controls to reflect those options
		/// </summary>
		/// <remarks>To set default options, edit this function.</remarks>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void LoadOption_SendTextMessages()
		{
			pnlAdvancedOptions.Visible = true;
			// Same enable rules as the on-hold codes: advanced options follow the main Enabled
			// box.
			pnlAdvancedOptions.Enabled = chkEnabled.Checked;
			pnlSendTextMessages.Visible = true;

			Dictionary<string, string> options;
			bool hasOverride;
			Globals.Configuration.LoadFeatureOptions(Globals.Constants.RTFeatures.SendTextMessages, iCurrentTechID, out options, out hasOverride);

			// Tech 0 is the global record, which can't be overridden, so it is always editable.
			if (iCurrentTechID != 0)
			{
				chkOverrideGlobalSettings.Enabled = true;
				chkOverrideGlobalSettings.Checked = hasOverride;
				pnlSendTextMessages.Enabled = hasOverride;
			}
			else
			{
				chkOverrideGlobalSettings.Checked = false;
				chkOverrideGlobalSettings.Enabled = false;
				pnlSendTextMessages.Enabled = true;
			}

			// Both keys must be present, or the indexer throws. Only "1" counts as checked.
			chkSendEmailIfNoMessagingDevice.Checked = (options["SendEmailIfNoMessagingDevice"] == "1");
			chkMessageTechTriggeringEvent.Checked = (options["MessageTechTriggeringEvent"] == "1");
		}
		/// <summary>
		/// Saves the options to the RTFeatureOptions table
		/// </summary>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void SaveOption_SendTextMessages()
		{
			// Unchecking the override for a technician deletes their rows, so the global options
			// apply to them again.
			if (chkOverrideGlobalSettings.Checked || iCurrentTechID == 0)
			{
				Dictionary<string, string> options = new Dictionary<string, string>();
				options.Add("SendEmailIfNoMessagingDevice", (chkSendEmailIfNoMessagingDevice.Checked ? "1" : "0"));
				options.Add("MessageTechTriggeringEvent", (chkMessageTechTriggeringEvent.Checked ? "1" : "0"));

				Globals.Configuration.SaveFeatureOptions(Globals.Constants.RTFeatures.SendTextMessages, iCurrentTechID, options);
			}
			else
			{
				Globals.Configuration.ClearFeatureOptions(Globals.Constants.RTFeatures.SendTextMessages, iCurrentTechID);
			}
		}
		#endregion
		#region LC_ShowAvgMonthlyVolumeInfo
		/// <summary>
		/// Localize any text strings within the page itself (options panel, buttons, etc.).
		/// Avoid doing this within a Load...() function, as localization should be happening even
		/// when we don't have a valid licence.
		/// </summary>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void Localize_ShowAvgMonthlyVolumeInfo()
		{
			lblDescription.Text = String.Format(RT.Localization.AdminStrings.DESC_SHOWAVGMONTHLYVOLUMEINFO,
				RT.Localization.AdminStrings.MENU_SHOWAVGMONTHLYVOLUMEINFO,   // {0}
				"RemoteTech");                                         // {1}
		}
		/// <summary>
		/// Gets options from RTFeatureOptions table for this feature and technician, then sets up page controls to reflect those options
		/// </summary>
		/// <remarks>To set default options, edit this function.</remarks>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void LoadOption_ShowAvgMonthlyVolumeInfo()
		{
			// There are no options for this feature yet, but can be later.
		}
		/// <summary>
		/// Saves the options to the RTFeatureOptions table
		/// </summary>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void SaveOption_ShowAvgMonthlyVolumeInfo()
		{
			// There are no options for this feature yet, but can be later.
		}
		#endregion
		#region LC_ShowCallNotes
		/// <summary>
		/// Localize any text strings within the page itself (options panel, buttons, etc.).
		/// Avoid doing this within a Load...() function, as localization should be happening even
		/// when we don't have a valid licence.
		/// </summary>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void Localize_ShowCallNotes()
		{
			lblDescription.Text = String.Format(RT.Localization.AdminStrings.DESC_SHOWCALLNOTES,
				RT.Localization.AdminStrings.MENU_SHOWCALLNOTES, // {0}
				"RemoteTech");                                // {1}

			LocalizeControl(chkShowEntityNotes, "SHOW_NOTES");
			LocalizeControl(chkEditPrimaryNote, "EDIT_PRIMARY_NOTE");
			LocalizeControl(chkAddNotes, "ADD_NOTES");
			LocalizeControl(chkEditNotes, "EDIT_NOTES");
			LocalizeControl(chkInitialNotesToShow, "LIMIT_INITIAL_NOTES_DISPLAY_TO");
			LocalizeControl(chkAllTypes, "ENABLE_ALL_TYPES");

			// Populate the list of entities we can select from
			ddlNoteEntity.Items.Clear();
			ddlNoteEntity.Items.Add(new ListItem(RT.Localization.Strings.CALL_NOTES, ((int)Globals.Constants.NoteEntities.Call).ToString()));
			ddlNoteEntity.Items.Add(new ListItem(RT.Localization.Strings.WORK_ORDER_NOTES, ((int)Globals.Constants.NoteEntities.WorkOrder).ToString()));
			ddlNoteEntity.Items.Add(new ListItem(RT.Localization.Strings.EQUIPMENT_NOTES, ((int)Globals.Constants.NoteEntities.Equipment).ToString()));
			ddlNoteEntity.Items.Add(new ListItem(RT.Localization.Strings.MODEL_NOTES, ((int)Globals.Constants.NoteEntities.Model).ToString()));
			ddlNoteEntity.Items.Add(new ListItem(RT.Localization.Strings.MAKE_NOTES, ((int)Globals.Constants.NoteEntities.Make).ToString()));
			ddlNoteEntity.Items.Add(new ListItem(RT.Localization.Strings.CUSTOMER_NOTES, ((int)Globals.Constants.NoteEntities.Customer).ToString()));
			ddlNoteEntity.Items.Add(new ListItem(RT.Localization.Strings.CALLER_CONTACT_NOTES, ((int)Globals.Constants.NoteEntities.CallerContact).ToString()));
			ddlNoteEntity.Items.Add(new ListItem(RT.Localization.Strings.CONTRACT_NOTES, ((int)Globals.Constants.NoteEntities.Contract).ToString()));
			ddlNoteEntity.Items.Add(new ListItem(RT.Localization.Strings.TECHNICIAN_NOTES, ((int)Globals.Constants.NoteEntities.Technician).ToString()));
			ddlNoteEntity.SelectedIndex = 0; // Make sure first item is always selected
			// enmCurrentEntity is set to match the first dropdown item, Call, so
			// LoadOption_ShowCallNotes reads options for the entity that is shown.
			enmCurrentEntity = Globals.Constants.NoteEntities.Call;
		}
		/// <summary>
		/// Gets options from RTFeatureOptions table for this feature and technician, then sets up page controls to reflect those options
		/// </summary>
		/// <remarks>To set default options, edit this function.</remarks>
		[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void LoadOption_ShowCallNotes()
		{
			pnlAdvancedOptions.Visible = true;
			pnlAdvancedOptions.Enabled = chkEnabled.Checked;
			pnlShowCallNotes.Visible = true;

			// This checks Basic.IDNull to detect the global record, unlike the other features
			// here, which test for 0.
			Dictionary<string, string> options = LoadCallNotesInfo(iCurrentTechID);

			if (iCurrentTechID != Basic.IDNull)
			{
				chkOverrideGlobalSettings.Enabled = true;

				// If this tech/shop has no overrides, load the global options
				if (options.Count == 0)
				{
					chkOverrideGlobalSettings.Checked = false;
					options = LoadCallNotesInfo(Basic.IDNull);
				}
				else
				{
					chkOverrideGlobalSettings.Checked = true;
				}
			}
			else
			{
				chkOverrideGlobalSettings.Checked = false;
				chkOverrideGlobalSettings.Enabled = false;
			}
			// The panel can be edited for the global record or for a technician with an override.
			pnlShowCallNotes.Enabled = (chkOverrideGlobalSettings.Checked || iCurrentTechID == Basic.IDNull);

			// The option keys are the entity name plus a suffix. For example, Call gives
			// "Call", "CallAddNotes" and "CallNoteCount".
			string noteEntity = enmCurrentEntity.ToString();

			// Each key must exist for the selected entity, or the indexer throws.
			chkShowEntityNotes.Checked = (options[noteEntity] == "1");
			if (chkShowEntityNotes.Checked)
			{
				chkEditPrimaryNote.Enabled = true;
				chkEditPrimaryNote.Checked = (options[noteEntity + "PrimaryNoteEdit"] == "1");

				chkAddNotes.Enabled = true;
				chkAddNotes.Checked = (options[noteEntity + "AddNotes"] == "1");

				chkEditNotes.Enabled = true;
				chkEditNotes.Checked = (options[noteEntity + "EditNotes"] == "1");

				chkInitialNotesToShow.Enabled = true;
				// A count of "0" means every note is shown, so the limit box is cleared and the
				// text shows the localized "All".
				if (options[noteEntity + "NoteCount"] == "0") // 0 = All
				{
					chkInitialNotesToShow.Checked = false;
					txtInitialNotesToShow.Text = RT.Localization.AdminStrings.ALL;
					txtInitialNotesToShow.Enabled = false;
				}
				else
				{
					chkInitialNotesToShow.Checked = true;
					// Any other count is shown as stored and can be edited.
					txtInitialNotesToShow.Text = options[noteEntity + "NoteCount"];
					txtInitialNotesToShow.Enabled = true;
				}

				lstNoteTypes.Enabled = true;
				chkAllTypes.Enabled = true;

				LoadNoteTypes();
			}
			else
			{
				// Only the Show box stays usable, so that notes can be turned on. Every dependent
				// option is cleared and locked.
				chkShowEntityNotes.Enabled = true;
				chkShowEntityNotes.Checked = false;

				chkEditPrimaryNote.Enabled = false;
				chkEditPrimaryNote.Checked = false;

				chkAddNotes.Enabled = false;
				chkAddNotes.Checked = false;

				chkEditNotes.Enabled = false;
				chkEditNotes.Checked = false;

				chkInitialNotesToShow.Enabled = false;
				chkInitialNotesToShow.Checked = false;
				txtInitialNotesToShow.Enabled = false;
				txtInitialNotesToShow.Text = RT.Localization.AdminStrings.ALL;

				lstNoteTypes.Enabled = false;
				chkAllTypes.Enabled = false;
				chkAllTypes.Checked = false;

				// Note types are still bound when notes are hidden, so the list reflects the
				// current entity even while it is disabled.
				LoadNoteTypes();
			}
		}
		#endregion
		#endregion
	}
}
