/*
 * Lets a technician add, edit or delete one time entry of a pay-period day, opened either from the
 * day view or from the main calls page. Page_Load reads the query string once into hidden values,
 * which keep the state across postbacks for LoadUI, the button handlers and SaveData. LoadUI finds
 * the entry and sets pickers, odometers and labels by caller and by whether the entry is new. Add
 * or Update runs the validators, then SaveData rebuilds the entry from the form, checks it again
 * and saves the whole day. Customer lookup saves first and comes back here with an fcu value.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Configuration;

using DG.DB;
using DG.DB.Utils;
using RT.Localization;

using prirorel.ServerBLObjects;
using prirorel.RemoteTechObj;
using WebControls.Controls;


namespace prirorel.RemoteTechWS
{
    public class ptimecarddayentry : DGPDAPage
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        //Date information
        protected System.Web.UI.WebControls.Label           lblDate;
        protected System.Web.UI.WebControls.Label           lblDateValue;

        //Activity Code
        protected System.Web.UI.WebControls.Label           lblActivityCode;
        protected System.Web.UI.WebControls.DropDownList    ddlActivityCode;
        protected System.Web.UI.WebControls.RequiredFieldValidator ActivityCodeValidator;

        //Start Time
        protected System.Web.UI.WebControls.Label           lblStart;
        /// <summary>
        /// Each time and odometer has an edit cell and a label cell. LoadUI shows one of the pair
        /// depending on whether that value may be changed in the current mode.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlTableCell  BeginTimePicker;
        protected ThreePartTimePicker          tpStart;
        protected System.Web.UI.HtmlControls.HtmlTableCell  BeginTimeLabel;
        protected System.Web.UI.WebControls.Label           tpStartlbl;
        
        //End Time
        protected System.Web.UI.WebControls.Label           lblEnd;
        protected System.Web.UI.HtmlControls.HtmlTableCell  EndTimePicker;
        protected ThreePartTimePicker          tpEnd;
        protected System.Web.UI.WebControls.CustomValidator  EndTimeCompareValidator;
        protected System.Web.UI.HtmlControls.HtmlTableCell  EndTimeLabel;
        protected System.Web.UI.WebControls.Label           tpEndlbl;


        //Begin Odometer
        protected System.Web.UI.WebControls.Label           lblBeginOdometer;
        protected System.Web.UI.HtmlControls.HtmlTableCell  BeginOdomEdit;
        protected System.Web.UI.WebControls.TextBox         beginOdometer;
        protected System.Web.UI.WebControls.RangeValidator  BeginOdomValidator;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredBeginOdomValidator;
        protected System.Web.UI.HtmlControls.HtmlTableCell  BeginOdomLabel;
        protected System.Web.UI.WebControls.Label           beginOdometerlbl;

        //End Odometer
        protected System.Web.UI.WebControls.Label           lblEndOdometer;
        protected System.Web.UI.HtmlControls.HtmlTableCell  EndOdomEdit;
        protected System.Web.UI.WebControls.TextBox         endOdometer;
        protected System.Web.UI.WebControls.RangeValidator  EndOdomValidator;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredEndOdomValidator;        
        protected System.Web.UI.WebControls.CustomValidator  EndOdomCustomValidator;
        protected System.Web.UI.HtmlControls.HtmlTableCell  EndOdomLabel;
        protected System.Web.UI.WebControls.Label           endOdometerlbl;
        
        //Sales Rep
        protected System.Web.UI.WebControls.Label           lblSalesRep;
        protected System.Web.UI.WebControls.DropDownList    ddlSalesRep;
        
        //Customer Number
        protected System.Web.UI.WebControls.Label           Label3;
        protected System.Web.UI.WebControls.TextBox         txtCustomerNumber;
        protected System.Web.UI.WebControls.Button          btnCustomerLookup;

        //Description
        protected System.Web.UI.WebControls.Label           Label4;
        protected System.Web.UI.WebControls.Label           Desclbl;
        protected System.Web.UI.WebControls.TextBox         txtDescription;
        protected System.Web.UI.WebControls.CustomValidator DescriptionLengthValidator;

        //The delete this entry checkbox
        protected System.Web.UI.WebControls.CheckBox        chkDelete;

        protected System.Web.UI.WebControls.Button          btnCancel;
        protected System.Web.UI.WebControls.Button          btnAdd;

        protected pTitlebar PTitlebar1;

        /// <summary>
        /// The activity label is set directly with an asterisk marking it as required, and the rest
        /// are localized by resource key. btnAdd is localized later in LoadUI, since its text
        /// depends on whether the entry is added or updated.
        /// </summary>
        private void LocalizeControls()
        {
            lblActivityCode.Text = Strings.ACTIVITY + "*";
            LocalizeControl(lblStart, "START");
            LocalizeControl(lblBeginOdometer, "START_ODOMETER");
            LocalizeControl(lblEndOdometer, "END_ODOMETER");
            LocalizeControl(lblEnd, "END");
            LocalizeControl(lblSalesRep, "SALES_REP");
            LocalizeControl(Label3, "CUSTOMER");
            LocalizeControl(Label4, "DESCRIPTION");
            LocalizeControl(chkDelete, "DELETE_THIS_TIME_ENTRY");
            LocalizeControl(btnCancel, "CANCEL");
        }

        #region Hidden Value Properties

        /// <summary>
        /// Holds the entry ID as first requested. Unlike _iEntryID, SaveData never overwrites it,
        /// so btnAdd_Click can tell whether the page opened on an existing entry.
        /// </summary>
        private int _iEntryIDFromPageLoad
        {
            get
            {
                // Each hidden-value getter parses the stored string, so the value must already be
                // stored. Page_Load stores all of them on the first request.
                return int.Parse(getPageHiddenValue("_iEntryIDFromPageLoad"));
            }
            set
            {
                setPageHiddenValue("_iEntryIDFromPageLoad", value.ToString());
            }
        }

        /// <summary>
        /// A positive value is an existing entry's TempEntryID and a negative value is a gap
        /// position. On the main-page path, 0 is a new entry. SaveData replaces it with the saved
        /// entry's TempEntryID.
        /// </summary>
        private int _iEntryID
        {
            get
            {
                return int.Parse(getPageHiddenValue("_iEntryID"));
            }
            set
            {
                setPageHiddenValue("_iEntryID", value.ToString());
            }
        }

        private int _iDayID
        {
            get
            {
                return int.Parse(getPageHiddenValue("_iDayID"));
            }
            set
            {
                setPageHiddenValue("_iDayID", value.ToString());
            }
        }

        private int _iTimeCardID
        {
            get
            {
                return int.Parse(getPageHiddenValue("_iTimeCardID"));
            }
            set
            {
                setPageHiddenValue("_iTimeCardID", value.ToString());
            }
        }


        /// <summary>
        /// Derived once from a negative entry ID and stored, so postbacks keep treating the entry
        /// as a gap.
        /// </summary>
        private bool _bIsGap
        {
            get
            {
                return bool.Parse(getPageHiddenValue("_bIsGap"));
            }
            set
            {
                setPageHiddenValue("_bIsGap", value.ToString());
            }
        }

        private bool _bIsFromMain
        {
            get
            {
                return bool.Parse(getPageHiddenValue("_bIsFromMain"));
            }
            set
            {
                setPageHiddenValue("_bIsFromMain", value.ToString());
            }
        }

        /// <summary>
        /// Basic.IDNull when no CallID was passed. Otherwise saving and cancelling return to that
        /// call's details and Cancel is hidden.
        /// </summary>
        private int _iCallID
        {
            get
            {
                return int.Parse(getPageHiddenValue("_iCallID"));
            }
            set
            {
                setPageHiddenValue("_iCallID", value.ToString());
            }
        }

        #endregion Hidden Value Properties


        /// <summary>FCU value returned from the pfindcust webpage</summary>
        /// <summary>Returns null if not available. Test GET to ensure a value is only returned after a response from the pfindcust page.</summary>
        private string fcu
        {
            // Only a GET with a non-empty fcu yields a value. The return trip from the customer
            // search counts, while postbacks (POST) get null even though the URL still carries
            // fcu.
            get
            {
                if (Request.QueryString["fcu"] != null)
                {
                    if (Request.HttpMethod == "GET")
                    {
                        string strFCU = Request.QueryString["fcu"];
                        if (strFCU.Length > 0)
                        {
                            return strFCU;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// The lazily filled nullable reads the configuration at most once per page instance.
        /// </summary>
        private bool? _bODOIsOn = null;
        public bool bODOIsOn
        {
            get
            {
                if (!_bODOIsOn.HasValue)
                {
                    // The odometer rules apply only when the option string is exactly "1".
                    _bODOIsOn = Globals.Configuration.GetOption(Globals.Constants.RTFeatures.PopupOdometers, "Enabled") == "1";
                }
                return _bODOIsOn.Value;
            }
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Page_Load(object sender, System.EventArgs e)
        {
            LocalizeControls();

            // Registers the hidden values this page keeps. This must happen before any of the
            // properties above is read.
            acquireHiddenValues(new string[] {"_iEntryID", "_iDayID", "_iTimeCardID", 
                                              "_bIsGap", "_bIsFromMain", "_iEntryIDFromPageLoad",
                                              "_iCallID"});
            try
            {
                //Get the info from the Querystring
                if (IsPostBack == false)
                {
                    // entryid, dayid and tcid are required. A missing or non-numeric value throws,
                    // and the catch shows the error without building the UI.
                    _iEntryIDFromPageLoad = int.Parse(Request.QueryString["entryid"]);
                    _iEntryID = int.Parse(Request.QueryString["entryid"]);
                    _iDayID = int.Parse(Request.QueryString["dayid"]);
                    _iTimeCardID = int.Parse(Request.QueryString["tcid"]);

                    // An absent Main parameter means the day view. When present, it must parse as
                    // true or false.
                    if (Request.QueryString["Main"] == null)
                    {
                        _bIsFromMain = false;
                    }
                    else
                    {
                        _bIsFromMain = bool.Parse(Request.QueryString["Main"]);
                    }

                    if (Request.QueryString["CallID"] == null)
                    {
                        _iCallID = Basic.IDNull;
                    }
                    else
                    {
                        _iCallID = int.Parse(Request.QueryString["CallID"]);
                    }

                    // For example, entryid -2 marks the second gap of the day, and entryid 0 or 7
                    // is not a gap.
                    _bIsGap = _iEntryID < 0;

                    // An fcu of -1 is ignored. LoadUI runs afterwards and replaces this text
                    // whenever the entry already has a customer.
                    if (fcu != null && fcu != "-1")
                    {
                        txtCustomerNumber.Text = fcu;
                    }

                    //Build the UI
                    LoadUI();
                }
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex);
            }
        }

#region Page Loading
        /// <summary>
        /// Reloads the day from storage on every call, so it always shows stored data. The handlers
        /// also call it after an error to rebuild the form.
        /// </summary>
        private void LoadUI()
        {
            PayPeriodDay thisDay = SBL_TimeCard.LoadPayPeriodDay(_iDayID);
            System.Collections.Generic.List<TimeEntry> entries = thisDay.GetEntries();
            TimeEntry entry = null;

            if(_bIsGap == true)
            {
                // Gaps are counted downward in list order. With _iEntryID -2, the first gap makes
                // iCount -1 and the second makes it -2, which is selected.
                int iCount = 0;
                for(int i = 0; i < entries.Count; i++)
                {
                    if(entries[i].IsGap == true)
                    {
                        iCount--;
                        if(iCount == _iEntryID)
                        {
                            entry = entries[i];
                            break;
                        }
                    }
                }
            }
            else if(_iEntryID != Basic.IDNull)
            {
                // Existing entries are matched by TempEntryID, and the first match wins.
                for(int i = 0; i < entries.Count; i++)
                {
                    if(_iEntryID == entries[i].TempEntryID)
                    {
                        entry = entries[i];
                        break;
                    }
                }
            }

            //No entry was found - add a new blank one
            if (entry == null)
            {
                // This covers a new entry, an unknown ID and a gap position beyond the day's last
                // gap.
                entry = new TimeEntry();
            }

            ActivityCodeValidator.ErrorMessage = Strings.ACTIVITY_CODE_IS_REQUIRED;
            BeginOdomValidator.ErrorMessage = Strings.ODOMETER_MUST_BE_LESS_THAN_MAX;
            EndOdomValidator.ErrorMessage = Strings.ODOMETER_MUST_BE_LESS_THAN_MAX;
            EndOdomCustomValidator.ErrorMessage = Strings.END_ODOMETER_CANNOT_BE_LESS_THAN_START_ODOMETER;
            RequiredBeginOdomValidator.ErrorMessage = Strings.ODOMETER_REQUIRED;
            RequiredEndOdomValidator.ErrorMessage = Strings.ODOMETER_REQUIRED;
            EndTimeCompareValidator.ErrorMessage = Strings.START_TIME_CANNOT_BE_LATER_THAN_END_TIME;
            DescriptionLengthValidator.ErrorMessage = Strings.THE_DESCRIPTION_MAY_NOT_EXCEED_255_CHARACTERS;

            // The start odometer is required only when the odometer feature is on.
            RequiredBeginOdomValidator.Enabled = this.bODOIsOn;
            // Both maxima match the 999999.9 limit that SaveData enforces.
            BeginOdomValidator.MaximumValue = 999999.9.ToString();
            EndOdomValidator.MaximumValue = 999999.9.ToString();

            //The CustomerID
            if (entry.CustomerID != 0)
            {
                txtCustomerNumber.Text = SBL_Utils.getCustomerNumberFromID(entry.CustomerID);
            }

            lblDate.Text = Strings.DATE;
            lblDateValue.Text = thisDay.DateString;
            LocalizeControl(txtDescription, entry.Description);
            txtDescription.Text = entry.Description;
            if (_bIsFromMain)
            {
                //When on the main page we need to customer should be entering in
                //Times with just the hour and minutes, not the day.  The TimeIn for the
                //menu is set to the begining of the day - So we just let the user pick
                //the hour and minutes from a time control that doesn't allow them to pick
                //the day - And add it ourself. The reason was that when the date for the
                //time in was picked in the control it was adding 1 day back to it.  This
                //is not what we want at all.
                bool bIsTimePickerEnabled = Globals.Configuration.GetOption(Globals.Environment.AgentID,
                                                                            Globals.Constants.RTFeatures.AllowTimeEntry,
                                                                            "Enabled") == "1";
                tpStart.Enabled = bIsTimePickerEnabled;
                tpEnd.Enabled = bIsTimePickerEnabled;

                // When time entry is allowed, a new entry (ID 0) gets a start picker and an end
                // label, and an existing entry gets a start label and an end picker. When it is
                // not allowed, both show as labels.
                BeginTimeLabel.Visible = bIsTimePickerEnabled == false || _iEntryID != 0;
                BeginTimePicker.Visible = !BeginTimeLabel.Visible;

                EndTimeLabel.Visible = bIsTimePickerEnabled == false || _iEntryID == 0;
                EndTimePicker.Visible = !EndTimeLabel.Visible;

                // When the page serves a dispatched call, Cancel is hidden.
                btnCancel.Visible = _iCallID == Basic.IDNull;

                if (_iEntryID == 0)
                {                    
                    tpStart.Time = Globals.Environment.Format.ToUITime(DateTime.Now).TimeOfDay;
                    tpStartlbl.Text = tpStart.Text;
                    tpEnd.Time = new TimeSpan(0, 0, 0, 0);
                    // The start odometer is prefilled from the technician's last reading, rounded
                    // to one decimal at most. For example, 12345.67 shows as 12345.7 and 12345.0
                    // as 12345.
                    beginOdometer.Text = SBL_TimeCard.LoadLastOdometerForTech(Globals.Environment.AgentID).ToString("0.#");

                    //Begin odometer must be enabled
                    BeginOdomLabel.Visible = false;
                    EndOdomEdit.Visible = false;
                    // A new entry has no end time yet, so the start/end comparison is turned off.
                    EndTimeCompareValidator.Enabled = false;

                    if(this.bODOIsOn)
                        lblBeginOdometer.Text += "*";
                }
                else
                {
                    //Start time passed in
                    tpStart.Time = Globals.Environment.Format.ToUITime(entry.TimeIn).TimeOfDay;
                    tpStartlbl.Text = tpStart.Text;
                    // When closing an existing entry, the end time defaults to now.
                    tpEnd.Time = Globals.Environment.Format.ToUITime(DateTime.Now).TimeOfDay;
                    tpEndlbl.Text = tpEnd.Text;
                    // The start odometer edit cell is hidden by style rather than by Visible. That
                    // way the TextBox still renders and posts its value for SaveData.
                    BeginOdomEdit.Style.Add( "visibility", "hidden" );
                    BeginOdomEdit.Style.Add( "display", "none" );
                    // Without a start reading, the end odometer stays a label. With one, the start
                    // shows as read-only text and the end becomes editable.
                    if (entry.BeginOdometerIsNull == true)
                    {
                        EndOdomEdit.Visible = false;
                    }
                    else
                    {
                        beginOdometer.Text = entry.BeginOdometer.ToString("0.#");
                        beginOdometerlbl.Text = beginOdometer.Text;
                        EndOdomLabel.Visible = false;
                    }

                    // The end odometer is marked required when the feature is on or a start
                    // reading exists.
                    if (this.bODOIsOn || (entry.BeginOdometerIsNull == false))
                        lblEndOdometer.Text += "*";
                }
            }
            else
            {
                // From the day view, both times and both odometers are editable, and the end-time
                // check applies.
                tpStart.Time = Globals.Environment.Format.ToUITime(entry.TimeIn).TimeOfDay;
                tpEnd.Time = Globals.Environment.Format.ToUITime(entry.TimeOut).TimeOfDay;
                beginOdometer.Text = entry.BeginOdometer.ToString();
                endOdometer.Text = entry.EndOdometer.ToString();
            
                //Read Only
                BeginTimeLabel.Visible = false;
                EndTimeLabel.Visible = false;
                BeginOdomLabel.Visible = false;
                EndOdomLabel.Visible = false;
                EndTimeCompareValidator.Enabled = true;
                if(this.bODOIsOn)
                {
                    lblBeginOdometer.Text += "*";
                    lblEndOdometer.Text += "*";
                }
            }
            
            // A gap or a new entry is added, with no delete option. An existing entry is updated
            // and may be deleted.
            if (_bIsGap == true || _iEntryID == 0)
            {
                //Hide the delete this entry checkbox
                LocalizeControl(btnAdd, "ADD");
                chkDelete.Style.Add( "visibility", "hidden" );
                chkDelete.Style.Add( "display", "none" );
            }
            else
            {
                LocalizeControl(btnAdd, "UPDATE");
                chkDelete.Visible = true;
            }

            // Activity codes are reloaded on every call, while sales reps are loaded only into an
            // empty list.
            LoadActivityCodes();
            LoadSalesReps(entry.SalesRepID);
            // This is set after loading. The entry's code must be one of the listed values,
            // because DropDownList throws for a value it does not hold.
            ddlActivityCode.SelectedValue = entry.ActivityCodeID.ToString();
            
        }

        /// <summary>
        /// The list starts with a blank item of value 0, which SaveData rejects as a missing code.
        /// It then lists only codes that require neither customer, description nor sales rep.
        /// </summary>
        private void LoadActivityCodes()
        {
            ArrayList codeData;
            SBL_TimeCard thisTimeCard = new SBL_TimeCard();

            thisTimeCard.LoadActivityCodes(out codeData, false, true);
            ddlActivityCode.Items.Clear();

            ddlActivityCode.Items.Add(new ListItem("", "0"));
            foreach (ActivityCode code in codeData)
            {
                if (!code.RequireCustomer && !code.RequireDescription && !code.RequireSalesRep) 
                {
                    ListItem li = new ListItem(code.Code + " - " + code.Description, code.ActivityCodeID.ToString());
                    ddlActivityCode.Items.Add(li);
                }
            }
        }

        /// <summary>
        /// When the list already holds items nothing changes, so iSelectedSalesRepID only matters
        /// on the first fill. Item 0 is a blank "no rep" choice.
        /// </summary>
        private void LoadSalesReps(int iSelectedSalesRepID)
        {
            if (ddlSalesRep.Items.Count == 0)
            {
                ArrayList data;

                SBL_TimeCard thisTimeCard = new SBL_TimeCard();
                thisTimeCard.LoadSalesReps(out data);

                ddlSalesRep.Items.Clear();
                ListItem li = new ListItem("", "0");
                ddlSalesRep.Items.Add(li);
                foreach (SalesRep rep in data)
                {
                    li = new ListItem(rep.PrefFullName, rep.SalesRepID.ToString());

                    // Items are matched by string form. For example, ID 7 selects the rep whose
                    // value is "7".
                    if (li.Value == iSelectedSalesRepID.ToString())
                    {
                        li.Selected = true;
                    }
                    
                    ddlSalesRep.Items.Add(li);
                }
            }
        }

#endregion Page Loading
		
#region Customer Lookup
        
        /// <summary>
        /// Saves first so the entry exists, then opens the customer search with this page as the
        /// encoded return URL. After SaveData, _iEntryID holds the saved TempEntryID, so the return
        /// trip opens that entry and not a blank one. The {fcu} slot is left in the return URL.
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnCustomerLookup_Click(object sender, System.EventArgs e)
        {
            try
            {
                SaveData();
                string strCust = "pfindcust.aspx?r=false&s=" + Server.UrlEncode("ptimecarddayentry.aspx?entryid="
                                + _iEntryID + "&dayid=" + _iDayID + "&tcid=" + _iTimeCardID
                                + "&Main=" + _bIsFromMain.ToString()
                                + "&CallID=" + _iCallID.ToString()
                                + "&fcu={fcu}");
                // Passing false keeps the current request running instead of ending it at this
                // point.
                Response.Redirect(strCust, false);
            }
            catch(Exception ex)
            {
                Globals.Environment.DisplayError(ex);
                // On error, the form is rebuilt from the stored day.
                LoadUI();
            }
        }
#endregion Customer Lookup

#region Save

        /// <summary>
        /// Page.IsValid covers the server validators below. SaveData then checks again and throws
        /// an ApplicationException with a localized message, which MsgBox shows.
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnAdd_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (Page.IsValid)
                {
                    SaveData();
                    // The redirect order is call details first, then the main calls page, then the
                    // day view.
                    if (_iCallID != Basic.IDNull)
                        Globals.Environment.Redirect("../calldetails/#/" + _iCallID + "?dispatchcall=true");
                    else if (_bIsFromMain)
                        Globals.Environment.Redirect("pcalls.aspx?TimeEntryID=" + ((_iEntryIDFromPageLoad > 0) ? 0 : _iEntryID) + "&RoundTrip=true");
                    else
                        Globals.Environment.Redirect("ptimecardday.aspx?dayid=" + _iDayID
                                                    + "&tcid=" + _iTimeCardID);
                }
            }
            catch(Exception ex)
            {
                Globals.Environment.MsgBox(ex.Message);
                // After the message, the form is rebuilt from the stored day.
                LoadUI();
            }
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Nothing is saved. The targets match Add, but the main page receives the current
            // _iEntryID as it is.
            if (_iCallID != Basic.IDNull)
                Globals.Environment.Redirect("../calldetails/#/" + _iCallID);
            else if (_bIsFromMain)
                Globals.Environment.Redirect("pcalls.aspx?TimeEntryID=" + _iEntryID + "&RoundTrip=true");
            else
                Globals.Environment.Redirect("ptimecardday.aspx?dayid=" + _iDayID
                                            + "&tcid=" + _iTimeCardID);
        }

        /// <summary>to make sure the beginning time is before the end time</summary>
        protected void ServerValidateDates( System.Object source, System.Web.UI.WebControls.ServerValidateEventArgs args )
        {
            // Don't validate dates if we are trying to delete this entry
            if (chkDelete.Checked != true)
            {
                // Only times of day are compared, so a span from 23:00 to 01:00 fails. A checked
                // delete box skips this and every check below.
                args.IsValid = tpStart.Time <= tpEnd.Time;
            }
            else
                args.IsValid = true;
        }

        protected void ServerValidateBothOdoms( System.Object source, System.Web.UI.WebControls.ServerValidateEventArgs args )
        {
            // Don't validate odometers if we are trying to delete this entry
            if (chkDelete.Checked != true)
            {
                // Valid only when the end reading is above zero and the start is empty or zero.
                // For example, start 0 and end 15 pass, while start 10 and end 15 fail.
                args.IsValid = (double.Parse(endOdometer.Text) > 0) && (beginOdometer.Text.Length == 0 || double.Parse(beginOdometer.Text) == 0);
            }
            else
                args.IsValid = true;
        }

        protected void ServerCheckDescLength( System.Object source, ServerValidateEventArgs args )
        {
            // Only check the length if we aren't trying to delete!
            if (chkDelete.Checked != true)
            {
                // This 255-character limit matches the one SaveData enforces.
                args.IsValid = txtDescription.Text.Length <= 255;
            }
            else
                args.IsValid = true;
        }

        protected void ServerCheckEndOdom( System.Object source, ServerValidateEventArgs args )
        {
            // Only check the end odometer if we aren't trying to delete!
            if (chkDelete.Checked != true)
            {
                // For example, start 1200.5 with end 1199 fails. With an empty start, only a
                // non-negative end is needed.
                args.IsValid = double.Parse(endOdometer.Text) >= 0 
                                && (beginOdometer.Text.Length == 0 || double.Parse(endOdometer.Text) >= double.Parse(beginOdometer.Text));
            }
            else
                args.IsValid = true;
        }

        /// <summary>
        /// Builds a fresh TimeEntry from the form instead of editing the stored one. It passes the
        /// entry to the day's AddEntry or DeleteEntry, then SavePayPeriodDay writes the whole day.
        /// </summary>
        private void SaveData()
        {
            PayPeriodDay thisDay = SBL_TimeCard.LoadPayPeriodDay(_iDayID);
            TimeEntry newEntry = new TimeEntry();
            
            newEntry.Day = thisDay.Day;
            // Applies to an existing entry from the main page whose start picker text does not end
            // in PM. If the stored TimeIn is a PM time, its time of day replaces the picker's.
            if (_bIsFromMain && _iEntryID > 0 && !tpStart.Text.EndsWith("PM"))
            {
                DateTime dt = Connection.GetSingleDBValueNZDateTime("TimeIn", "PRTimeCardTempEntries", "TempEntryID = " + _iEntryID.ToString());
                if(dt.ToShortTimeString().EndsWith("PM"))
                {
                    tpStart.Time = dt.TimeOfDay;
                }
            }
            
            newEntry.ActivityCodeID = int.Parse(ddlActivityCode.SelectedItem.Value);
            newEntry.BeginOdometer = Globals.Environment.Format.ParseDouble(beginOdometer.Text, false, "START_ODOMETER");
            newEntry.EndOdometer = Globals.Environment.Format.ParseDouble(endOdometer.Text, false, "END_ODOMETER");
            // Each time is the day's date plus the picker's time of day, passed through
            // FromUITime. LoadUI shows times through ToUITime.
            newEntry.TimeIn = newEntry.Day.Date.Add(tpStart.Time);
            newEntry.TimeIn = Globals.Environment.Format.FromUITime(newEntry.TimeIn);
            newEntry.TimeOut = newEntry.Day.Date.Add(tpEnd.Time);
            newEntry.TimeOut = Globals.Environment.Format.FromUITime(newEntry.TimeOut);
            newEntry.Description = txtDescription.Text;
            // Index 0 is the blank item, so no sales rep is set.
            if (ddlSalesRep.SelectedIndex > 0)
            {
                newEntry.SalesRepID = int.Parse(ddlSalesRep.SelectedValue);
            }
            if (txtCustomerNumber.Text.Length > 0)
            {
                newEntry.CustomerID = SBL_Utils.getCustomerIDFromNumber(txtCustomerNumber.Text);
            }
            // A gap gets TempEntryID 0 and is saved as a new entry. Any other entry keeps its ID.
            newEntry.TempEntryID = (_bIsGap == true ? 0 : _iEntryID);
            newEntry.TimeCardID = _iTimeCardID;
            newEntry.DayID = _iDayID;
 
            //If we are deleting this entry - just delete it now.
            if (chkDelete.Checked == true)
            {
                // Deleting removes the stored entry by ID and drops it from the day, and no field
                // checks run.
                SBL_TimeCard.DeleteTimeCardEntry(_iEntryID);
                thisDay.DeleteEntry(newEntry);
            }
            else
            {
                // A new entry started from the main page first closes the technician's dispatched
                // call. Any missing arrival and departure are posted at the start time, and the
                // call is then undispatched.
                if (_bIsFromMain && _iEntryID == 0)
                {
                    Technician tech = SBL_Utils.getTechStatus(Globals.Environment.AgentID);
                    if (tech.DispatchedCallID != Basic.IDNull)
                    {
                        SBL_Call call = new SBL_Call();
                        // This uses today's date, not the day's date, for the comparison with
                        // DispatchDate.
                        DateTime dtStart = DateTime.Today.Date.Add(tpStart.Time);
                        //A timecard can't start before the labor was dispatched
                        if (dtStart < tech.DispatchDate)
                            throw new ApplicationException(string.Format(Strings.START_TIME_CANNOT_BE_EARLIER_THAN_X, tech.DispatchDate.ToShortTimeString()));
                        if (tech.Arrived == false)
                            call.Arrive(tech.DispatchedCallID, tech.DispatchedLaborID, dtStart,
                              Globals.Environment.AgentID);
                        if (tech.Departed == false)
                            call.Depart(tech.DispatchedCallID, tech.DispatchedLaborID, dtStart,
                              Globals.Environment.AgentID);
                        call.PostUndispatch(tech.DispatchedCallID, Globals.Environment.AgentID, false);
                    }
                }
                if(newEntry.ActivityCodeID == 0)
                {
                    throw new ApplicationException(Strings.ACTIVITY_CODE_IS_REQUIRED);
                }

                // odometer readings are required when the odometer feature is on
                if(bODOIsOn)
                {
                    // With the feature on, the start reading is always required. The end reading
                    // is excused only for a new main-page entry, which has no end yet.
                    if( beginOdometer.Text.Length == 0 || 
                        (endOdometer.Text.Length == 0 && (_bIsFromMain == false || _iEntryID!=0)))
                    {
                        throw new ApplicationException(Strings.ODOMETER_REQUIRED);
                    }
                }

                // The allowed range for the start reading is 0 to 999999.9 inclusive.
                if (newEntry.BeginOdometer < 0.0)
                {
                    throw new ApplicationException(Strings.START_ODOMETER_CANNOT_BE_NEGATIVE);
                }
                else if (newEntry.BeginOdometer > 999999.9)
                {
                    throw new ApplicationException(Strings.ODOMETER_MUST_BE_LESS_THAN_MAX);
                }

                if (newEntry.Description.Length > 255)
                {
                    throw new ApplicationException(Strings.THE_DESCRIPTION_MAY_NOT_EXCEED_255_CHARACTERS);
                }

                // The end odometer and time order are checked only when an end exists, so a new
                // main-page entry skips them.
                if(_bIsFromMain == false || _iEntryID!=0)
                {
                    if (newEntry.EndOdometer < 0.0)
                    {
                        throw new ApplicationException(Strings.END_ODOMETER_CANNOT_BE_NEGATIVE);
                    }
                    else if (newEntry.EndOdometer > 999999.9)
                    {
                        throw new ApplicationException(Strings.ODOMETER_MUST_BE_LESS_THAN_MAX);
                    }

                    if (newEntry.EndOdometer > 0.0)
                    {
                        // A positive end reading needs a start reading.
                        if (beginOdometer.Text.Length == 0 || newEntry.BeginOdometer < 0.0)
                        {
                            throw new ApplicationException(Strings.START_ODOMETER_MUST_BE_SET_IF_END_ODOMETER_IS_SET);
                        }
                    }

                    // For example, start 1500 and end 1400 throw here.
                    if (newEntry.EndOdometer >= 0.0 && newEntry.EndOdometer < newEntry.BeginOdometer)
                    {
                        throw new ApplicationException(Strings.END_ODOMETER_CANNOT_BE_LESS_THAN_START_ODOMETER);
                    }

                    if(newEntry.TimeOut < newEntry.TimeIn)
                    {
                        throw new ApplicationException(Strings.START_TIME_CANNOT_BE_LATER_THAN_END_TIME);
                    }
                }
                thisDay.AddEntry(newEntry);
            }
            
            SBL_TimeCard.SavePayPeriodDay(thisDay);
            // Keeps the entry's TempEntryID after the save, so the customer lookup and the
            // main-page redirect refer to it.
            _iEntryID = newEntry.TempEntryID;
        }

#endregion Save
    }
}
