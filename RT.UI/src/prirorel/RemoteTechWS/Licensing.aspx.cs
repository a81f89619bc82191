/*
 * Shows the server's license details and lets an authorised user activate the server, deactivate
 * it or refresh its license. Page_Load fills the form only on the first request. Each button
 * handler calls LicenseManager and then runs LoadUI again, so the page shows the new license
 * state. The activate button does two jobs: LoadUI sets its text from whether a customer number
 * and product key are stored, and the click handler chooses between activating and deactivating by
 * reading that text back. _sNewProductKey carries the key returned by a deactivation into the
 * LoadUI call made in the same postback.
 */
namespace prirorel.RemoteTechWS
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using RT.LM;
    using Globals;
    using RT.Localization;

    public partial class Licensing : DGPage
    {
        /// <summary>
        /// Set only by a deactivation, and read by LoadUI in the same request. It is an ordinary
        /// field, so it starts empty again on every request.
        /// </summary>
        private string _sNewProductKey = "";

        protected override void Localize()
        {
            this.Title = AdminStrings.REMOTETECH_LICENSING;
            LocalizeControl(lblCustomerNumberLabel, "CUSTOMER_NUMBER");
            LocalizeControl(btnBack, "BACK");
            LocalizeControl(lblProductKeyLabel, "PRODUCT");
            LocalizeControl(lblServerNameLabel, "SERVER_NAME");
            LocalizeControl(btnActivateServer, "ACTIVATE");
            LocalizeControl(lblProductVersionLabel, "PRODUCT_VERSION");
            LocalizeControl(lblLastRefreshLabel, "LAST_REFRESHED");
            LocalizeControl(lblUsersLabel, "USERS");
            LocalizeControl(lblExpirationDateLabel, "EXPIRATION");
            LocalizeControl(btnRefreshLicenseKey, "REFRESH");
        }

        /// <summary>
        /// Access is allowed if the user is "admin" (case is ignored) or if the RTAdministrator
        /// feature's "Enabled" option is "1". The page is denied only when both tests fail.
        /// </summary>
        protected override bool DenyAccess()
        {
            return (!Globals.Environment.User.Equals("admin", StringComparison.InvariantCultureIgnoreCase)
                    && Globals.Configuration.GetOption(Constants.RTFeatures.RTAdministrator, "Enabled") != "1");
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Page_Load(object sender, EventArgs e)
        {
            acquireHiddenValues(null);
            // Later postbacks do not pass through here, so each button handler calls LoadUI itself
            // after changing license state.
            if (!IsPostBack)
                LoadUI();
        }

        private void LoadUI()
        {
            try
            {
                txtCustomerNumber.Text = LicenseManager.CustomerNumber;
                txtProductKey.Text = LicenseManager.ProductKey;
                // A key of at least 25 characters is shown in groups of five. The dashes are
                // inserted from the highest position down, so the earlier positions do not shift:
                // "ABCDEFGHIJKLMNOPQRSTUVWXY" becomes "ABCDE-FGHIJ-KLMNO-PQRST-UVWXY". Any
                // characters past 25 stay in the last group, and shorter keys are shown as they
                // are.
                if (txtProductKey.Text.Length >= 25)
                {
                    txtProductKey.Text = txtProductKey.Text.Insert(20, "-")
                        .Insert(15, "-")
                        .Insert(10, "-")
                        .Insert(5, "-");
                }
                else if (_sNewProductKey.Length >= 25)
                {
                    // Used when the stored key is shorter than 25 characters: the key just
                    // returned by DeactivateServer is shown instead, with the same grouping.
                    txtProductKey.Text = _sNewProductKey.Insert(20, "-")
                        .Insert(15, "-")
                        .Insert(10, "-")
                        .Insert(5, "-");
                }
                lblServerName.Text = LicenseManager.ServerName;
                // If either value is empty, the inputs stay editable, the button is labelled for
                // activation and refresh is disabled. If both are set, the inputs are locked and
                // the button is labelled for deactivation. That label later decides what
                // btnActivateServer_Click does.
                if (LicenseManager.CustomerNumber == "" || LicenseManager.ProductKey == "")
                {
                    txtCustomerNumber.Enabled = true;
                    txtProductKey.Enabled = true;
                    LocalizeControl(btnActivateServer, "ACTIVATE");
                    btnRefreshLicenseKey.Enabled = false;
                }
                else
                {
                    txtCustomerNumber.Enabled = false;
                    txtProductKey.Enabled = false;
                    LocalizeControl(btnActivateServer, "DEACTIVATE");
                    btnRefreshLicenseKey.Enabled = true;
                }
                lblProductVersion.Text = "23.0.6.854";
                if (LicenseManager.ValidKeyIsLoaded)
                {
                    if (LicenseManager.FeatureExpires(Feature.RemoteTechTOTAL))
                        lblExpirationDate.Text = LicenseManager.FeatureExpirationDate(Feature.RemoteTechTOTAL).ToLongDateString();
                    else
                        lblExpirationDate.Text = "";

                    // The total is the pooled user count plus the number of named users. For
                    // example, 10 pooled users and 3 named users display "13".
                    lblUsers.Text = (LicenseManager.FeatureUsers(Feature.RemoteTechTOTAL) + LicenseManager.GetNamedUsers(Feature.RemoteTechTOTAL).Count).ToString();
                    lblLastRefresh.Text = LicenseManager.LastRefresh.ToString();


                    List<string> licensedUsers = LicenseManager.GetNamedUsers(Feature.RemoteTechTOTAL);
                    // A feature report is built only if the key grants pooled users or named
                    // users. Otherwise a boxed message is shown in its place.
                    if (LicenseManager.FeatureUsers(Feature.RemoteTechTOTAL) > 0
                        || licensedUsers.Count > 0)
                    {
                        // Create reports
                        litFeatureData.Text = "<ul>";

                        // Named users are listed in upper case in a nested list, under a heading
                        // that gives their count.
                        if (licensedUsers.Count > 0)
                        {
                            // Create the license report
                            litFeatureData.Text += "<li>" + string.Format(AdminStrings.NAMED_USERS, licensedUsers.Count) + "</li>";
                            litFeatureData.Text += "<ul>";
                            foreach (string sUser in licensedUsers)
                                litFeatureData.Text += "<li>" + sUser.ToUpper() + "</li>";
                            litFeatureData.Text += "</ul>";
                        }

                        // Create the in use report
                        List<Lease> inUse = LicenseManager.GetFeatureUsage(Feature.RemoteTechTOTAL);
                        // The heading is formatted with the number of current leases and the
                        // pooled capacity, for example 4 and 10.
                        litFeatureData.Text += "<li>" + string.Format(AdminStrings.POOLED_USERS, inUse.Count, LicenseManager.FeatureUsers(Feature.RemoteTechTOTAL)) + "</li>";
                        litFeatureData.Text += "<ul>";
                        if (inUse.Count > 0)
                        {
                            litFeatureData.Text += "<ul>";
                            foreach (Lease lease in inUse)
                            {
                                litFeatureData.Text += "<li>" + lease.UserID;
                                // An active lease shows its client type, company and issue time. A
                                // lease that is not active shows only the localized LOCKED text.
                                if (lease.Active)
                                    litFeatureData.Text += " (" + lease.ClientType + ", " + lease.CompanyID + " - " + lease.IssueTime + ")";
                                else
                                    litFeatureData.Text += " (" + AdminStrings.LOCKED + ")";
                            }
                            litFeatureData.Text += "</ul>";
                        }
                        litFeatureData.Text += "</ul>";
                    }
                    else
                        litFeatureData.Text = "<div style=\"border:thin solid black;width:600;height:300;\">" + AdminStrings.NO_FEATURES_CONTAINED_IN_KEY + "</div>";
                }
                else
                {
                    // With no valid key loaded, the last-refresh label shows the invalid-key
                    // message and the expiration and user labels are cleared. The feature report
                    // keeps whatever it held before.
                    LocalizeControl(lblLastRefresh, "INVALID_LICENSE_KEY");
                    lblExpirationDate.Text = "";
                    lblUsers.Text = "";
                }
            }
            catch (Exception)
            {
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnActivateServer_Click(object sender, EventArgs e)
        {
            bool bRestoreCustnum = false;
            // The customer number is read before any license call changes it, so it can be put
            // back after a deactivation.
            string customerNumber = LicenseManager.CustomerNumber;
            try
            {
                // The branch is chosen from the button text that LoadUI set on the previous
                // render, not from the license state read now.
                if (btnActivateServer.Text == AdminStrings.ACTIVATE)
                {
                    // The dashes added for display are removed, so the product key is passed as
                    // its plain characters.
                    LicenseManager.ActivateServer(txtCustomerNumber.Text, txtProductKey.Text.Replace("-", ""));
                    Globals.Environment.MsgBox(string.Format(AdminStrings._WAS_SUCCESSFULLY_ACTIVATED_THE_LICENSING_INFORMATION, "RemoteTech"));
                    LicenseManager.AcquireLicense();
                }
                else
                {
                    // The flag is set before DeactivateServer runs, so the customer number is
                    // restored even if the call throws.
                    bRestoreCustnum = true;
                    // A null or empty key means the deactivation failed. A returned key is shown
                    // in groups of five in the success message.
                    _sNewProductKey = LicenseManager.DeactivateServer();
                    if (string.IsNullOrEmpty(_sNewProductKey))
                        Globals.Environment.MsgBox(AdminStrings.THE_SERVER_COULD_NOT_BE_DEACTIVATED_PLEASE_CONTACT_SUPPORT);
                    else
                    {
                        Globals.Environment.MsgBox(string.Format(AdminStrings._WAS_SUCCESSFULLY_DEACTIVATED_A_NEW_PRODUCT_KEY_HAS_BEEN_LINKED, "RemoteTech", _sNewProductKey.Insert(20, "-")
                        .Insert(15, "-")
                        .Insert(10, "-")
                        .Insert(5, "-")));
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex);
            }

            // LoadUI runs whether the license call succeeded or failed, so the form always shows
            // the current state.
            LoadUI();

            // This replaces whatever LoadUI put in the customer number box with the number read
            // before deactivation.
            if (bRestoreCustnum)
                txtCustomerNumber.Text = customerNumber;	
		}

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnRefreshLicenseKey_Click(object sender, EventArgs e)
        {
            try
            {
                LicenseManager.AcquireLicense();
            }
            catch (Exception ex)
            {
                // The error is shown, and the form is still reloaded below.
                Globals.Environment.DisplayError(ex);
            }
            LoadUI();
		}

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnBack_Click(object sender, EventArgs e)
        {
            Globals.Environment.Redirect("AdminPage.aspx");
        }
    }
}
