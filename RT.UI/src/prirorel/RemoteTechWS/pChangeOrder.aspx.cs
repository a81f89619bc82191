/*
 * Collects a customer number, change order type, status, description and remarks, and creates a
 * change order from them. When the user goes to the customer lookup page, the form values are
 * packed into an encoded return URL. That page comes back with an fcu value, and Page_Load puts it
 * into the customer textbox. Page_Load copies the query string into hidden values on every
 * request, and LoadUI rebuilds both dropdowns from active utility entries. Continue checks the
 * input, resolves the customer number to an ID and creates the order. Type 1 then goes on to
 * pCOEquipmentMoveDetails with the new IDs.
 */
using prirorel.RemoteTechObj;
using prirorel.ServerBLObjects;
using Environment = Globals.Environment;
using RT.Localization;
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
namespace prirorel.RemoteTechWS
{
    public partial class pChangeOrder : DGPDAPage
    {
        private void LocalizeControls()
        {
            LocalizeControl(Label1, "CUSTOMER");
            LocalizeControl(Label4, "TYPE");
            LocalizeControl(Label5, "STATUS");
            LocalizeControl(Label6, "DESCRIPTION");
            LocalizeControl(Label3, "REMARKS");
            LocalizeControl(btnCancel, "CANCEL");
            LocalizeControl(btnContinue, "CONTINUE");
        }

        #region HiddenValues

        /// <summary>
        /// Like the other four properties, this keeps its value in a page hidden value under the
        /// same name as the property.
        /// </summary>
        private int _iCustomerID
        {
            set { setPageHiddenValue("_iCustomerID", value.ToString()); }
            get { return Convert.ToInt32(getPageHiddenValue("_iCustomerID")); }
        }
        private int _iChangeOrderTypeID
        {
            set { setPageHiddenValue("_iChangeOrderTypeID", value.ToString()); }
            get { return Convert.ToInt32(getPageHiddenValue("_iChangeOrderTypeID")); }
        }
        private int _iChangeOrderStatusID
        {
            set { setPageHiddenValue("_iChangeOrderStatusID", value.ToString()); }
            get { return Convert.ToInt32(getPageHiddenValue("_iChangeOrderStatusID")); }
        }
        private string _sDescription
        {
            set { setPageHiddenValue("_sDescription", value.ToString()); }
            get { return getPageHiddenValue("_sDescription"); }
        }
        private string _sRemarks
        {
            set { setPageHiddenValue("_sRemarks", value.ToString()); }
            get { return getPageHiddenValue("_sRemarks"); }
        }
        #endregion

