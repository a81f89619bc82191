/*
 * Drives the call-notes, look-up, change-order, invoice and test-fax pages by calling their
 * handlers through reflection, then reads what they wrote. Tech opens each request and marks the
 * session's browser as desktop. CallPage runs the call base's OnLoad and runs Page_Load only if
 * the status is still 200. Results are read from four places: the redirect, made relative to
 * online/ by Redirected; alert scripts registered on the page (Alert); the data of list controls
 * and the links they render (Column, Links, Anchors); and SQL run on the request's connection
 * (Rows). A look-up's back link holds a {fe} or {fcu} placeholder, and the results page fills in
 * the chosen number.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;
using prirorel.RemoteTechWS;
using WebControls.Controls;
using Xunit;

namespace RemoteTech.Tests
{
    /// <summary>
    /// The notes pages of a call, the equipment and customer look-ups, change orders and
    /// their equipment moves, the invoice method and invoice-request status, and the test fax, each
    /// through its page's handlers with the page's own inputs (tech1 behind the licence check, on
    /// the demo rows of db/56-demo-notes.sql; every request is rolled back).
    /// </summary>
    public class NotesTests
    {
        /// <summary>
        /// Base URL of every page request; Redirected removes "online/" so the expected redirects
        /// can be written relative to it.
        /// </summary>
        const string Online = "http://localhost/online/";

        // ---- Notes of a call --------------------------------------------------------

        [Fact]
        public void PrimaryNotesOfEveryEntityOfTheCallAreShownAndSavedBeforeAddingANote()
        {
            using (var r = Tech(Online + "pnotes.aspx?CallID=1"))
            {
                var page = CallPage<pnotes>(r);
                // Each entity of the call has a panel named "pnl" + entity + "Notes", and all nine
                // must be visible for call 1.
                string[] panels = { "Call", "WorkOrder", "Equipment", "Model", "Make", "Customer", "CallerContact", "Contract", "Technician" };
                // The entity name is passed as the assertion's message, so a failure names the
                // hidden panel.
                Assert.All(panels, p => Assert.True(TestWeb.Field<Panel>(page, "pnl" + p + "Notes").Visible, p));
                Assert.Equal("Customer asks for a call 30 minutes before arrival.", Text(page, "txtCallPrimaryNote"));
                Assert.Equal("Reception on floor 2 signs the service report.", Text(page, "txtCustomerPrimaryNote"));
                Assert.Equal("Toner included, paper excluded.", Text(page, "txtContractPrimaryNote"));
                Assert.Equal("PO pending from the customer.", Text(page, "txtWorkOrderRemarks"));
                // The count label must contain 4, the number of notes tech1 can see on the call.
                Assert.Contains("4", TestWeb.Field<Label>(page, "lblCallNoteCount").Text);
                // the latest two of the four notes tech1 may see (tech2's billing note is not among them)
                var latest = TestWeb.Field<pListControl>(page, "lstCallNotes");
                // The list is newest first: 1604 before 1602.
                Assert.Equal(new[] { "1604", "1602" }, Column(latest, "NoteDetailID"));
                Assert.Equal("Door code 4711 for the copy room.", Column(latest, "Note")[0]);
                Assert.Equal("pnotecategory.aspx?type=1&CallID=1", TestWeb.Field<HyperLink>(page, "lnkCallNoteShowAll").NavigateUrl);
                // Anchors gives "text url" per link; note 1602 is only offered for viewing, as
                // ANoteThatIsNotEditableIsOnlyShown checks.
                Assert.Equal(new[] { "Edit pnoteedit.aspx?id=1604&type=1&CallID=1", "View pnoteedit.aspx?id=1602&type=1&CallID=1" }, Anchors(latest));
                Assert.True(TestWeb.Field<Button>(page, "btnCallNoteAdd").Enabled);
                // The technician's own notes panel is read-only: its primary note box and its add
                // button are disabled.
                Assert.False(TestWeb.Field<TextBox>(page, "txtTechnicianPrimaryNote").Enabled);
                Assert.False(TestWeb.Field<Button>(page, "btnTechnicianNoteAdd").Enabled);

                // the technician edits notes and the remarks, then adds a note to the contract
                TestWeb.Field<TextBox>(page, "txtCallPrimaryNote").Text = "Call 15 minutes before arrival.";
                TestWeb.Field<TextBox>(page, "txtEquipmentPrimaryNote").Text = "Tray 2 guide and rollers replaced.";
                TestWeb.Field<TextBox>(page, "txtModelPrimaryNote").Text = "Check the fuser at every visit.";
                TestWeb.Field<TextBox>(page, "txtWorkOrderRemarks").Text = "PO 4711 received.";
                var add = TestWeb.Field<Button>(page, "btnContractNoteAdd");
                add.ID = "btnContractNoteAdd";  // as the markup names it
                // The shared add handler tells the entity by the sender button's ID, so
                // btnContractNoteAdd leads to type 8. It saves the edited primary notes and the
                // remarks before it redirects.
                TestWeb.Call(page, "btnNoteAdd_OnClick", add, EventArgs.Empty);

                Assert.Equal("pnoteedit.aspx?mode=a&type=8&CallID=1", Redirected(r));
                // The call's primary note is overwritten, and tech1 is recorded as its updator.
                Assert.Equal("Call 15 minutes before arrival. tech1", string.Join(" ", Rows("SELECT Note, UpdatorID FROM SCCallNotes WHERE NoteID = 1600").Rows[0].ItemArray));
                // the replaced primary note is kept as a detail of type 1
                Assert.Equal("Customer asks for a call 30 minutes before arrival. dispatch", string.Join(" ", Rows("SELECT Note, CreatorID FROM SCCallNoteDetails WHERE NoteID = 1600 AND NoteDetailID > 1604").Rows[0].ItemArray));
                // The equipment note is stored in Remarks, with NoteFlag set to 1.
                Assert.Equal("Tray 2 guide and rollers replaced. 1", string.Join(" ", Rows("SELECT Remarks, NoteFlag FROM SCEquipments WHERE EquipmentID = 1").Rows[0].ItemArray));
                // The model note is written both to ICModelNotes and to the model's own Remarks.
                Assert.Equal("Check the fuser at every visit. Check the fuser at every visit. 1", string.Join(" ", Rows("SELECT n.Note, m.Remarks, m.NoteFlag FROM ICModels m JOIN ICModelNotes n ON n.NoteID = m.NoteID WHERE m.ModelID = 1").Rows[0].ItemArray));
                Assert.Equal("PO 4711 received. tech1", string.Join(" ", Rows("SELECT Remarks, UpdatorID FROM SCWorkOrders WHERE WorkOrderID = 1").Rows[0].ItemArray));
                // The contract's primary note was not edited, so it stays as it was.
                Assert.Equal("Toner included, paper excluded.", Rows("SELECT Note FROM SCContractNotes WHERE NoteID = 1600").Rows[0][0]);
            }
        }

        [Theory]
        [InlineData(1, "Edit 1604; View 1602; Edit 1601; Edit 1600", true)]
        [InlineData(3, "Edit 1600", true)]
        [InlineData(9, "", false)]
        public void AllNotesOfOneEntityWithTheRightsItsOptionsGive(int type, string notes, bool canAdd)
        {
            using (var r = Tech(Online + "pnotecategory.aspx?CallID=1&type=" + type))
            {
                var page = CallPage<pnotecategory>(r);
                var list = TestWeb.Field<pListControl>(page, "lstNotes");
                // Each anchor is cut at "&type=" and loses its page name; for example, "Edit
                // pnoteedit.aspx?id=1604&type=1&CallID=1" becomes "Edit 1604".
                Assert.Equal(notes, string.Join("; ", Anchors(list).Select(a => a.Substring(0, a.IndexOf("&type=")).Replace(" pnoteedit.aspx?id=", " "))));
                // Whether adding is allowed comes from the entity type's options: yes for types 1
                // and 3, no for type 9.
                Assert.Equal(canAdd, TestWeb.Field<Button>(page, "btnNoteAdd").Enabled);

                // The handler is called even where the button is disabled, and it still redirects
                // to add mode for the type.
                TestWeb.Call(page, "btnNoteAdd_OnClick", page, EventArgs.Empty);
                Assert.Equal("pnoteedit.aspx?mode=a&type=" + type + "&CallID=1", Redirected(r));
            }
        }

        [Theory]
        [InlineData("1600", "Called Ann, no answer.")]
        [InlineData("1603", "New door code 0815.")]
        public void AddANoteOfASelectableType(string type, string text)
        {
            using (var r = Tech(Online + "pnoteedit.aspx?mode=a&type=1&CallID=1"))
            {
                var page = CallPage<pnoteedit>(r);
                var types = TestWeb.Field<DropDownList>(page, "ddlNoteType");
                // The offered note types, in this order; 1602 is absent, as
                // ANoteOfATypeTheTechnicianMayNotUseIsNotSaved checks.
                Assert.Equal(new[] { "1603", "1600", "1" }, types.Items.Cast<ListItem>().Select(i => i.Value));
                types.SelectedValue = type;
                TestWeb.Field<TextBox>(page, "txtNote").Text = text;

                TestWeb.Call(page, "btnOK_Click", page, EventArgs.Empty);

                Assert.Equal("pnotes.aspx?CallID=1", Redirected(r));
                // Exactly one new detail, with an ID above 1604, must have been written.
                DataRow added = Rows("SELECT NoteDetailID, Note, TypeID, CreatorID FROM SCCallNoteDetails WHERE NoteDetailID > 1604").Rows.Cast<DataRow>().Single();
                Assert.Equal(type + " tech1", added["TypeID"] + " " + added["CreatorID"]);
                // an encrypted type's text is stored encrypted and read back as written
                Assert.Equal(type == "1603", text != (string)added["Note"]);
                // LoadNoteDetail must return the typed text for both types, so an encrypted note
                // reads back as written.
                Assert.Equal(text, prirorel.ServerBLObjects.SBL_Utils.LoadNoteDetail(Globals.Constants.NoteEntities.Call, Convert.ToInt32(added["NoteDetailID"])).Note);
            }
        }

        [Fact]
        public void EditANote()
        {
            using (var r = Tech(Online + "pnoteedit.aspx?id=1601&type=1&CallID=1"))
            {
                var page = CallPage<pnoteedit>(r);
                Assert.Equal("Call Ann on 555-0202 when done.", Text(page, "txtNote"));
                // A visible OK button means the note can be edited, and its type 1600 is
                // preselected.
                Assert.True(TestWeb.Field<Button>(page, "btnOK").Visible);
                Assert.Equal("1600", TestWeb.Field<DropDownList>(page, "ddlNoteType").SelectedValue);
                TestWeb.Field<TextBox>(page, "txtNote").Text = "Call Ann on 555-0202 when done, or Bob on 555-0200.";

                TestWeb.Call(page, "btnOK_Click", page, EventArgs.Empty);

                Assert.Equal("pnotes.aspx?CallID=1", Redirected(r));
                // The text changes, the type and the creator stay, and tech1 becomes the updator.
                Assert.Equal("Call Ann on 555-0202 when done, or Bob on 555-0200. 1600 dispatch tech1",
                    string.Join(" ", Rows("SELECT Note, TypeID, CreatorID, UpdatorID FROM SCCallNoteDetails WHERE NoteDetailID = 1601").Rows[0].ItemArray));
            }
        }

        [Fact]
        public void DeleteANote()
        {
            using (var r = Tech(Online + "pnoteedit.aspx?id=1601&type=1&CallID=1"))
            {
                var page = CallPage<pnoteedit>(r);
                // With chkDeleteNote checked, OK deletes the detail instead of saving it.
                TestWeb.Field<CheckBox>(page, "chkDeleteNote").Checked = true;

                TestWeb.Call(page, "btnOK_Click", page, EventArgs.Empty);

                Assert.Equal("pnotes.aspx?CallID=1", Redirected(r));
                Assert.Equal(0, Rows("SELECT NoteDetailID FROM SCCallNoteDetails WHERE NoteDetailID = 1601").Rows.Count);
            }
        }

        [Fact]
        public void ANoteThatIsNotEditableIsOnlyShown()
        {
            using (var r = Tech(Online + "pnoteedit.aspx?id=1602&type=1&CallID=1"))
            {
                var page = CallPage<pnoteedit>(r);
                Assert.Equal("Customer approved up to 2 hours labour.", Text(page, "txtNote"));
                // A view-only note opens with a read-only text box, no OK button, and a disabled
                // type list that offers only the note's own type.
                Assert.True(TestWeb.Field<TextBox>(page, "txtNote").ReadOnly);
                Assert.False(TestWeb.Field<Button>(page, "btnOK").Visible);
                Assert.False(TestWeb.Field<DropDownList>(page, "ddlNoteType").Enabled);
                Assert.Equal(new[] { "1601" }, TestWeb.Field<DropDownList>(page, "ddlNoteType").Items.Cast<ListItem>().Select(i => i.Value));
            }
        }

        [Theory]
        [InlineData(9999)]  // no such note
        [InlineData(1603)]  // tech2's billing note: a type tech1 may not use
        public void ANoteTheTechnicianMayNotSeeAnswers403(int id)
        {
            using (var r = Tech(Online + "pnoteedit.aspx?id=" + id + "&type=1&CallID=1"))
            {
                // CallPage skips Page_Load once OnLoad has answered 403, so only the status is
                // checked.
                CallPage<pnoteedit>(r);
                Assert.Equal(403, r.Context.Response.StatusCode);
            }
        }

        [Fact]
        public void ANoteOfATypeTheTechnicianMayNotUseIsNotSaved()
        {
            using (var r = Tech(Online + "pnoteedit.aspx?mode=a&type=1&CallID=1"))
            {
                var page = CallPage<pnoteedit>(r);
                Assert.DoesNotContain("1602", TestWeb.Field<DropDownList>(page, "ddlNoteType").Items.Cast<ListItem>().Select(i => i.Value));
                // a posted type that the list does not offer
                TestWeb.Field<DropDownList>(page, "ddlNoteType").Items.Add(new ListItem("BILLING", "1602"));
                TestWeb.Field<DropDownList>(page, "ddlNoteType").SelectedValue = "1602";
                TestWeb.Field<TextBox>(page, "txtNote").Text = "Customer pays next week.";

                // The handler refuses the type that was not offered, so no detail above 1604 is
                // written.
                TestWeb.Call(page, "btnOK_Click", page, EventArgs.Empty);

                Assert.Equal(0, Rows("SELECT NoteDetailID FROM SCCallNoteDetails WHERE NoteDetailID > 1604").Rows.Count);
            }
        }

        // ---- Invoice method of a call --------------------------------------------------

        [Theory]
        [InlineData("radFax", "txtFax", "(555) 020-0288", 3)]
        [InlineData("radEmail", "txtEmail", "ann@acme.example", 2)]
        public void InvoiceMethodOfTheCallIsRequested(string method, string field, string address, int invoiceMethod)
        {
            using (var r = Tech(Online + "pinvoicerequest.aspx?CallID=1"))
            {
                var page = CallPage<pinvoicerequest>(r);
                TestWeb.Field<RadioButton>(page, method).Checked = true;
                TestWeb.Field<TextBox>(page, field).Text = address;

                TestWeb.Call(page, "btnOK_Click", page, EventArgs.Empty);

                Assert.Equal("pcalls.aspx", Redirected(r));
                // The method is stored as 3 for fax and 2 for e-mail, together with the address,
                // and the call is flagged to send the invoice to the technician.
                Assert.Equal(invoiceMethod + " " + address + " 1", string.Join(" ",
                    Rows("SELECT wo.InvoiceMethod, wo.InvoiceTo, c.SendInvoiceToTech FROM SCCalls c JOIN SCWorkOrders wo ON wo.WorkOrderID = c.WorkOrderID WHERE c.CallID = 1").Rows[0].ItemArray));
            }
        }

        [Theory]
        [InlineData("radEmail", "txtEmail", "ann@acme", "Email address is invalid")]
        [InlineData("radFax", "txtFax", "555-01", "Fax number is invalid")]
        public void AnInvalidAddressIsRefused(string method, string field, string address, string message)
        {
            using (var r = Tech(Online + "pinvoicerequest.aspx?CallID=1"))
            {
                var page = CallPage<pinvoicerequest>(r);
                TestWeb.Field<RadioButton>(page, method).Checked = true;
                TestWeb.Field<TextBox>(page, field).Text = address;

                TestWeb.Call(page, "btnOK_Click", page, EventArgs.Empty);

                // The alert must contain the message, whatever its case, and the page must not
                // redirect.
                Assert.Contains(message, Alert(page), StringComparison.OrdinalIgnoreCase);
                Assert.Null(Redirected(r));
                // The work order keeps its original e-mail method and address.
                Assert.Equal("2 office@acme.example", string.Join(" ", Rows("SELECT InvoiceMethod, InvoiceTo FROM SCWorkOrders WHERE WorkOrderID = 1").Rows[0].ItemArray));
            }
        }

        // ---- Look-ups --------------------------------------------------------------

        [Theory]
        [InlineData("cust", "&all=false&xe=false&CallID=1", 2, new[] { "EQ1601" }, new[] { "EQ1600", "EQ1602" })]
        [InlineData("exch", "&xe=true&CallID=1", 3, new[] { "EQ1600" }, new[] { "EQ1001", "EQ1601" })]  // tech2's truck
        [InlineData("coExch", "&custID=1&all=false", 2, new[] { "EQ1600", "EQ1601", "EQ1602" }, new[] { "EQ1001" })]
        [InlineData("", "", 2, new[] { "EQ1001", "EQ1600", "EQ1601", "EQ1602" }, new string[0])]
        public void FindEquipmentListsTheTypesEquipmentAndReturnsItsNumber(string type, string flags, int agentID, string[] found, string[] notFound)
        {
            // Agent 2 signs in as tech1 and any other agent as tech2; only the "exch" row uses
            // agent 3.
            string user = agentID == 2 ? "tech1" : "tech2";
            // {fe} is the placeholder that the results page replaces with the equipment number of
            // each row.
            string back = "pCOEquipmentMoveDetailEdit.aspx?id=0&CustID=1&COID=1600&fe={fe}";
            string results;
            using (var r = Tech(Online + "pfindequip.aspx?r=false&t=" + type + flags + "&s=" + Uri.EscapeDataString(back), user, agentID))
            {
                var search = r.Page<pfindequip>();
                TestWeb.Call(search, "Page_Load", search, EventArgs.Empty);
                TestWeb.Field<TextBox>(search, "txtSearch").Text = "EQ";
                TestWeb.Call(search, "btnSearch_Click", search, EventArgs.Empty);
                // The results URL is taken before the search request is disposed, then opened as a
                // second request for the same user.
                results = Redirected(r);
            }
            Assert.StartsWith("pfindequipresults.aspx?r=false&s=", results);

            using (var r = Tech(Online + results, user, agentID))
            {
                var page = r.Page<pfindequipresults>();
                TestWeb.Call(page, "Page_Load", page, EventArgs.Empty);
                var list = TestWeb.Field<pListControl>(page, "lstEquipment");
                // An empty alert means the search raised no message.
                Assert.Equal("", Alert(page));
                string[] numbers = Column(list, "EquipmentNumber");
                Assert.All(found, n => Assert.Contains(n, numbers));
                Assert.All(notFound, n => Assert.DoesNotContain(n, numbers));
                // The first expected number must appear in a back link with {fe} filled in.
                Assert.Contains("pCOEquipmentMoveDetailEdit.aspx?id=0&CustID=1&COID=1600&fe=" + found[0], Links(list));
            }
        }

        [Fact]
        public void FindCustomerListsTheCustomerItsLocationsAndStockAndReturnsItsNumber()
        {
            // {fcu} is the placeholder that the results page replaces with each row's customer
            // number.
            string back = "pChangeOrder.aspx?T=1&S=1&D=Move&R=&fcu={fcu}";
            string results;
            using (var r = Tech(Online + "pfindcust.aspx?r=false&CustID=1&s=" + Uri.EscapeDataString(back)))
            {
                var search = r.Page<pfindcust>();
                TestWeb.Call(search, "Page_Load", search, EventArgs.Empty);
                TestWeb.Field<TextBox>(search, "txtSearch").Text = "Acme";
                TestWeb.Call(search, "btnSearch_Click", search, EventArgs.Empty);
                results = Redirected(r);
            }
            Assert.StartsWith("pfindcustresults.aspx?r=false&s=", results);

            using (var r = Tech(Online + results))
            {
                var page = r.Page<pfindcustresults>();
                TestWeb.Call(page, "Page_Load", page, EventArgs.Empty);
                var list = TestWeb.Field<pListControl>(page, "lstCustomers");
                Assert.Equal("", Alert(page));
                string[] numbers = Column(list, "CustomerNumber");
                // The customer and both of its locations are listed.
                Assert.All(new[] { "C0001", "C0001-01", "C0001-02" }, n => Assert.Contains(n, numbers));
                // The link of location C0001-02 must carry its number in place of {fcu}.
                Assert.Contains("pChangeOrder.aspx?T=1&S=1&D=Move&R=&fcu=C0001-02", Links(list));
            }
        }

        // ---- Change orders ----------------------------------------------------------

        [Theory]
        [InlineData("1", "fcu=C0001&T=1&S=1&D=Move+the+printer&R=Before+noon", "pCOEquipmentMoveDetails.aspx?CustID=1&COID=")]
        [InlineData("1600", "", null)]
        public void CreateChangeOrderForTheTypedOrFoundCustomer(string type, string query, string next)
        {
            using (var r = Tech(Online + "pChangeOrder.aspx?" + query))
            {
                var page = r.Page<pChangeOrder>();
                TestWeb.Call(page, "Page_Load", page, EventArgs.Empty);
                var types = TestWeb.Field<DropDownList>(page, "ddlChangeOrderType");
                // Both change-order types are offered, 1600 first.
                Assert.Equal(new[] { "1600", "1" }, types.Items.Cast<ListItem>().Select(i => i.Value));
                // An empty query means the customer, description and remarks are typed; otherwise
                // fcu and D fill them from the query.
                if (query == "")
                {
                    TestWeb.Field<TextBox>(page, "txtCustomerNumber").Text = "C0001";
                    TestWeb.Field<TextBox>(page, "txtDescription").Text = "New contact for invoices";
                    TestWeb.Field<TextBox>(page, "txtRemarks").Text = "Ann";
                }
                Assert.Equal("C0001", TestWeb.Field<TextBox>(page, "txtCustomerNumber").Text);
                types.SelectedValue = type;
                TestWeb.Field<DropDownList>(page, "ddlChangeOrderStatus").SelectedValue = "1";

                TestWeb.Call(page, "btnContinue_Click", page, EventArgs.Empty);

                // The new row is the change order other than the demo order 1600.
                DataRow co = Rows("SELECT ChangeOrderID, ChangeOrderNumber, ChangeOrderTypeID, ChangeOrderStatusID, CustomerID, Description, Remarks, CreatorID FROM SHChangeOrders WHERE ChangeOrderID <> 1600").Rows[0];
                Assert.Equal((type, 1, 1, "tech1"), (co["ChangeOrderTypeID"].ToString(), Convert.ToInt32(co["ChangeOrderStatusID"]), Convert.ToInt32(co["CustomerID"]), co["CreatorID"]));
                Assert.Equal(query == "" ? "New contact for invoices" : "Move the printer", co["Description"]);
                // Type 1 leads on to the equipment moves of the new order. Type 1600 ends with an
                // alert script that sends the browser to ptools.aspx instead of a redirect.
                if (next != null)
                    Assert.Equal(next + co["ChangeOrderID"], Redirected(r));
                else
                    Assert.Contains("window.location='ptools.aspx'", Alert(page));
            }
        }

        [Theory]
        [InlineData("")]
        [InlineData("C9999")]
        public void ChangeOrderWithoutAKnownCustomerIsRefused(string customer)
        {
            using (var r = Tech(Online + "pChangeOrder.aspx"))
            {
                var page = r.Page<pChangeOrder>();
                TestWeb.Call(page, "Page_Load", page, EventArgs.Empty);
                TestWeb.Field<TextBox>(page, "txtCustomerNumber").Text = customer;
                TestWeb.Field<TextBox>(page, "txtDescription").Text = "No customer";

                TestWeb.Call(page, "btnContinue_Click", page, EventArgs.Empty);

                // An empty number is refused as required; an unknown one is refused with the
                // number in the message.
                Assert.Contains(customer == "" ? "required" : "C9999", Alert(page));
                Assert.Null(Redirected(r));
                // No change order may be written besides the demo one.
                Assert.Equal(0, Rows("SELECT ChangeOrderID FROM SHChangeOrders WHERE ChangeOrderID <> 1600").Rows.Count);
            }
        }

        [Fact]
        public void EquipmentMovesOfAChangeOrderLinkToTheirEditPage()
        {
            using (var r = Tech(Online + "pCOEquipmentMoveDetails.aspx?CustID=1&COID=1600"))
            {
                var page = r.Page<pCOEquipmentMoveDetails>();
                TestWeb.Call(page, "Page_Load", page, EventArgs.Empty);
                var list = TestWeb.Field<pListControl>(page, "lstEqDetails");
                // Change order 1600 has exactly one move, EQ1602, from the customer to location
                // C0001-02.
                DataRow move = ((DataTable)list.Data).Rows.Cast<DataRow>().Single();
                Assert.Equal(("EQ1602", "C0001", "C0001-02"), (move["EquipmentNumber"], move["SrcLocationNumber"], move["DestLocationNumber"]));
                // The list links the move to its edit page by its ID, 1600.
                Assert.Contains("pCOEquipmentMoveDetailEdit.aspx?id=1600&CustID=1&COID=1600", Links(list));

                TestWeb.Call(page, "btnAddEqDetail_Click", page, EventArgs.Empty);
                // The add button opens the edit page with id 0.
                Assert.Equal("pCOEquipmentMoveDetailEdit.aspx?id=0&CustID=1&COID=1600", Redirected(r));
            }
        }

        [Fact]
        public void AddEditAndDeleteAnEquipmentMove()
        {
            // Ordered by DetailID, so the added move follows the demo move.
            const string moves = "SELECT EquipmentMoveDetailID, DetailID, EquipmentID, Status, SrcLocationID, SrcLocationRemarks, DestLocationID, DestLocationRemarks, ConjugateLinkedDetailID FROM SHCOEquipmentMoveDetails WHERE ChangeOrderID = 1600 ORDER BY DetailID";
            // add: the printer, found by the look-up (fe) with its destination (fcu, lr) and the link to the
            // fax chosen before the look-up (eq)
            using (var r = Tech(Online + "pCOEquipmentMoveDetailEdit.aspx?id=0&CustID=1&COID=1600&fe=EQ1601&eq=1602&fcu=C0001-01&lr=Reception"))
            {
                var page = r.Page<pCOEquipmentMoveDetailEdit>();
                TestWeb.Call(page, "Page_Load", page, EventArgs.Empty);
                // The page fills itself from the query: the equipment and its item, the customer
                // as the source, and C0001-01 as the destination.
                Assert.Equal(("EQ1601", "X100", "C0001", "C0001-01"), (TestWeb.Field<TextBox>(page, "txtEquipmentNumber").Text,
                    TestWeb.Field<Label>(page, "lblItem").Text, TestWeb.Field<Label>(page, "lblSourceLocation").Text, TestWeb.Field<TextBox>(page, "txtDestinationLocation").Text));
                // eq=1602 preselects the equipment to link to.
                Assert.Equal("1602", TestWeb.Field<DropDownList>(page, "ddlLinkedEquipmentNumber").SelectedValue);

                TestWeb.Call(page, "btnOK_Click", page, EventArgs.Empty);

                Assert.Equal("pCOEquipmentMoveDetails.aspx?COID=1600&CustID=1", Redirected(r));
                DataRow added = Rows(moves).Rows[1];
                // Skip(1) drops the new EquipmentMoveDetailID. What remains is detail 2, equipment
                // 1601, Pending, source 1 with its remarks, destination 2 with Reception, and a
                // link to detail 1.
                Assert.Equal("2 1601 Pending 1 Front desk 2 Reception 1", string.Join(" ", added.ItemArray.Skip(1)));
            }
            // edit: the fax goes to floor 2 instead
            using (var r = Tech(Online + "pCOEquipmentMoveDetailEdit.aspx?id=1600&CustID=1&COID=1600"))
            {
                var page = r.Page<pCOEquipmentMoveDetailEdit>();
                TestWeb.Call(page, "Page_Load", page, EventArgs.Empty);
                // An existing move cannot change its equipment.
                Assert.False(TestWeb.Field<TextBox>(page, "txtEquipmentNumber").Enabled);
                Assert.Equal("C0001-02", TestWeb.Field<TextBox>(page, "txtDestinationLocation").Text);
                TestWeb.Field<TextBox>(page, "txtDestinationLocation").Text = "C0001-01";
                TestWeb.Field<TextBox>(page, "txtDestinationLocationRemarks").Text = "Copy room";

                TestWeb.Call(page, "btnOK_Click", page, EventArgs.Empty);

                // The trailing space is the empty link column; the destination is now 2 with the
                // new remarks.
                Assert.Equal("1600 1 1602 Pending 1 Mail room 2 Copy room ", string.Join(" ", Rows(moves).Rows[0].ItemArray));
            }
            // delete
            using (var r = Tech(Online + "pCOEquipmentMoveDetailEdit.aspx?id=1600&CustID=1&COID=1600"))
            {
                var page = r.Page<pCOEquipmentMoveDetailEdit>();
                TestWeb.Call(page, "Page_Load", page, EventArgs.Empty);
                TestWeb.Field<CheckBox>(page, "chkDelete").Checked = true;

                TestWeb.Call(page, "btnOK_Click", page, EventArgs.Empty);

                Assert.Equal("pCOEquipmentMoveDetails.aspx?COID=1600&CustID=1", Redirected(r));
                // Each earlier request was rolled back, so only the demo move existed here;
                // deleting it leaves no move.
                Assert.Equal(0, Rows(moves).Rows.Count);
            }
        }

        /// <summary>H3: the add page's first load, without an equipment number yet, shows an empty
        /// form without an alert, and the move typed into it is added: the company's stock unit
        /// EQ1401 (CO-STOCK), which the look-ups offer, from its own location.</summary>
        [Fact]
        public void AddPageOpensEmptyAndAddsTheTypedMove()
        {
            using (var r = Tech(Online + "pCOEquipmentMoveDetailEdit.aspx?id=0&CustID=1&COID=1600"))
            {
                var page = r.Page<pCOEquipmentMoveDetailEdit>();
                TestWeb.Call(page, "Page_Load", page, EventArgs.Empty);
                // Without an equipment number, the first load registers no alert.
                Assert.Equal("", Alert(page));
                // The three fields are joined with "|", so "||" means all of them are empty.
                Assert.Equal("||", TestWeb.Field<TextBox>(page, "txtEquipmentNumber").Text + "|" + TestWeb.Field<Label>(page, "lblItem").Text + "|" + TestWeb.Field<TextBox>(page, "txtDestinationLocation").Text);

                TestWeb.Field<TextBox>(page, "txtEquipmentNumber").Text = "EQ1401";
                TestWeb.Field<TextBox>(page, "txtDestinationLocation").Text = "C0001-01";
                TestWeb.Call(page, "btnOK_Click", page, EventArgs.Empty);

                Assert.Equal("pCOEquipmentMoveDetails.aspx?COID=1600&CustID=1", Redirected(r));
                // The move goes from the unit's own location 1400 to destination 2, which C0001-01
                // maps to, as in the add test above.
                Assert.Equal(1, Rows("SELECT 1 FROM SHCOEquipmentMoveDetails WHERE ChangeOrderID = 1600 AND EquipmentID = 1401 AND SrcLocationID = 1400 AND DestLocationID = 2").Rows.Count);
            }
        }

        // ---- Invoice requests, test fax --------------------------------------------

        [Fact]
        public void InvoiceRequestsOfTheTechniciansCallsByState()
        {
            using (var r = Tech(Online + "pinvoicerequestinfo.aspx"))
            {
                var page = r.Page<pinvoicerequestinfo>();
                TestWeb.Call(page, "Page_Load", page, EventArgs.Empty);
                // Joins each row of the named list as call number, method and address, with "; "
                // between rows.
                string Requests(string list) => string.Join("; ", ((DataTable)TestWeb.Field<pListControl>(page, list).Data).Rows.Cast<DataRow>()
                    .Select(row => row["CallNumber"] + " " + row["RequestMethod"] + " " + row["InvoiceTo"]));
                Assert.Equal("SC1001 Email office@acme.example", Requests("lstPending"));
                Assert.Equal("SC1002 Fax (555) 020-0299", Requests("lstFailed"));
                Assert.Equal("SC1003 Email bob@acme.example", Requests("lstSuccessful"));
                // A failed request links to the call details of call 2, with this page as the way
                // back.
                Assert.Contains("../calldetails/#/2&s=pinvoicerequestinfo.aspx", Links(TestWeb.Field<pListControl>(page, "lstFailed")));
            }
        }

        [Fact]
        public void TestFaxIsQueued()
        {
            using (var r = Tech(Online + "pfaxtest.aspx"))
            {
                var page = r.Page<pfaxtest>();
                TestWeb.Call(page, "Page_Load", page, EventArgs.Empty);
                var types = TestWeb.Field<DropDownList>(page, "ddlFaxTypes");
                // Both fax types are offered.
                Assert.Equal(new[] { "1", "2" }, types.Items.Cast<ListItem>().Select(i => i.Value));
                TestWeb.Field<TextBox>(page, "txtFaxNumber").Text = "555-0199";
                types.SelectedValue = "2";

                TestWeb.Call(page, "btnOK_Click", page, EventArgs.Empty);

                Assert.Equal("ptools.aspx", Redirected(r));
                // Exactly one queued test fax, holding the typed number, the chosen type and tech1
                // as creator.
                DataRow fax = Rows("SELECT FaxNumber, FaxType, CreatorID FROM VWTestFaxQueue").Rows.Cast<DataRow>().Single();
                Assert.Equal("555-0199 2 tech1", string.Join(" ", fax.ItemArray));
            }
        }

        // ---- helpers -----------------------------------------------------------------------

        /// <summary>tech1's request for the page, with what the session learnt from the browser's
        /// user agent (no Blackberry, Palm, Windows Mobile, Moto Q).</summary>
        static TechRequest Tech(string url, string user = "tech1", int agentID = 2)
        {
            var r = new TechRequest(user, agentID, url);
            // Sets the browser values in the session before any page runs, since the pages ask the
            // session instead of the user agent.
            TestWeb.DesktopBrowser(r.Context);
            return r;
        }

        /// <summary>Where the handler redirected, relative to online/ (null when it did not).</summary>
        static string Redirected(TechRequest r)
        {
            string location = r.Context.Response.RedirectLocation;
            // For example, "/online/pnotes.aspx?CallID=1" becomes "pnotes.aspx?CallID=1"; with no
            // redirect, the result is null.
            return location == null ? null : location.TrimStart('/').Replace("online/", "");
        }

        /// <summary>The alert the page registered (Environment.MsgBox), "" when none.</summary>
        static string Alert(Page page)
        {
            var manager = page.ClientScript;
            // ClientScriptManager keeps its registered script blocks in a private linked list;
            // each entry's Script and Next fields are read by reflection until Next is null.
            object entry = typeof(ClientScriptManager).GetField("clientScriptBlocks", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
            var scripts = new List<string>();
            while (entry != null)
            {
                Type type = entry.GetType();
                scripts.Add((string)type.GetField("Script").GetValue(entry));
                entry = type.GetField("Next").GetValue(entry);
            }
            // Only scripts that call window.alert are kept, joined by newlines; with none, the
            // result is "".
            return string.Join("\n", scripts.Where(s => s.Contains("window.alert")));
        }

        /// <summary>A call page as its request runs it: DGPDAPage_Call.OnLoad (the CallID hidden
        /// value, the call loaded) and then the page's Page_Load.</summary>
        static T CallPage<T>(TechRequest r) where T : Page, new()
        {
            var page = r.Page<T>();
            TestWeb.Call(page, "OnLoad", EventArgs.Empty);
            // A 403 from OnLoad stops the page, so Page_Load is not run on a call the technician
            // may not see.
            if (r.Context.Response.StatusCode == 200)
                TestWeb.Call(page, "Page_Load", page, EventArgs.Empty);
            return page;
        }

        static string Text(Page page, string textBox) => TestWeb.Field<TextBox>(page, textBox).Text;

        /// <summary>The row links the list renders, as "text url".</summary>
        static string[] Anchors(pListControl list)
        {
            // Links is called for its side effect: OnPreRender builds the rows whose anchors are
            // read next.
            Links(list);
            return list.Rows.Cast<TableRow>().SelectMany(row => row.Cells.Cast<TableCell>())
                .SelectMany(cell => cell.Controls.OfType<HyperLink>()).Select(link => link.Text + " " + link.NavigateUrl).ToArray();
        }

        /// <summary>
        /// Returns the column's values as strings from the list's DataTable; DBNull becomes "".
        /// </summary>
        static string[] Column(pListControl list, string column) =>
            ((DataTable)list.Data).Rows.Cast<DataRow>().Select(row => row[column].ToString()).ToArray();

        /// <summary>The row links the list renders.</summary>
        static string[] Links(pListControl list)
        {
            // OnPreRender is protected and is invoked by reflection so that the rows are built
            // without the page's render cycle.
            typeof(pListControl).GetMethod("OnPreRender", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { EventArgs.Empty });
            return list.Rows.Cast<TableRow>().SelectMany(row => row.Cells.Cast<TableCell>())
                .SelectMany(cell => cell.Controls.OfType<HyperLink>()).Select(link => link.NavigateUrl).ToArray();
        }

        /// <summary>Rows of the demo database, read on the request's connection and transaction.</summary>
        static DataTable Rows(string sql)
        {
            DG.DB.Connection.GetResults(sql, out DG.DB.Results rs);
            // When the query returns no table, an empty DataTable is returned, so callers can
            // count rows without a null check.
            return rs?._InternalRs != null && rs._InternalRs.Tables.Count > 0 ? rs._InternalRs.Tables[0] : new DataTable();
        }
    }
}
