/*
 * Provides an add, edit and delete form for one equipment move line of a change order. The line
 * ID, customer, change order and carried-over form values are kept in page hidden values behind
 * the properties. On the first request these are seeded from the query string. The two lookup
 * buttons redirect to search pages with an encoded return URL that holds the current form values
 * and a placeholder for the value picked. The return trip reseeds the state from the query string
 * and rebuilds the form. OK validates the form, then adds, updates or removes the line and goes
 * back to the list.
 */
namespace prirorel.RemoteTechWS
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Web.UI.WebControls;
    using DG.Exceptions;
    using prirorel.RemoteTechObj;
    using prirorel.ServerBLObjects;
    using Globals;
    using RT.Localization;

    public partial class pCOEquipmentMoveDetailEdit : DGPDAPage
    {
        private void LocalizeControls()
        {
            LocalizeControl(Label1, "EQUIPMENT");
            LocalizeControl(Label2, "ITEM");
            LocalizeControl(Label3, "SERIAL");
            LocalizeControl(Label4, "SOURCE");
            LocalizeControl(Label5, "LOCATION_REMARKS");
            LocalizeControl(Label6, "DESTINATION");
            LocalizeControl(Label7, "LOCATION_REMARKS");
            LocalizeControl(Label8, "LINKED_EQUIPMENT");
            LocalizeControl(btnCancel, "CANCEL");
            LocalizeControl(btnOK, "OK");
        }  
 
        /// <summary>
        /// Convert.ToInt32 turns a missing (null) hidden value into 0, and an ID of 0 means a new
        /// line is being added.
        /// </summary>
        private int _iID
        {
            get { return Convert.ToInt32(getPageHiddenValue("_iID")); }
            set { setPageHiddenValue("_iID", value.ToString()); }
        }
        
        private int _iCustomerID
        {
            get { return Convert.ToInt32(getPageHiddenValue("_iCustomerID")); }
            set { setPageHiddenValue("_iCustomerID", value.ToString()); }
        }
        
        private int _iChangeOrderID
        {
            get { return Convert.ToInt32(getPageHiddenValue("_iChangeOrderID")); }
            set { setPageHiddenValue("_iChangeOrderID", value.ToString()); }
        }

        private string _sEquipNumber
        {
            get { return getPageHiddenValue("_sEquipNumber"); }
            set { setPageHiddenValue("_sEquipNumber", value); }
        }
        
        private string _sLinkedEquipNumber
        {
            get { return getPageHiddenValue("_sLinkedEquipNumber"); }
            set { setPageHiddenValue("_sLinkedEquipNumber", value); }
        }
        
        private string _sCustomerNumber
        {
            get { return getPageHiddenValue("_sCustomerNumber"); }
            set { setPageHiddenValue("_sCustomerNumber", value); }
        }
        
        private string _sLocationRemarks
        {
            get { return getPageHiddenValue("_sLocationRemarks"); }
            set { setPageHiddenValue("_sLocationRemarks", value); }
        }
        
        /// <summary>
        /// Gives the "fcu" query value only on a GET request and only when it is not empty. In
        /// every other case it gives null.
        /// </summary>
        private string fcu
        {
            get
            {
                if (Request.QueryString["fcu"] != null
                    && Request.HttpMethod == "GET")
                {
                    string s = Request.QueryString["fcu"];
                    if (s.Length > 0)
                        return s;
                }
                return null;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                LocalizeControls();

                // This is called with the names used by the properties above, before any of them
                // is read or written.
                acquireHiddenValues(new string[] { "_iID", "_iCustomerID", "_iChangeOrderID", "_sEquipNumber", "_sLinkedEquipNumber", "_sCustomerNumber", "_sLocationRemarks" });

                if (!IsPostBack)
                {
                    // ID
                    if (Request.QueryString["id"] != null)
                        _iID = Convert.ToInt32(Request.QueryString["id"]);
                    else
                        _iID = 0;
                    // Only the ID is needed at this point: editing an existing line locks the
                    // equipment fields and shows the delete box.
                    SetupForm(_iID > 0);

                    // A missing parameter becomes 0, but text that is not a number throws
                    // FormatException. That lands in the catch block below, which still tries to
                    // fill the form.
                    _iCustomerID = Convert.ToInt32(Request.QueryString["CustID"]);
                    _iChangeOrderID = Convert.ToInt32(Request.QueryString["COID"]);

                    _sLocationRemarks = Request.QueryString["lr"];
                    
                    _sEquipNumber = Request.QueryString["fe"];
                    // A value of "-1" means no value, both here and for the customer number.
                    if (_sEquipNumber == "-1")
                        _sEquipNumber = "";

                    _sCustomerNumber = Request.QueryString["fcu"];
                    if (_sCustomerNumber == "-1")
                        _sCustomerNumber = "";

                    _sLinkedEquipNumber = Request.QueryString["eq"];
                    
                    LoadUI();
                }
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex);
                // After a load error the form is still filled, where possible, from whatever state
                // was set before the failure.
                try
                {
                    LoadUI();
                }
                catch (Exception)
                {
                    // The original error has already been displayed.
                }
            }
        }

        /// <summary>
        /// The equipment on an existing line cannot be changed, and only an existing line can be
        /// deleted. The destination fields are always editable.
        /// </summary>
        private void SetupForm(bool bExistingRecord)
        {
            txtEquipmentNumber.Enabled = !bExistingRecord;
            btnEquipmentLookup.Enabled = !bExistingRecord;
            chkDelete.Enabled = bExistingRecord;
            chkDelete.Visible = bExistingRecord;
            txtDestinationLocation.Enabled = true;
            btnDestLocationLookup.Enabled = true;
            txtDestinationLocationRemarks.Enabled = true;
        }

        private void LoadUI()
        {
            // Load COEquipmentMove from database
            COEquipmentMoveDetail move = new COEquipmentMoveDetail();
            List<COEquipmentMoveDetail> items = new List<COEquipmentMoveDetail>();
            // Every move line of the change order is loaded. The list serves both to find the
            // edited line and to fill the linked-equipment choices.
            SBL_Utils.LoadChangeOrderEquipmentMoveDetails(_iChangeOrderID, items);
            
            ddlLinkedEquipmentNumber.Items.Clear();
            // The blank first entry has the value "0", which btnOK_Click parses as "no linked
            // equipment".
            ddlLinkedEquipmentNumber.Items.Add(new ListItem("", "0"));

            if (_iID > 0)
            {
                // The matching line becomes the one shown, and every other line is offered as a
                // link target, so a line is never offered as a link to itself. If no line matches,
                // the form shows an empty record.
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].EquipmentMoveDetailID == _iID)
                        move = items[i];
                    else
                    {
                        ListItem item = new ListItem(items[i].EquipmentNumber, items[i].EquipmentID.ToString());
                        ddlLinkedEquipmentNumber.Items.Add(item);
                    }
                }
            }
            else
            {
                //  add form
                move.EquipmentNumber = _sEquipNumber;
                // For a new line, the remaining fields of move are filled by SBL_Utils from the
                // equipment number carried in the query string.
                SBL_Utils.GetChangeOrderDetailInfoFromEquipNumber(move);
                move.LinkedEquipmentNumber = _sLinkedEquipNumber;
                for (int i = 0; i < items.Count; i++)
                {
                    ListItem item = new ListItem(items[i].EquipmentNumber, items[i].EquipmentID.ToString());
                    ddlLinkedEquipmentNumber.Items.Add(item);
                }
            }

            // Values carried back from a lookup round trip override the stored ones. For example,
            // editing with fcu=C100 shows C100 as the destination, not the saved destination.
            if (!string.IsNullOrEmpty(_sCustomerNumber))
                move.DestLocationNumber = _sCustomerNumber;

            if (!string.IsNullOrEmpty(_sLocationRemarks))
                move.DestLocationRemarks = _sLocationRemarks;

            if (! string.IsNullOrEmpty(_sLinkedEquipNumber))
                move.LinkedEquipmentNumber = _sLinkedEquipNumber;

            // A new line's values that are not set yet (null) show as empty.
            LocalizeControl(txtEquipmentNumber, move.EquipmentNumber ?? "");
            LocalizeControl(lblItem, move.Item ?? "");
            LocalizeControl(lblSerialNumber, move.SerialNumber ?? "");
            LocalizeControl(lblSourceLocation, move.SrcLocationNumber ?? "");
            LocalizeControl(lblSourceLocationRemarks, move.SrcLocationRemarks ?? "");
            LocalizeControl(txtDestinationLocation, move.DestLocationNumber ?? "");
            LocalizeControl(txtDestinationLocationRemarks, move.DestLocationRemarks ?? "");
            LocalizeControl(ddlLinkedEquipmentNumber, move.LinkedEquipmentNumber ?? "");
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnEquipmentLookup_Click(object sender, EventArgs e)
        {
            // The whole return URL is encoded into the single "s" parameter. "{fe}" is left in it
            // as the slot for the equipment picked, while the other current form values travel
            // along so they come back filled.
            Globals.Environment.Redirect("pfindequip.aspx" +
                "?t=coExch" +
                "&custID=" + _iCustomerID.ToString() +
                "&r=false" +
                "&s=" + Server.UrlEncode("pCOEquipmentMoveDetailEdit.aspx?id=" + _iID +
                                        "&CustID=" + _iCustomerID.ToString() +
                                        "&COID=" + _iChangeOrderID +
                                        "&fe={fe}" +
                                        "&eq=" + ddlLinkedEquipmentNumber.SelectedValue +
                                        "&fcu=" + txtDestinationLocation.Text +
                                        "&lr=" + txtDestinationLocationRemarks.Text
                                )
            );
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnDestLocationLookup_Click(object sender, EventArgs e)
        {
            // This works the same way as the equipment lookup, but "{fcu}" is the slot for the
            // chosen destination customer, and the current equipment number is carried as fe.
            Globals.Environment.Redirect("pfindcust.aspx" +
                "?CustID=" + _iCustomerID.ToString() +
                "&r=false" +
                "&s=" + Server.UrlEncode("pCOEquipmentMoveDetailEdit.aspx?id=" + _iID +
                                        "&CustID=" + _iCustomerID.ToString() +
                                        "&COID=" + _iChangeOrderID +
                                        "&fe=" + txtEquipmentNumber.Text +
                                        "&eq=" + ddlLinkedEquipmentNumber.SelectedValue +
                                        "&fcu={fcu}" +
                                        "&lr=" + txtDestinationLocationRemarks.Text
                                )
            );
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Returns to the move list without saving anything.
            Globals.Environment.Redirect("pCOEquipmentMoveDetails.aspx?CustID=" + _iCustomerID +
                                         "&COID=" + _iChangeOrderID
            );
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Deleting takes priority: when the box is checked, none of the validation below
                // runs.
                if (chkDelete.Checked)
                {
                    SBL_Utils.RemoveCOEquipmentMoveDetail(_iChangeOrderID, _iID);
                }
                else
                {
                    // Validation
                    int equipmentID = SBL_Utils.getEquipmentIDFromNumber(txtEquipmentNumber.Text);
                    int destinationID = SBL_Utils.getCustomerIDFromNumber(txtDestinationLocation.Text);
                    // The blank entry parses to 0, which means no linked equipment.
                    int linkedEquipID = int.Parse(ddlLinkedEquipmentNumber.SelectedValue);
                    string locRemarks = txtDestinationLocationRemarks.Text;
                    
                    // The remarks are checked against a 128-character limit before the number
                    // lookups are tested.
                    Globals.Environment.CheckTextLength(Strings.LOCATION_REMARKS, locRemarks, 128, false);

                    // A lookup result of 0 means no match. The exception is caught below, so the
                    // page stays open with the values entered and no redirect happens.
                    if (equipmentID == 0)
                        throw new ApplicationException(Strings.CANT_FIND_EQUIPMENT_MATCHING_YOUR_SPECIFICATION);
                    if (destinationID == 0)
                        throw new ApplicationException(Strings.CANT_FIND_CUSTOMER_MATCHING_YOUR_SPECIFICATION);

                    // An update does not pass the equipment, because the equipment cannot be
                    // changed on an existing line.
                    if (_iID > 0)
                        SBL_Utils.UpdateCOEquipmentMoveDetail(_iID, destinationID, locRemarks, linkedEquipID, _iChangeOrderID);
                    else
                        SBL_Utils.AddCOEquipmentMoveDetail(equipmentID, destinationID, locRemarks, linkedEquipID, _iChangeOrderID);
                }

                // Back to the equipment move list with refreshed data
                Globals.Environment.Redirect("pCOEquipmentMoveDetails.aspx?COID=" + _iChangeOrderID +
                                            "&CustID=" + _iCustomerID
                );
            }
            catch (Exception ex)
            {
                // After an error the user stays on the form with the values they entered.
                Globals.Environment.DisplayError(ex);
            }
        }
    }
}