        /// <summary>
        /// Returns the fcu query value only on a GET and only when it is not empty; otherwise it
        /// returns null. Because of this, a postback never overwrites the customer number the user
        /// has typed.
        /// </summary>
        private string fcu
        {
            get
            {
                if (Request.QueryString["fcu"] != null && Request.HttpMethod == "GET")
                {
                    String sN = Request.QueryString["fcu"];
                    if (sN.Length > 0)
                    {
                        return sN;
                    }
                }

                return null;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            LocalizeControls();
            // Registers the five keys used by the hidden-value properties, before Page_Load
            // assigns any of them.
            acquireHiddenValues(new string[] { "_iCustomerID", "_iChangeOrderTypeID", "_iChangeOrderStatusID", "_sDescription", "_sRemarks" });
            try
            {
                // Runs on every request, postbacks included. A missing key gives 0 for the IDs and
                // "" for the two texts, and the return URL from the lookup page has no CustID, so
                // _iCustomerID is 0 after a lookup.
                _iCustomerID = Convert.ToInt32(this.Request.QueryString["CustID"]);
                _iChangeOrderTypeID = Convert.ToInt32(this.Request.QueryString["T"]);
                _iChangeOrderStatusID = Convert.ToInt32(this.Request.QueryString["S"]);
                _sDescription = (this.Request.QueryString["D"] == null) ? "" : this.Request.QueryString["D"];
                _sRemarks = (this.Request.QueryString["R"] == null) ? "" : this.Request.QueryString["R"];

                // The fcu value "-1" leaves the textbox unchanged.
                if (fcu != null && fcu != "-1")
                {
                    txtCustomerNumber.Text = fcu;
                }

                if (!IsPostBack)
                {
                    // Dropdowns are filled only on the first request here; btnContinue_Click fills
                    // them again after its work.
                    LoadUI();
                    setControlFocus(txtCustomerNumber);
                }
            }
            catch (Exception ex)
            {
                Environment.DisplayError(ex);
            }

        }

        private void LoadUI()
        {
            // Only an ID above 0 is looked up, so a customer number supplied through fcu or typed
            // by the user is not cleared.
            if (_iCustomerID > 0)
            {
                txtCustomerNumber.Text = SBL_Utils.getCustomerNumberFromID(_iCustomerID);
            }
            this.txtDescription.Text = _sDescription;
            this.txtRemarks.Text = _sRemarks;
            this.ddlChangeOrderType.Items.Clear();
            ArrayList alChangeOrderType;
            SBL_Utils.LoadChangeOrderTypeList(out alChangeOrderType);
            // Inactive entries are skipped. An entry with ID 3, Name "A" and Description "B"
            // becomes option text "A - B" with value "3".
            foreach (UtilityTableEntry utlEntry in alChangeOrderType)
            {
                if (utlEntry.Active)
                {
                    ListItem li = new ListItem(utlEntry.Name + " - " + utlEntry.Description, utlEntry.ID.ToString());
                    this.ddlChangeOrderType.Items.Add(li);
                }
            }
            // Picks the option whose value is the type ID taken from the query string or from the
            // hidden value.
            this.ddlChangeOrderType.SelectedValue = _iChangeOrderTypeID.ToString();

            this.ddlChangeOrderStatus.Items.Clear();
            ArrayList alChangeOrderStatus;
            SBL_Utils.LoadChangeOrderStatusList(out alChangeOrderStatus);
            foreach (UtilityTableEntry utlEntry in alChangeOrderStatus)
            {
                if (utlEntry.Active)
                {
                    ListItem li = new ListItem(utlEntry.Name + " - " + utlEntry.Description, utlEntry.ID.ToString());
                    this.ddlChangeOrderStatus.Items.Add(li);
                }
            }
            this.ddlChangeOrderStatus.SelectedValue = _iChangeOrderStatusID.ToString();
        }

        /// <summary>
        /// Saves the current selections and texts so the lookup page can send them back in the
        /// return URL.
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnCustomerLookup_Click(object sender, EventArgs e)
        {
            _iChangeOrderTypeID = int.Parse(ddlChangeOrderType.SelectedValue);
            _iChangeOrderStatusID = int.Parse(ddlChangeOrderStatus.SelectedValue);
            _sDescription = this.txtDescription.Text;
            _sRemarks = this.txtRemarks.Text;
            // The whole return URL is encoded once as the s parameter, and D and R are also
            // encoded inside it, so they are encoded twice. The {fcu} token is passed through as
            // literal text.
            String sReturnUrl = "pfindcust.aspx?r=false&s=" + this.Server.UrlEncode("pChangeOrder.aspx?" +
                "T=" + _iChangeOrderTypeID +
                "&S=" + _iChangeOrderStatusID +
                "&D=" + this.Server.UrlEncode(_sDescription) +
                "&R=" + this.Server.UrlEncode(_sRemarks) +
                "&fcu={fcu}");

            // Passing false as the second argument does not end the response, so the rest of the
            // page lifecycle still runs.
            this.Response.Redirect(sReturnUrl, false);
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Environment.Redirect("ptools.aspx");
        }

        /// <summary>
        /// Any exception, including the one thrown when no customer is found, is shown by
        /// DisplayError. LoadUI then runs either way.
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnContinue_Click(object sender, EventArgs e)
        {
            try
            {
                string sCustomerNumber = this.txtCustomerNumber.Text;
                _sDescription = this.txtDescription.Text;
                _sRemarks = this.txtRemarks.Text;
                _iChangeOrderTypeID = int.Parse(ddlChangeOrderType.SelectedValue);
                _iChangeOrderStatusID = int.Parse(ddlChangeOrderStatus.SelectedValue);
                // The customer number is limited to 32 characters and the description to 255;
                // remarks are not checked here.
                Environment.CheckTextLength(Strings.CUSTOMER_NUMBER, sCustomerNumber, 32, true);
                Environment.CheckTextLength(Strings.DESCRIPTION, _sDescription, 255, true);

                // A result above 0 means the customer number matched a customer.
                _iCustomerID = SBL_Utils.getCustomerIDFromNumber(sCustomerNumber);
                if (_iCustomerID > 0)
                {
                    int iCOID =
                    SBL_Utils.CreateChangeOrder(_iCustomerID, _iChangeOrderTypeID, _iChangeOrderStatusID, _sDescription, _sRemarks);
                    // Only type ID 1 goes on to the equipment move details page, carrying the new
                    // change order ID as COID; every other type ends with the success message.
                    if (_iChangeOrderTypeID == 1)
                    {
                        Environment.Redirect("pCOEquipmentMoveDetails.aspx?CustID=" + _iCustomerID + "&COID=" + iCOID);
                    }
                    else
                    {
                        Environment.MsgBox(Strings.CHANGE_ORDER_SUCCESSFULLY_CREATED, "ptools.aspx");
                    }
                }
                else
                {
                    throw new ApplicationException(Strings.CANT_FIND_CUSTOMER_MATCHING_YOUR_SPECIFICATION);
                }
            }
            catch (Exception ex)
            {
                Environment.DisplayError(ex);
            }
            // Rebuilds the dropdowns and refills the description, remarks and customer number from
            // the hidden values set above, so the form is kept after an error.
            LoadUI();
        }
    }
}
