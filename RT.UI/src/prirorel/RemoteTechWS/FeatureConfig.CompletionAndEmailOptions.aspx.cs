/*
 * Handles the admin settings for several features. These are completion and email-summary options,
 * SMTP settings with a test send, extended inventory options, extended warehouse options, and
 * which call types are available for call-type overrides. Each feature has a Localize_ method that
 * fills lblDescription and the control captions, a LoadOption_ method that fills the controls, and
 * a SaveOption_ method that writes them back. The per-feature options are keyed on iCurrentTechID:
 * with no technician the global values are edited, and with a technician chkOverrideGlobalSettings
 * decides whether the panel is editable and whether Save stores a dictionary or clears the
 * technician's options. Email settings are written row by row to RTCoOptions, and the save and
 * test buttons reload the form afterwards. Warehouse and call-type choices come from queries bound
 * to DataLists and are read back from each item's checkbox.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Net.Mail;

using DG.DB;
using DG.DB.Utils;
using Globals;
using RT.Localization;
using TA.Core;
using prirorel.ServerBLObjects;
					
using AdminStrings = RT.Localization.AdminStrings;

namespace prirorel.RemoteTechWS
{
	/// <summary>
	/// Remote Tech administrative interface to feature configuration options
	/// </summary>
	public partial class FeatureConfig : DGPage
	{
		#region Completion Options
		/// <summary>
		/// Localize Completion Options
		/// </summary>
		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void Localize_CompletionOptions()
		{
			// The description resource is a format string with three arguments: the menu caption,
			// then two fixed literal names passed as the second and third arguments.
			lblDescription.Text = String.Format(
				AdminStrings.DESC_COMPLETIONOPTIONS,
				AdminStrings.MENU_COMPLETIONOPTIONS,
				"RemoteTech",
				"Northwind Traders Inc."
			);
			// Each LocalizeControl call pairs a control with a resource key; the key string must
			// match the resource name exactly, as written, or the control keeps its markup text.
			LocalizeControl(lblAttachmentTemplate, "ATTACTMENT_TEMPLATE");
			LocalizeControl(lblSQLProcedure, "SQL_STORED_PROCEDURE");
			LocalizeControl(chkIncludePrices, "INCLUED_PRICE_INFORMATION");
			LocalizeControl(lblCustomerSignatureOnClose, "CUSTOMER_SIGNATURE_ON_CLOSE");
			LocalizeControl(optRequestSignatureAlways, "REQUIRED");
			LocalizeControl(optRequestSignatureOptional, "OPTIONAL");
			LocalizeControl(optRequestSignatureNever, "NOT_AVAILABLE");
			LocalizeControl(lblUponCompletionOfCall, "UPON_COMPLETION_OF_CALL");
			LocalizeControl(chkSaveSummaryAsAttachment, "SAVE_SUMMARY_PDF_AS_CALL_ATTACHMENT");
			LocalizeControl(chkSendSummaryToCustomer, "EMAIL_SUMMARY_PDF_TO_CUSTOMER");
			LocalizeControl(lblSummaryBccAddresses, "BCC_ADDRESSES");
			LocalizeControl(lblEmailSubject, "EMAIL_SUBJECT");
			LocalizeControl(lblEmailBody, "EMAIL_BODY");
		}

		/// <summary>
		/// Load Completion Options
		/// </summary>
		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void LoadOption_CompletionOptions()
		{
			// State
			chkEnabled.Checked = true; chkEnabled.Enabled = false;
			
			// Show Panels
			pnlAdvancedOptions.Visible = true; pnlAdvancedOptions.Enabled = chkEnabled.Checked;
			pnlCompletionOptions.Visible = true;

			// Load Values
			Dictionary<string, string> opts; bool bOverridden;
			// Fills opts with this feature's values for the current technician, or the global
			// values when none is selected; bOverridden reports whether the technician has their
			// own stored set.
			Configuration.LoadFeatureOptions(Constants.RTFeatures.CompletionOptions, iCurrentTechID, out opts, out bOverridden);

			// Here "no technician" is tested against Basic.IDNull, whereas the later features in
			// this page compare iCurrentTechID with 0.
			if (iCurrentTechID != Basic.IDNull)
			{
				chkOverrideGlobalSettings.Enabled = true;
				chkOverrideGlobalSettings.Checked = bOverridden;
				// The panel is read-only for a technician until they override, so the global
				// values shown cannot be edited in place.
				pnlCompletionOptions.Enabled = bOverridden;
			}
			else 
			{
				chkOverrideGlobalSettings.Checked = false; chkOverrideGlobalSettings.Enabled = false;
				// With no technician selected there is nothing to override, so the checkbox is
				// cleared and locked and the global panel is always editable.
				pnlCompletionOptions.Enabled = true;
			}

			// Every option is read with the Dictionary indexer, so a key missing from opts throws
			// KeyNotFoundException rather than leaving the control blank.
			txtAttachmentTemplate.Text = opts["AttachmentTemplate"];
			txtSQLProcedure.Text = opts["SQLProcedure"];
			chkIncludePrices.Checked = opts["IncludePriceInformation"] == "1";
			// Only the three exact lowercase values select a radio button; any other stored value
			// leaves all three as they were in the markup.
			switch (opts["RequestSignature"])
			{
				case "required": optRequestSignatureAlways.Checked = true; break;
				case "optional": optRequestSignatureOptional.Checked = true; break;
				case "never": optRequestSignatureNever.Checked = true; break;
			}
			chkSaveSummaryAsAttachment.Checked = opts["SaveSummaryAsAttachment"] == "1";
			// The checked state still comes from the stored option, but the box can only be
			// changed while the AllowAttachments feature has Enabled set to "1".
			chkSaveSummaryAsAttachment.Enabled = Configuration.GetOption(Constants.RTFeatures.AllowAttachments, "Enabled") == "1";
			// A stored "1" is shown unchecked when email is disabled, and a save from that state
			// would then write "0".
			chkSendSummaryToCustomer.Checked = (Configuration.EmailSettings.Enabled && opts["SendSummaryToCustomer"] == "1");
			chkSendSummaryToCustomer.Enabled = Configuration.EmailSettings.Enabled;
			txtSummaryBccAddresses.Text = opts["SummaryBccAddresses"];
			// The BCC box is editable only when sending to the customer is checked, matching how
			// Save discards the addresses otherwise.
			txtSummaryBccAddresses.Enabled = chkSendSummaryToCustomer.Checked;
			txtEmailSubject.Text = opts["Subject"];
			txtEmailSubject.Enabled = Configuration.EmailSettings.Enabled;
			txtEmailBody.Text = opts["Body"];
			txtEmailBody.Enabled = Configuration.EmailSettings.Enabled;
		}

		/// <summary>
		/// Save Completion Options
		/// </summary>
		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void SaveOption_CompletionOptions()
		{ 
			//State
			pnlFeatureInfo.Enabled = true;

			// Saves a full set when editing global values or when the technician overrides;
			// otherwise the technician's own set is removed.
			if (chkOverrideGlobalSettings.Checked || iCurrentTechID == Basic.IDNull)
			{
				Dictionary<string, string> opts = new Dictionary<string, string>();
				opts.Add("AttachmentTemplate", txtAttachmentTemplate.Text);
				opts.Add("SQLProcedure", txtSQLProcedure.Text);
				opts.Add("IncludePriceInformation", chkIncludePrices.Checked ? "1" : "0");
				// Picks the first checked radio in order Always, Optional, else "never", so with
				// no radio checked the value saved is "never".
				opts.Add("RequestSignature", optRequestSignatureAlways.Checked ? "required" : optRequestSignatureOptional.Checked ? "optional" : "never");
				opts.Add("SaveSummaryAsAttachment", chkSaveSummaryAsAttachment.Checked ? "1" : "0");
				opts.Add("SendSummaryToCustomer", chkSendSummaryToCustomer.Checked ? "1" : "0");
				// BCC addresses are kept only while sending is on; for example, unchecking send
				// with "a@x" in the box saves an empty string.
				opts.Add("SummaryBccAddresses", chkSendSummaryToCustomer.Checked ? txtSummaryBccAddresses.Text : "");
				opts.Add("Subject", txtEmailSubject.Text);
				opts.Add("Body", txtEmailBody.Text);
				Configuration.SaveFeatureOptions(Constants.RTFeatures.CompletionOptions, iCurrentTechID, opts);
			}
			else
			{
				// Clearing leaves no options stored for this technician, which
				// LoadOption_CompletionOptions then reports through bOverridden.
				Configuration.ClearFeatureOptions(Constants.RTFeatures.CompletionOptions, iCurrentTechID);
			}
			// Unlocks chkEnabled, which LoadOption_CompletionOptions locks while this feature is
			// shown.
			chkEnabled.Enabled = true;
		}

		/// <summary>
		/// chkSendSummaryToCustomer_CheckedChanged
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void chkSendSummaryToCustomer_CheckedChanged(object sender, EventArgs e)
		{
			// Runs on toggle: the BCC, subject and body boxes are all editable only when email is
			// enabled and sending is checked, while the load method enables subject and body on
			// email alone.
			txtSummaryBccAddresses.Enabled = Configuration.EmailSettings.Enabled && chkSendSummaryToCustomer.Checked;
			txtEmailSubject.Enabled = Configuration.EmailSettings.Enabled && chkSendSummaryToCustomer.Checked;
			txtEmailBody.Enabled = Configuration.EmailSettings.Enabled && chkSendSummaryToCustomer.Checked;
		}
		#endregion
	
		#region Email Settings
		/// <summary>
		/// Localize Email Settings
		/// </summary>
		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void Localize_EmailSettings()
		{
			// The email description takes eleven format arguments in this order, so the resource's
			// placeholders must follow the same order.
			lblDescription.Text = String.Format(AdminStrings.DESC_EMAILSETTINGS,
				AdminStrings.MENU_EMAILSETTINGS,
				AdminStrings.SMTP_SERVER,
				AdminStrings.SMTP_PORT,
				AdminStrings.ENABLE_SSL,
				AdminStrings.SEND_EMAIL_FROM,
				"RemoteTech",
				Strings.USER,
				Strings.PASSWORD,
				AdminStrings.DOMAIN,
				AdminStrings.SEND_TEST_MESSAGE_TO,
				AdminStrings.TEST_SETTINGS
			);
			// This label is shown only by LoadOption_EmailSettings when the settings come from
			// web.config.
			LocalizeControl(lblEmailSettingsFromWebConfig, "EMAIL_SETTINGS_HAVE_BEEN_CONFIGURED_IN_WEB_CONFIG_FILE");
			LocalizeControl(lblSmtpServer, "SMTP_SERVER");
			LocalizeControl(lblSmtpPort, "SMTP_PORT");
			LocalizeControl(chkEnableSSL, "ENABLE_SSL");
			LocalizeControl(lblFromAddress, "SEND_EMAIL_FROM");
			LocalizeControl(lblSmtpUser, "USER");
			LocalizeControl(lblSmtpPassword, "PASSWORD");
			LocalizeControl(lblSmtpDomain, "DOMAIN");
			LocalizeControl(btnSaveEmailSettings, "SAVE_SETTINGS");
			LocalizeControl(lblToAddress, "SEND_TEST_MESSAGE_TO");
			LocalizeControl(btnTestSettings, "TEST_SETTINGS");
		}
		
		/// <summary>
		/// Load Email Settings
		/// </summary>
		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void LoadOption_EmailSettings()
		{
			// INIT
			ddlTechnicians.SelectedIndex = 0;
			// Email settings are not per technician, so the technician selector is reset to its
			// first entry and locked and the current ID is set to IDNull.
			iCurrentTechID = Basic.IDNull;
			ddlTechnicians.Enabled = false;
			chkEnabled.Checked = true; chkEnabled.Enabled = false;

			// Show Panels
			pnlEmailSettings.Visible = true;

			// When the settings come from web.config every field and the save button are locked;
			// the values below are still loaded for display.
			if (Configuration.EmailSettings.FromWebConfig)
			{
				txtFromAddress.Enabled = false;
				txtSmtpServer.Enabled = false;
				txtSmtpPort.Enabled = false;
				chkEnableSSL.Enabled = false;
				txtSmtpUser.Enabled = false;
				txtSmtpDomain.Enabled = false;
				txtSmtpPassword.Enabled = false;
				btnSaveEmailSettings.Enabled = false;
				lblEmailSettingsFromWebConfig.Visible = true;
			}

			// Load Email Settings
			txtFromAddress.Text = Configuration.EmailSettings.FromAddress;
			txtSmtpServer.Text = Configuration.EmailSettings.SmtpServer;
			// SmtpPort is numeric in EmailSettings and is shown as its plain ToString text.
			txtSmtpPort.Text = Configuration.EmailSettings.SmtpPort.ToString();
			chkEnableSSL.Checked = Configuration.EmailSettings.EnableSSL;
			txtSmtpUser.Text = Configuration.EmailSettings.SmtpUser;
			txtSmtpDomain.Text = Configuration.EmailSettings.SmtpDomain;
			// The stored password is not written into the page; the box is left blank and a
			// blank entry keeps the stored value on save.
			txtSmtpPassword.Attributes.Remove("Value");
		}

		/// <summary>
		/// Save Email Settings
		/// </summary>
		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void SaveOption_EmailSettings()
		{
			//State
			ddlTechnicians.Enabled = true;
			// Undoes the locks set by LoadOption_EmailSettings; callers in this page run that load
			// again right after saving.
			chkEnabled.Enabled = true;

			// Nothing is written when web.config supplies the settings. Otherwise a non-empty From
			// address must pass ValidateEmailAddress or an ApplicationException is thrown before
			// any row is updated; an empty address is allowed.
			if (!Configuration.EmailSettings.FromWebConfig)
			{
				// Save Email Settings if valid
				if (!string.IsNullOrEmpty(txtFromAddress.Text) && !Validation.ValidateEmailAddress(txtFromAddress.Text))
					throw new ApplicationException(AdminStrings.FROM_ADDRESS_IS_NOT_VALID);

				// Each setting is a separate RTCoOptions row selected by its Name; one
				// SQLStatement is reused, and Reset before each later setting starts a new value
				// list and WHERE clause.
				SQLStatement sql = new SQLStatement("RTCoOptions");
				sql.addString("Value", txtFromAddress.Text);
				sql.Where.Append("Name = 'FromAddress'");
				Connection.ExecuteStatement(sql, SQLStatement.StatementType.Update);

				sql.Reset("RTCoOptions");
				sql.addString("Value", txtSmtpServer.Text);
				sql.Where.Append("Name = 'SmtpServer'");
				Connection.ExecuteStatement(sql, SQLStatement.StatementType.Update);

				sql.Reset("RTCoOptions");
				// The port text is passed through ParseInt and back to a string, so the row stores
				// the parsed number rather than the raw text.
				sql.addString("Value", Globals.Environment.Format.ParseInt(txtSmtpPort.Text, false, "SMTP_PORT").ToString());
				sql.Where.Append("Name = 'SmtpPort'");
				Connection.ExecuteStatement(sql, SQLStatement.StatementType.Update);

				sql.Reset("RTCoOptions");
				sql.addString("Value", chkEnableSSL.Checked ? "1" : "0");
				sql.Where.Append("Name = 'EnableSSL'");
				Connection.ExecuteStatement(sql, SQLStatement.StatementType.Update);

				sql.Reset("RTCoOptions");
				sql.addString("Value", txtSmtpUser.Text);
				sql.Where.Append("Name = 'SmtpUser'");
				Connection.ExecuteStatement(sql, SQLStatement.StatementType.Update);

				// A blank password box leaves the stored SmtpPassword row untouched, which is why
				// the load method keeps the box empty.
				if (!string.IsNullOrEmpty(txtSmtpPassword.Text))
				{
					sql.Reset("RTCoOptions");
					// The password is passed through SimpleCrypt with true before it is stored.
					sql.addString("Value", TA.Core.Utils.Crypt.Tools.SimpleCrypt(txtSmtpPassword.Text, true));
					sql.Where.Append("Name = 'SmtpPassword'");
					Connection.ExecuteStatement(sql, SQLStatement.StatementType.Update);
				}

				sql.Reset("RTCoOptions");
				sql.addString("Value", txtSmtpDomain.Text);
				sql.Where.Append("Name = 'SmtpDomain'");
				Connection.ExecuteStatement(sql, SQLStatement.StatementType.Update);

				// EmailSettings is cleared once every row has been written; the Click handlers
				// below then reload the form from EmailSettings.
				Configuration.EmailSettings.Clear();
			}
		}
		#endregion
		#region Actions
		/// <summary>
		/// Save Email Settings
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void btnSaveEmailSettings_Click(object sender, EventArgs e)
		{
			// A validation or database error is shown to the user instead of propagating, and the
			// form is reloaded whether or not the save succeeded.
			try { SaveOption_EmailSettings(); }
			catch (Exception ex) { Globals.Environment.DisplayError(ex); }
			LoadOption_EmailSettings();
		}

		/// <summary>
		/// Test Email Settings
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void btnTestSettings_Click(object sender, EventArgs e)
		{
			// Settings are saved before the test only when both user and password are filled in;
			// otherwise the test sends with the settings already stored.
			try
			{
				// Save Email Settings if valid
				if (!string.IsNullOrEmpty(txtSmtpUser.Text) && !string.IsNullOrEmpty(txtSmtpPassword.Text))
					SaveOption_EmailSettings();

				// Unlike the From address, the test recipient is required: an empty or invalid
				// address stops the test with an ApplicationException.
				if (!Validation.ValidateEmailAddress(txtToAddress.Text))
					throw new ApplicationException(AdminStrings.TO_ADDRESS_IS_NOT_VALID);

				// Sends a fixed subject and a body built from the TEST_MESSAGE_FROM format; the
				// success message is shown only if this call returns without throwing.
				ServerBLObjects.SBL_Utils.SendEmailMessage(txtToAddress.Text, AdminStrings.TEST_MESSAGE, String.Format(AdminStrings.TEST_MESSAGE_FROM, "RemoteTech"), null, null, null);
				Globals.Environment.MsgBox(AdminStrings.EMAIL_SUCCESSFULLY_SENT);
			}
			catch (SmtpException smex) { Globals.Environment.DisplayError(smex, true); }
			catch (Exception ex) { Globals.Environment.DisplayError(ex); }
			// Reloading also restores the locked state after a
			// postback.
			LoadOption_EmailSettings();
		}
		#endregion
		#region Enumerate Missing Rights
		/// <summary>
		/// Localize Enumerate Missing Rights
		/// </summary>
		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void Localize_EnumerateMissingRights()
		{
			// Only the description is localized; the load and save methods for this feature have
			// no body.
			lblDescription.Text = String.Format(AdminStrings.DESC_ENUMERATEMISSINGRIGHTS, AdminStrings.MENU_ENUMERATEMISSINGRIGHTS);
		}
		
		/// <summary>
		/// Load Enumerate Missing Rights
		/// </summary>
		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void LoadOption_EnumerateMissingRights()
		{
		}

		
		/// <summary>
		/// Save Enumerate Missing Rights
		/// </summary>
		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void SaveOption_EnumerateMissingRights()
		{
			
		}
		#endregion
		#region Extended Inventory Support
		/// <summary>
		/// Localize Inventory Extended Support
		/// </summary>
		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void Localize_ExtendedInventorySupport()
		{
			// The description takes the menu caption, the over-allocation caption, a fixed literal
			// and the three over-allocation choice captions, in that order.
			lblDescription.Text = String.Format(AdminStrings.DESC_EXTENDEDINVENTORYSUPPORT,
				AdminStrings.MENU_EXTENDEDINVENTORYSUPPORT,
				Strings.OVER_ALLOCATION,
				"RemoteTech",
				AdminStrings.DO_NOT_WARN_BEFORE_OVER_ALLOCATING_INVENTORY,
				AdminStrings.WARN_BEFORE_OVER_ALLOCATING_INVENTORY,
				AdminStrings.DO_NOT_OVER_ALLOCATE_INVENTORY
			);
			LocalizeControl(chkAllowExpenseItems, "ALLOW_EXPENSE_ITEMS");
			LocalizeControl(chkAllowNonInventoryItems, "ALLOW_NON_INVENTORY_ITEMS");
			LocalizeControl(chkAllowPreOrder, "ALLOW_PRE_ORDERING_OF_MATERIALS");
			LocalizeControl(lblOverAllocation, "OVER_ALLOCATION");
			LocalizeControl(optOverAllocationDontWarn, "DO_NOT_WARN_BEFORE_OVER_ALLOCATING_INVENTORY");
			LocalizeControl(optOverAllocationWarn, "WARN_BEFORE_OVER_ALLOCATING_INVENTORY");
			LocalizeControl(optOverAllocationDontAllow, "DO_NOT_OVER_ALLOCATE_INVENTORY");
			// The category captions belong to a two-option radio pair that the load method always
			// leaves with exactly one selected.
			LocalizeControl(lblCategoryColumn, "CATEGORY_INFORMATION");
			LocalizeControl(optServiceCategory, "SHOW_SERVICE_CATEGORY");
			LocalizeControl(optItemCategory, "SHOW_ITEM_CATEGORY");
		}

		/// <summary>
		/// Load Extended Inventory Support
		/// </summary>
		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void LoadOption_ExtendedInventorySupport()
		{
			// Show config panel
			chkEnabled.Checked = true; chkEnabled.Enabled = false;
			pnlAdvancedOptions.Visible = true; pnlAdvancedOptions.Enabled = chkEnabled.Checked;
			pnlExtendedInventorySupport.Visible = true;

			// Load Values
			Dictionary<string, string> opts; bool bOverridden;
			// Same override pattern as completion options, but here "no technician" is tested as
			// iCurrentTechID equal to 0.
			Configuration.LoadFeatureOptions(Constants.RTFeatures.ExtendedInventorySupport, iCurrentTechID, out opts, out bOverridden);

			if (iCurrentTechID != 0)
			{
				chkOverrideGlobalSettings.Enabled = true;
				chkOverrideGlobalSettings.Checked = bOverridden;
				pnlExtendedInventorySupport.Enabled = bOverridden;
			}
			else
			{
				chkOverrideGlobalSettings.Checked = false; chkOverrideGlobalSettings.Enabled = false;
				pnlExtendedInventorySupport.Enabled = true;
			}

			// Stored values "0", "1" and "2" map to don't-warn, warn and don't-allow; any other
			// value selects none of the three.
			switch (opts["OverAllocationWarning"])
			{ 
				case "0" :
					optOverAllocationDontWarn.Checked = true;
					break;
				case "1":
					optOverAllocationWarn.Checked = true;
					break;
				case "2":
					optOverAllocationDontAllow.Checked = true;
					break;
			}
			// Only an exact "1" shows the item category; anything else, including an empty string,
			// shows the service category, so one radio is always selected.
			if (opts["ShowItemCategory"] == "1")
			{
				optServiceCategory.Checked = false; optItemCategory.Checked = true;
			}
			else
			{
				optServiceCategory.Checked = true; optItemCategory.Checked = false;
			}

			chkAllowExpenseItems.Checked = opts["AllowExpenseItems"] == "1";
			// The stored key is AllowNonInventoriedItems, which is not the same spelling as the
			// checkbox's name.
			chkAllowNonInventoryItems.Checked = opts["AllowNonInventoriedItems"] == "1";
			chkAllowPreOrder.Checked = opts["AllowPreOrder"] == "1";
		}

		/// <summary>
		/// Save Extended Inventory Support
		/// </summary>
		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void SaveOption_ExtendedInventorySupport()
		{
			if (chkOverrideGlobalSettings.Checked || iCurrentTechID == 0)
			{
				Dictionary<string, string> opts = new Dictionary<string, string>();
				// Save is the reverse of the load switch: don't-warn gives "0", warn gives "1",
				// and anything else falls through to "2".
				opts.Add("OverAllocationWarning", optOverAllocationDontWarn.Checked ? "0" : optOverAllocationWarn.Checked ? "1" : "2");
				opts.Add("ShowItemCategory", optItemCategory.Checked ? "1" : "0");
				opts.Add("AllowExpenseItems", chkAllowExpenseItems.Checked ? "1" : "0");
				opts.Add("AllowNonInventoriedItems", chkAllowNonInventoryItems.Checked ? "1" : "0");
				opts.Add("AllowPreOrder", chkAllowPreOrder.Checked ? "1" : "0");
				Configuration.SaveFeatureOptions(Constants.RTFeatures.ExtendedInventorySupport, iCurrentTechID, opts);
			}
			else
			{
				Configuration.ClearFeatureOptions(Constants.RTFeatures.ExtendedInventorySupport, iCurrentTechID);
			}
			// Unlocks chkEnabled after LoadOption_ExtendedInventorySupport locked it.
			chkEnabled.Enabled = true;
		}
		#endregion

		#region Extended Warehouse Support
		/// <summary>
		/// Localize Warehouse Extended Support
		/// </summary>
		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void Localize_ExtendedWarehouseSupport()
		{
			lblDescription.Text = String.Format(AdminStrings.DESC_EXTENDEDWAREHOUSESUPPORT, AdminStrings.MENU_EXTENDEDWAREHOUSESUPPORT);
			LocalizeControl(chkAllowCustOnSite, "ALLOW_USE_OF_CUSTOMER_ON_SITE_WAREHOUSES");
			LocalizeControl(lblAllowUseSpecificWarehouses, "ALLOW_USE_OF_SPECIFIC_WAREHOUSES");
		}

		/// <summary>
		/// Load Extended Warehouse Support
		/// </summary>
		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void LoadOption_ExtendedWarehouseSupport()
		{
			// Show config panel
			pnlAdvancedOptions.Visible = true; pnlAdvancedOptions.Enabled = chkEnabled.Checked;
			// This load does not set chkEnabled itself, so pnlAdvancedOptions takes whatever state
			// the checkbox already has.
			pnlExtendedWarehouseSupport.Visible = true;

			// Load Values
			Dictionary<string, string> opts; bool bOverridden;
			Configuration.LoadFeatureOptions(Constants.RTFeatures.ExtendedWarehouseSupport, iCurrentTechID, out opts, out bOverridden);

			if (iCurrentTechID != 0)
			{
				chkOverrideGlobalSettings.Enabled = true;
				chkOverrideGlobalSettings.Checked = bOverridden;
				pnlExtendedWarehouseSupport.Enabled = bOverridden;
			}
			else
			{
				chkOverrideGlobalSettings.Checked = false; chkOverrideGlobalSettings.Enabled = false;
				pnlExtendedWarehouseSupport.Enabled = true;
			}

			chkAllowCustOnSite.Checked = opts["AllowCustomerOnSite"] == "1";

			// A technician without an override sees the warehouse ticks stored for ID 0, the
			// global set, rather than their own.
			List<TechWarehouseInfo> lst = LoadTechWarehouses(bOverridden ? iCurrentTechID : 0);
			lstTechnicianWarehouses.DataSource = lst;
			lstTechnicianWarehouses.DataBind();
		}

		/// <summary>
		/// Save Extended Warehouse Support
		/// </summary>
		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void SaveOption_ExtendedWarehouseSupport()
		{
			// The warehouse list is saved together with the option dictionary, so both follow the
			// same override rule.
			if (chkOverrideGlobalSettings.Checked || iCurrentTechID == 0)
			{
				Dictionary<string, string> opts = new Dictionary<string, string>();
				opts.Add("AllowCustomerOnSite", chkAllowCustOnSite.Checked ? "1" : "0");
				Configuration.SaveFeatureOptions(Constants.RTFeatures.ExtendedWarehouseSupport, iCurrentTechID, opts);

				SQLString sql = new SQLString();
				// One batch deletes the existing rows for this technician and inserts one row per
				// checked warehouse; for ID 0 the comparison uses IS instead of =, matching
				// LoadTechWarehouses.
				sql.Append("DELETE FROM RTFeatureOptions_TechnicianWarehouses WHERE TechnicianID " + (iCurrentTechID == 0 ? "IS" : "=") + " [@TechnicianID];");
				foreach (System.Web.UI.WebControls.DataListItem wh in lstTechnicianWarehouses.Items)
					if (((System.Web.UI.WebControls.CheckBox)wh.FindControl("chkWarehouseEnabled")).Checked)
					{
						// Each DataList item keeps its warehouse ID in the txtWarehouseID text
						// box; the value is parsed to an int before it is placed into the INSERT
						// text.
						Int32 iWarehouseID = int.Parse(((System.Web.UI.WebControls.TextBox)wh.FindControl("txtWarehouseID")).Text);
						sql.Append("INSERT INTO RTFeatureOptions_TechnicianWarehouses (TechnicianID,WarehouseID) VALUES ([@TechnicianID]," + iWarehouseID.ToString() + ");");
					}
				// The parameter is added after all statements are appended, and the whole batch
				// runs in one ExecuteSQLString call.
				sql.addZNInt("@TechnicianID", iCurrentTechID);
				Connection.ExecuteSQLString(sql);
			}
			else
			{
				// Without an override both the technician's options and the technician's warehouse
				// rows are removed.
				Configuration.ClearFeatureOptions(Constants.RTFeatures.ExtendedWarehouseSupport, iCurrentTechID);
				SQLStatement sql = new SQLStatement("RTFeatureOptions_TechnicianWarehouses");
				sql.Where.Append("TechnicianID = [@TechnicianID]");
				sql.Where.addInt("@TechnicianID", iCurrentTechID);
				Connection.ExecuteStatement(sql, SQLStatement.StatementType.Delete);
			}
		}

		/// <summary>
		/// Load a list of TechWarehouseInfo for use at loading the datalist of Tech Warehouses
		/// </summary>
		/// <param name="iTechID">TechnicianID to select warehouses for.</param>
		/// <returns>A list of TechWarehouseInfo</returns>
		private List<TechWarehouseInfo> LoadTechWarehouses(Int32 iTechID)
		{
			// Returns one entry per listed warehouse, with Enabled marking those that have a row
			// for iTechID.
			List<TechWarehouseInfo> lst = new List<TechWarehouseInfo>();
			Results rs = null;

			try
			{
				string strTechIDWhereCheck;
				// ID 0 uses IS in the join condition; other IDs use equality.
				if (iTechID == 0)
					strTechIDWhereCheck = "TechnicianID IS [@TechnicianID]";
				else
					strTechIDWhereCheck = "TechnicianID = [@TechnicianID]";
				
				SQLString sql = new SQLString();
				// Lists active warehouses whose type is 'Company Site' or 'Technician', sorted by
				// name; the LEFT JOIN keeps warehouses with no matching row and the CASE turns a
				// match into Enabled 1.
				sql.Append(
@"
SELECT w.WarehouseID, w.Warehouse, w.Description, CAST(CASE WHEN tw.WarehouseID IS NULL THEN 0 ELSE 1 END AS BIT) [Enabled]
FROM ICWarehouses w
    INNER JOIN ICWarehouseTypes wt ON w.WarehouseTypeID = wt.WarehouseTypeID
    LEFT JOIN RTFeatureOptions_TechnicianWarehouses tw ON w.WarehouseID = tw.WarehouseID AND tw." + strTechIDWhereCheck + @"
WHERE wt.WarehouseType IN ('Company Site', 'Technician')
    AND w.Active = 1
ORDER BY w.Warehouse ASC");
				sql.addZNInt("@TechnicianID", iTechID);

				// If the query reports failure the list is returned empty, so the DataList binds
				// with no rows.
				if (Connection.ExecuteSQLStringWithRs(sql, out rs))
				{
					while (rs.HasMoreRecords())
					{
						TechWarehouseInfo i = new TechWarehouseInfo();
						i.WarehouseID = rs.FieldValueInt("WarehouseID");
						i.WarehouseName = rs.FieldValueString("Warehouse");
						i.WarehouseDescription = rs.FieldValueString("Description");
						i.Enabled = rs.FieldValueBool("Enabled");
						lst.Add(i);
						rs.MoveNext();
					}
				}
			}
			finally
			{
				// Runs even when the query or a field read throws, so the result set is closed on
				// every path.
				Connection.CloseResults(rs);
			}

			return lst;
		}

		/// <summary>
		/// The OnItemDataBound for Tech Warehouses DataList
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void lstTechnicianWarehouses_ItemDataBound(object sender, System.Web.UI.WebControls.DataListItemEventArgs e)
		{
			// Only the header row is localized; data rows are bound from TechWarehouseInfo without
			// changes here.
			if (e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Header)
			{
				LocalizeControl((System.Web.UI.WebControls.Label)e.Item.FindControl("lblWarehouse"), "WAREHOUSE");
			}
		}
		#endregion

		#region Lock Call Display/Override Call Type
		/// <summary>
		/// Localize Lock Call Display/Override Call Type
		/// </summary>
		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void Localize_LCOverrides_CallTypes()
		{
			// The description takes five menu captions as format arguments in this order.
			lblDescription.Text = String.Format(AdminStrings.DESC_LCOVERRIDES_CALLTYPES,
				AdminStrings.MENU_LCOVERRIDES_CALLTYPES,
				AdminStrings.MENU_SHOWCALLTYPE,
				AdminStrings.MENU_CALLCREATION,
				AdminStrings.MENU_ALLOWCALLTYPECHANGE,
				AdminStrings.MENU_SERVICECALLS
			);
		}

		/// <summary>
		/// Load Lock Call Display/Override Call Type
		/// </summary>
		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void LoadOption_LCOverrides_CallTypes()
		{
			// Show config panel
			pnlAdvancedOptions.Visible = true; pnlAdvancedOptions.Enabled = chkEnabled.Checked;
			pnlLC_CallType.Visible = true;

			// Load Values
			Dictionary<string, string> opts; bool bOverridden;
			// Same override pattern as the other features, using 0 for "no technician".
			Configuration.LoadFeatureOptions(Constants.RTFeatures.LCOverrides_CallTypes, iCurrentTechID, out opts, out bOverridden);

			if (iCurrentTechID != 0)
			{
				chkOverrideGlobalSettings.Enabled = true;
				chkOverrideGlobalSettings.Checked = bOverridden;
				pnlLC_CallType.Enabled = bOverridden;
			}
			else
			{
				chkOverrideGlobalSettings.Checked = false; chkOverrideGlobalSettings.Enabled = false;
				pnlLC_CallType.Enabled = true;
			}

			// The stored AvailableTypes value is a comma-separated list of call type IDs that
			// decides which checkboxes start ticked.
			LC_CallType_LoadCallTypes(opts["AvailableTypes"]);
		}

		/// <summary>
		/// Save Lock Call Display/Override Call Type
		/// </summary>
		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void SaveOption_LCOverrides_CallTypes()
		{
			if (chkOverrideGlobalSettings.Checked || iCurrentTechID == 0)
			{
				string availableTypes = "";
				// Each ticked item adds ",ID"; for example, ticking IDs 3 and 7 builds ",3,7".
				foreach (System.Web.UI.WebControls.DataListItem li in lstLC_CallTypes.Items)
				{
					if (((System.Web.UI.WebControls.CheckBox)li.FindControl("chkLC_CallType_Enabled")).Checked)
					{
						Int32 iCallTypeID = int.Parse(((System.Web.UI.WebControls.TextBox)li.FindControl("txtLC_CallType_ID")).Text);
						availableTypes += "," + iCallTypeID.ToString();
					}
				}

				// The leading comma is removed, so ",3,7" becomes "3,7"; with nothing ticked the
				// saved value is an empty string.
				if (availableTypes.Length > 0)
					availableTypes = availableTypes.Substring(1, availableTypes.Length - 1);

				Dictionary<string, string> opts = new Dictionary<string, string>();
				opts.Add("AvailableTypes", availableTypes);
				Configuration.SaveFeatureOptions(Constants.RTFeatures.LCOverrides_CallTypes, iCurrentTechID, opts);
			}
			else
			{
				// Without an override only the option dictionary is cleared; there is no separate
				// call-type table to clean up.
				Configuration.ClearFeatureOptions(Constants.RTFeatures.LCOverrides_CallTypes, iCurrentTechID);
			}
		}
		
		/// <summary>
		/// LC_CallType_LoadCallTypes
		/// </summary>
		/// <param name="options"></param>
		private void LC_CallType_LoadCallTypes(string options)
		{
			// Builds the full list of active call types, sorted by type then description, with
			// every entry first marked not enabled.
			List<CallTypeInfo> lst = new List<CallTypeInfo>();
			Results rs = null;

			try
			{
				SQLString sql = new SQLString();
				sql.Append(
@"
SELECT ct.CallTypeID,
	ct.CallType,
	ct.Description,
    ct.Category
FROM SCCallTypes ct
WHERE ct.Active = 1
ORDER BY ct.CallType ASC, ct.Description ASC");
				
				if (Connection.ExecuteSQLStringWithRs(sql, out rs))
				{
					while (rs.HasMoreRecords())
					{
						CallTypeInfo i = new CallTypeInfo(
							rs.FieldValueInt("CallTypeID"),
							rs.FieldValueString("CallType"), 
							rs.FieldValueString("Description"),
							rs.FieldValueString("Category"),
							false
						);
						lst.Add(i);
						rs.MoveNext();
					}
				}
			}
			finally
			{
				// Closes the result set whether or not reading succeeded, before the stored
				// options are applied.
				Connection.CloseResults(rs);
			}

			List<string> enabled = new List<string>();
			// RemoveEmptyEntries means an empty option string yields no IDs, and stray commas such
			// as "3,,7" are ignored.
			enabled.AddRange(options.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries));

			for (int i = 0; i < lst.Count; i++)
			{
				// Matches whole ID strings, so "3,7" enables IDs 3 and 7 but not 37.
				lst[i].Enabled = enabled.Contains(lst[i].ID.ToString());
			}

			// The list is bound after the Enabled flags are set, so the DataList checkboxes
			// reflect the stored selection.
			lstLC_CallTypes.DataSource = lst;
			lstLC_CallTypes.DataBind();
		}
		#endregion

	}
}
