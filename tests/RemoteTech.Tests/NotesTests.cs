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
    /// Issue 16: the notes pages of a call, the equipment and customer look-ups, change orders and
    /// their equipment moves, the invoice method and invoice-request status, and the test fax, each
    /// through its page's handlers with the page's own inputs (tech1 behind the licence check, on
    /// the demo rows of db/56-demo-notes.sql; every request is rolled back).
    /// </summary>
    public class NotesTests
    {
        const string Online = "http://localhost/online/";

        // ---- F1, F2: look-ups --------------------------------------------------------------

        [Theory]
        [InlineData("cust", "&all=false&xe=false&CallID=1", new[] { "EQ1601" }, new[] { "EQ1600", "EQ1602" })]
        [InlineData("exch", "&xe=true&CallID=1", new[] { "EQ1600" }, new[] { "EQ1001", "EQ1601" })]
        [InlineData("coExch", "&custID=1&all=false", new[] { "EQ1600", "EQ1601", "EQ1602" }, new[] { "EQ1001" })]
        [InlineData("", "", new[] { "EQ1001", "EQ1600", "EQ1601", "EQ1602" }, new string[0])]
        public void F1_FindEquipmentListsTheTypesEquipmentAndReturnsItsNumber(string type, string flags, string[] found, string[] notFound)
        {
            string back = "pCOEquipmentMoveDetailEdit.aspx?id=0&CustID=1&COID=1600&fe={fe}";
            string results;
            using (var r = Tech(Online + "pfindequip.aspx?r=false&t=" + type + flags + "&s=" + Uri.EscapeDataString(back)))
            {
                var search = r.Page<pfindequip>();
                TestWeb.Call(search, "Page_Load", search, EventArgs.Empty);
                TestWeb.Field<TextBox>(search, "txtSearch").Text = "EQ";
                TestWeb.Call(search, "btnSearch_Click", search, EventArgs.Empty);
                results = Redirected(r);
            }
            Assert.StartsWith("pfindequipresults.aspx?r=false&s=", results);

            using (var r = Tech(Online + results))
            {
                var page = r.Page<pfindequipresults>();
                TestWeb.Call(page, "Page_Load", page, EventArgs.Empty);
                var list = TestWeb.Field<pListControl>(page, "lstEquipment");
                Assert.Equal("", Alert(page));
                string[] numbers = Column(list, "EquipmentNumber");
                Assert.All(found, n => Assert.Contains(n, numbers));
                Assert.All(notFound, n => Assert.DoesNotContain(n, numbers));
                Assert.Contains("pCOEquipmentMoveDetailEdit.aspx?id=0&CustID=1&COID=1600&fe=" + found[0], Links(list));
            }
        }

        [Fact]
        public void F2_FindCustomerListsTheCustomerItsLocationsAndStockAndReturnsItsNumber()
        {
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
                Assert.Equal(new[] { "C0001", "C0001-01", "C0001-02" }, Column(list, "CustomerNumber").OrderBy(n => n));
                Assert.Contains("pChangeOrder.aspx?T=1&S=1&D=Move&R=&fcu=C0001-02", Links(list));
            }
        }

        // ---- H1-H3: change orders ----------------------------------------------------------

        [Theory]
        [InlineData("1", "fcu=C0001&T=1&S=1&D=Move+the+printer&R=Before+noon", "pCOEquipmentMoveDetails.aspx?CustID=1&COID=")]
        [InlineData("1600", "", null)]
        public void H1_CreateChangeOrderForTheTypedOrFoundCustomer(string type, string query, string next)
        {
            using (var r = Tech(Online + "pChangeOrder.aspx?" + query))
            {
                var page = r.Page<pChangeOrder>();
                TestWeb.Call(page, "Page_Load", page, EventArgs.Empty);
                var types = TestWeb.Field<DropDownList>(page, "ddlChangeOrderType");
                Assert.Equal(new[] { "1600", "1" }, types.Items.Cast<ListItem>().Select(i => i.Value));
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

                DataRow co = Rows("SELECT ChangeOrderID, ChangeOrderNumber, ChangeOrderTypeID, ChangeOrderStatusID, CustomerID, Description, Remarks, CreatorID FROM SHChangeOrders WHERE ChangeOrderID <> 1600").Rows[0];
                Assert.Equal((type, 1, 1, "tech1"), (co["ChangeOrderTypeID"].ToString(), Convert.ToInt32(co["ChangeOrderStatusID"]), Convert.ToInt32(co["CustomerID"]), co["CreatorID"]));
                Assert.Equal(query == "" ? "New contact for invoices" : "Move the printer", co["Description"]);
                if (next != null)
                    Assert.Equal(next + co["ChangeOrderID"], Redirected(r));
                else
                    Assert.Contains("window.location='ptools.aspx'", Alert(page));
            }
        }

        [Theory]
        [InlineData("")]
        [InlineData("C9999")]
        public void H1_ChangeOrderWithoutAKnownCustomerIsRefused(string customer)
        {
            using (var r = Tech(Online + "pChangeOrder.aspx"))
            {
                var page = r.Page<pChangeOrder>();
                TestWeb.Call(page, "Page_Load", page, EventArgs.Empty);
                TestWeb.Field<TextBox>(page, "txtCustomerNumber").Text = customer;
                TestWeb.Field<TextBox>(page, "txtDescription").Text = "No customer";

                TestWeb.Call(page, "btnContinue_Click", page, EventArgs.Empty);

                Assert.Contains(customer == "" ? "required" : "C9999", Alert(page));
                Assert.Null(Redirected(r));
                Assert.Equal(0, Rows("SELECT ChangeOrderID FROM SHChangeOrders WHERE ChangeOrderID <> 1600").Rows.Count);
            }
        }

        [Fact]
        public void H2_EquipmentMovesOfAChangeOrderLinkToTheirEditPage()
        {
            using (var r = Tech(Online + "pCOEquipmentMoveDetails.aspx?CustID=1&COID=1600"))
            {
                var page = r.Page<pCOEquipmentMoveDetails>();
                TestWeb.Call(page, "Page_Load", page, EventArgs.Empty);
                var list = TestWeb.Field<pListControl>(page, "lstEqDetails");
                DataRow move = ((DataTable)list.Data).Rows.Cast<DataRow>().Single();
                Assert.Equal(("EQ1602", "C0001", "C0001-02"), (move["EquipmentNumber"], move["SrcLocationNumber"], move["DestLocationNumber"]));
                Assert.Contains("pCOEquipmentMoveDetailEdit.aspx?id=1600&CustID=1&COID=1600", Links(list));

                TestWeb.Call(page, "btnAddEqDetail_Click", page, EventArgs.Empty);
                Assert.Equal("pCOEquipmentMoveDetailEdit.aspx?id=0&CustID=1&COID=1600", Redirected(r));
            }
        }

        [Fact]
        public void H3_AddEditAndDeleteAnEquipmentMove()
        {
            const string moves = "SELECT EquipmentMoveDetailID, DetailID, EquipmentID, Status, SrcLocationID, SrcLocationRemarks, DestLocationID, DestLocationRemarks, ConjugateLinkedDetailID FROM SHCOEquipmentMoveDetails WHERE ChangeOrderID = 1600 ORDER BY DetailID";
            // add: the printer, found by the look-up (fe) with its destination (fcu, lr), linked to the fax
            using (var r = Tech(Online + "pCOEquipmentMoveDetailEdit.aspx?id=0&CustID=1&COID=1600&fe=EQ1601&eq=&fcu=C0001-01&lr=Reception"))
            {
                var page = r.Page<pCOEquipmentMoveDetailEdit>();
                TestWeb.Call(page, "Page_Load", page, EventArgs.Empty);
                Assert.Equal(("EQ1601", "X100", "C0001", "C0001-01"), (TestWeb.Field<TextBox>(page, "txtEquipmentNumber").Text,
                    TestWeb.Field<Label>(page, "lblItem").Text, TestWeb.Field<Label>(page, "lblSourceLocation").Text, TestWeb.Field<TextBox>(page, "txtDestinationLocation").Text));
                TestWeb.Field<DropDownList>(page, "ddlLinkedEquipmentNumber").SelectedValue = "1602";

                TestWeb.Call(page, "btnOK_Click", page, EventArgs.Empty);

                Assert.Equal("pCOEquipmentMoveDetails.aspx?COID=1600&CustID=1", Redirected(r));
                DataRow added = Rows(moves).Rows[1];
                Assert.Equal("2 1601 Pending 1 Front desk 2 Reception 1", string.Join(" ", added.ItemArray.Skip(1)));
            }
            // edit: the fax goes to floor 2 instead
            using (var r = Tech(Online + "pCOEquipmentMoveDetailEdit.aspx?id=1600&CustID=1&COID=1600"))
            {
                var page = r.Page<pCOEquipmentMoveDetailEdit>();
                TestWeb.Call(page, "Page_Load", page, EventArgs.Empty);
                Assert.False(TestWeb.Field<TextBox>(page, "txtEquipmentNumber").Enabled);
                Assert.Equal("C0001-02", TestWeb.Field<TextBox>(page, "txtDestinationLocation").Text);
                TestWeb.Field<TextBox>(page, "txtDestinationLocation").Text = "C0001-01";
                TestWeb.Field<TextBox>(page, "txtDestinationLocationRemarks").Text = "Copy room";

                TestWeb.Call(page, "btnOK_Click", page, EventArgs.Empty);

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
                Assert.Equal(0, Rows(moves).Rows.Count);
            }
        }

        // ---- J2, J3: invoice requests, test fax --------------------------------------------

        [Fact]
        public void J2_InvoiceRequestsOfTheTechniciansCallsByState()
        {
            using (var r = Tech(Online + "pinvoicerequestinfo.aspx"))
            {
                var page = r.Page<pinvoicerequestinfo>();
                TestWeb.Call(page, "Page_Load", page, EventArgs.Empty);
                string Requests(string list) => string.Join("; ", ((DataTable)TestWeb.Field<pListControl>(page, list).Data).Rows.Cast<DataRow>()
                    .Select(row => row["CallNumber"] + " " + row["RequestMethod"] + " " + row["InvoiceTo"]));
                Assert.Equal("SC1001 Email office@acme.example", Requests("lstPending"));
                Assert.Equal("SC1002 Fax (555) 020-0299", Requests("lstFailed"));
                Assert.Equal("SC1003 Email bob@acme.example", Requests("lstSuccessful"));
                Assert.Contains("../calldetails/#/2&s=pinvoicerequestinfo.aspx", Links(TestWeb.Field<pListControl>(page, "lstFailed")));
            }
        }

        [Fact]
        public void J3_TestFaxIsQueued()
        {
            using (var r = Tech(Online + "pfaxtest.aspx"))
            {
                var page = r.Page<pfaxtest>();
                TestWeb.Call(page, "Page_Load", page, EventArgs.Empty);
                var types = TestWeb.Field<DropDownList>(page, "ddlFaxTypes");
                Assert.Equal(new[] { "1", "2" }, types.Items.Cast<ListItem>().Select(i => i.Value));
                TestWeb.Field<TextBox>(page, "txtFaxNumber").Text = "555-0199";
                types.SelectedValue = "2";

                TestWeb.Call(page, "btnOK_Click", page, EventArgs.Empty);

                Assert.Equal("ptools.aspx", Redirected(r));
                DataRow fax = Rows("SELECT FaxNumber, FaxType, CreatorID FROM VWTestFaxQueue").Rows.Cast<DataRow>().Single();
                Assert.Equal("555-0199 2 tech1", string.Join(" ", fax.ItemArray));
            }
        }

        // ---- helpers -----------------------------------------------------------------------

        /// <summary>tech1's request for the page, with what the session learnt from the browser's
        /// user agent (no Blackberry, Palm, Windows Mobile, Moto Q).</summary>
        static TechRequest Tech(string url)
        {
            var r = new TechRequest(url: url);
            foreach (string device in new[] { "IsBlackBerry", "IsPalm", "IsWindowsMobile", "IsMOTOQ" })
                r.Context.Session[device] = false;
            return r;
        }

        /// <summary>Where the handler redirected, relative to online/ (null when it did not).</summary>
        static string Redirected(TechRequest r)
        {
            string location = r.Context.Response.RedirectLocation;
            return location == null ? null : location.TrimStart('/').Replace("online/", "");
        }

        /// <summary>The alert the page registered (Environment.MsgBox), "" when none.</summary>
        static string Alert(Page page)
        {
            var manager = page.ClientScript;
            object entry = typeof(ClientScriptManager).GetField("clientScriptBlocks", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
            var scripts = new List<string>();
            while (entry != null)
            {
                Type type = entry.GetType();
                scripts.Add((string)type.GetField("Script").GetValue(entry));
                entry = type.GetField("Next").GetValue(entry);
            }
            return string.Join("\n", scripts.Where(s => s.Contains("window.alert")));
        }

        static string[] Column(pListControl list, string column) =>
            ((DataTable)list.Data).Rows.Cast<DataRow>().Select(row => row[column].ToString()).ToArray();

        /// <summary>The row links the list renders.</summary>
        static string[] Links(pListControl list)
        {
            typeof(pListControl).GetMethod("OnPreRender", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { EventArgs.Empty });
            return list.Rows.Cast<TableRow>().SelectMany(row => row.Cells.Cast<TableCell>())
                .SelectMany(cell => cell.Controls.OfType<HyperLink>()).Select(link => link.NavigateUrl).ToArray();
        }

        /// <summary>Rows of the demo database, read on the request's connection and transaction.</summary>
        static DataTable Rows(string sql)
        {
            DG.DB.Connection.GetResults(sql, out DG.DB.Results rs);
            return rs?._InternalRs != null && rs._InternalRs.Tables.Count > 0 ? rs._InternalRs.Tables[0] : new DataTable();
        }
    }
}
