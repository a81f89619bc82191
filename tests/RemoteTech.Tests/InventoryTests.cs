/*
 * Drives the Web Forms pages of the technician's inventory menu inside a test request. Each page
 * is built, its control fields are set and its handlers are invoked by reflection. Handlers answer
 * by setting a redirect: Follow and Open turn that redirect into the next request by rewriting the
 * query string in place, and Load opens a URL and runs Page_Load. One test instead runs whole page
 * cycles through ProcessRequest over a shared session, so that postback data and session state
 * cross requests as they would in a browser. The business rules of SBL_Inventory are also called
 * directly, and AlertOf turns a thrown refusal into its message so the text can be compared.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using prirorel.RemoteTechWS;
using prirorel.ServerBLObjects;
using WebControls.Controls;
using Xunit;
using static RemoteTech.Tests.TestDb;
using static RemoteTech.Tests.TestWeb;

namespace RemoteTech.Tests
{
    /// <summary>
    /// The technician jobs of the inventory menu, behind the licence check, on the demo company:
    /// item look-up, stock requests, bin transfers (pending transfer, post, cancel), transfer
    /// orders between technicians and serial look-up. tech1 = agent 2 (truck bin 2), tech2 =
    /// agent 3 (truck bin 3); the main warehouse's shelf is bin 1500 (db/55-demo-inventory.sql).
    /// </summary>
    public class InventoryTests
    {
        /// <summary>
        /// Invokes the named handler with the page as sender and empty event arguments, as a
        /// button's postback event would reach it.
        /// </summary>
        private static void Click(object page, string handler) => Call(page, handler, page, EventArgs.Empty);

        /// <summary>The next request of the same session asks for this page and query string.</summary>
        private static void Open(HttpContext context, string url)
        {
            NameValueCollection query = context.Request.QueryString;
            // A request's query collection is read-only; clearing its private IsReadOnly flag lets
            // the test replace the values in place.
            typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(query, false);
            // Old keys are dropped so parameters of the previous page do not leak into the next
            // one.
            query.Clear();
            // Only the part after '?' is parsed; a URL without one leaves the query empty.
            int q = url.IndexOf('?');
            if (q >= 0)
            {
                NameValueCollection values = HttpUtility.ParseQueryString(url.Substring(q + 1));
                // Keys that ParseQueryString returns as null are skipped, since they cannot be
                // stored by name.
                foreach (string key in values.AllKeys)
                    if (key != null)
                        query[key] = values[key];
            }
            // Clearing the redirect makes Location report only what the next handler sets, and
            // null until then.
            context.Response.RedirectLocation = null;
        }

        /// <summary>The page the last handler redirected to, opened as the next request.</summary>
        private static string Follow(TechRequest r)
        {
            // Fails the test when the handler set no redirect; otherwise the redirect target
            // becomes the next request.
            string location = Location(r);
            Assert.False(string.IsNullOrEmpty(location), "the page did not redirect");
            Open(r.Context, location);
            return location;
        }

        /// <summary>
        /// A technician's request from a phone browser: the session also holds what the first
        /// page learnt from the browser's user agent (no Blackberry, Palm, Windows Mobile, Moto Q).
        /// </summary>
        private static TechRequest Tech(string user = "tech1", int agentID = 2)
        {
            // Signs in with the given user and agent on ptools.aspx, then fills the session's
            // browser details through DesktopBrowser before any page reads them.
            var r = new TechRequest(user, agentID, "http://localhost/online/ptools.aspx");
            TestWeb.DesktopBrowser(r.Context);
            return r;
        }

        /// <summary>Where the last handler redirected to, relative to online/.</summary>
        private static string Location(TechRequest r) => r.Context.Response.RedirectLocation?.TrimStart('/');

        /// <summary>
        /// Opens the URL, builds the page on the same context and runs Page_Load only; nothing
        /// marks it as a postback, so pages take their first-load path.
        /// </summary>
        private static T Load<T>(TechRequest r, string url) where T : System.Web.UI.Page, new()
        {
            Open(r.Context, url);
            T page = r.Page<T>();
            Click(page, "Page_Load");
            return page;
        }

        /// <summary>
        /// Reads the rows a pListControl was bound to; a list bound to anything other than a
        /// DataTable throws here.
        /// </summary>
        private static DataTable Rows(object page, string list) => (DataTable)Field<pListControl>(page, list).Data;

        /// <summary>
        /// Sums one item's quantity in one bin for one serial; the serial is compared exactly as
        /// written, so '' selects the unserialized rows.
        /// </summary>
        private static double Stock(int itemID, int binID, string serial = "") =>
            DG.DB.Connection.GetSingleDBValueNZDouble("SELECT SUM(Quantity) FROM ICInventory WHERE ItemID = " + itemID + " AND BinID = " + binID + " AND SerialNumber = '" + serial + "'");

        /// <summary>
        /// Returns '' when the job succeeds, otherwise the exception's message, so refusal texts
        /// can be compared with Assert.Equal.
        /// </summary>
        private static string AlertOf(Action job)
        {
            try { job(); return ""; }
            catch (Exception ex) { return ex.Message; }
        }

        [Fact]
        public void InventoryMenuListsTheEnabledJobsAndLeadsToThem()
        {
            using (var r = Tech())
            {
                var page = r.Page<pinventorymenu>();
                // DenyAccess returns false because tech1 has at least one inventory job enabled.
                Assert.False((bool)Call(page, "DenyAccess"));
                Click(page, "Page_Load");
                var type = Field<DropDownList>(page, "ddlType");
                // All four job types, 0 to 3, are offered to tech1.
                Assert.Equal(new[] { "0", "1", "2", "3" }, type.Items.Cast<ListItem>().Select(i => i.Value));

                // Type 3 leads to the transfer source page, and type 1 to the field transfer list.
                type.SelectedValue = "3";
                Click(page, "btnContinue_Click");
                Assert.Equal("ptransfersource.aspx", Location(r));
                // Reopening the menu clears the previous redirect before the second choice is
                // made.
                Open(r.Context, "pinventorymenu.aspx");
                type.SelectedValue = "1";
                Click(page, "btnContinue_Click");
                Assert.Equal("pswapinfo.aspx", Location(r));
            }
        }

        [Fact]
        public void InventoryMenuAnswers403WhenNoInventoryJobIsOn()
        {
            using (var r = Tech())
            {
                // Switching off features 5, 15, 16 and 19 for agent 2 leaves no inventory job, so
                // the page's load answers 403.
                foreach (int feature in new[] { 5, 15, 16, 19 })
                    SetTechnicianFeatureOption(2, feature, "Enabled", "0");
                var page = r.Page<pinventorymenu>();
                Call(page, "OnLoad", EventArgs.Empty);
                Assert.Equal(403, r.Context.Response.StatusCode);
            }
        }

        [Fact]
        public void ItemLookUpFindsItemsByFilterAndShowsStockAndPrice()
        {
            using (var r = Tech())
            {
                var find = Load<pfindpart>(r, "pfindpart.aspx?t=tool&r=true&s=ptools.aspx");
                // "%%" is rejected: the page does not redirect, and it empties the box.
                Field<TextBox>(find, "txtPartNumber").Text = "%%";
                Click(find, "btnSearch_Click");
                Assert.Null(Location(r));
                Assert.Equal("", Field<TextBox>(find, "txtPartNumber").Text);

                Field<TextBox>(find, "txtPartNumber").Text = "DRUM";
                Click(find, "btnSearch_Click");
                // A real term redirects to the results page with the search options as query
                // parameters; here bin, rel and ai are false and CallID is 0.
                Assert.Equal("pfindpartresults.aspx?r=true&s=ptools.aspx&q=DRUM&bin=false&rel=false&ai=false&t=tool&b=0&CallID=0", Follow(r));
                var results = r.Page<pfindpartresults>();
                Click(results, "Page_Load");
                // Exactly one item matches DRUM, with 14 available.
                DataRow drum = Rows(results, "lstParts").Rows.Cast<DataRow>().Single();
                Assert.Equal("DRUM-X", drum["Item"]);
                Assert.Equal(14.0, Convert.ToDouble(drum["Available"]));
                // Each result links to its part info page, with the part's ID filled in for {0}.
                Assert.Equal("ppartinfo.aspx?s=ptools.aspx&id={0}", Field<pListControl>(results, "lstParts").URL);

                // my bins only: tech1's truck (laser, roller, toner) and call 1's on-site cabinet (toner), not the drum;
                // related to call 1's copier: fuser and drum
                results = Load<pfindpartresults>(r, "pfindpartresults.aspx?r=false&s=pswap.aspx%3ffp%3d%7b0%7d&q=X&bin=true&rel=false&ai=false&t=part&b=0&CallID=1");
                // Distinct is applied because an item can show up in more than one row.
                Assert.Equal(new[] { "LASER-X", "ROLLER-X", "TONER-X" }, Rows(results, "lstParts").Rows.Cast<DataRow>().Select(x => (string)x["Item"]).Distinct());
                // The s parameter arrives URL-encoded and becomes the list's decoded link pattern.
                Assert.Equal("pswap.aspx?fp={0}", Field<pListControl>(results, "lstParts").URL);
                results = Load<pfindpartresults>(r, "pfindpartresults.aspx?r=false&s=pswap.aspx%3ffp%3d%7b0%7d&q=X&bin=false&rel=true&ai=false&t=part&b=0&CallID=1");
                Assert.Equal(new[] { "DRUM-X", "FUSER-X" }, Rows(results, "lstParts").Rows.Cast<DataRow>().Select(x => (string)x["Item"]));

                // Part info of item 1501: 14 available, split as 10 in MAIN and 4 in TRUCK2, at a
                // price of $89.00.
                var info = Load<ppartinfo>(r, "ppartinfo.aspx?ID=1501&s=ptools.aspx");
                Assert.Equal("DRUM-X", Field<Label>(info, "lblItem").Text);
                Assert.Equal("14", Field<Label>(info, "lblAvailable").Text);
                Assert.Equal("$89.00", Field<Label>(info, "lblPrice").Text);
                DataTable locations = Rows(info, "lstLocations");
                // The rows are ordered by warehouse so the comparison does not depend on the
                // query's order.
                Assert.Equal(new[] { "MAIN:10", "TRUCK2:4" }, locations.Rows.Cast<DataRow>().OrderBy(x => (string)x["Warehouse"]).Select(x => x["Warehouse"] + ":" + Convert.ToDouble(x["Available"])));
            }
        }

        [Fact]
        public void StockRequestIsCreatedWithItsItems()
        {
            using (var r = Tech())
            {
                var page = r.Page<pinventoryrequest>();
                Click(page, "Page_Load");
                // VN-DRUM-77 is listed as DRUM-X, so the page resolves that number to the item.
                foreach (var (part, qty) in new[] { ("VN-DRUM-77", "2"), ("FUSER-X", "1"), ("TONER-X", "3") })
                {
                    Field<TextBox>(page, "txtNeededPart").Text = part;
                    Field<TextBox>(page, "txtQty").Text = qty;
                    Click(page, "btnAddPart_Click");
                }
                var list = Field<ListBox2>(page, "lstPartsNeeded");
                Assert.Equal(new[] { "DRUM-X (2)", "FUSER-X (1)", "TONER-X (3)" }, list.Items.Cast<ListItem>().Select(i => i.Text));
                // Removes the third line, TONER-X, before saving.
                list.SelectedIndex = 2;
                Click(page, "btnRemove_Click");

                // Needed today, the earliest date the page allows.
                Field<TextBox>(page, "txtDateNeeded").Text = DateTime.Today.ToString("d", Globals.Environment.UserCulture);
                Field<TextBox>(page, "txtRemarks").Text = "For the X100 service";
                // OK saves the request and returns to ptools.aspx.
                Click(page, "btnOK_Click");
                Assert.Equal("ptools.aspx", Location(r));

                Assert.Equal(1, ReadInt("SELECT COUNT(*) FROM ICRequests WHERE AgentID = 2 AND Remarks = 'For the X100 service' AND DATE(ReqDate) = CURDATE()"));
                // The remaining lines are 2 of DRUM-X plus 1 of FUSER-X, 3 in all, stored on
                // tech1's truck bin 2 under items 1500 and 1501.
                Assert.Equal(3.0, DG.DB.Connection.GetSingleDBValueNZDouble(
                    "SELECT SUM(d.Quantity) FROM ICRequestDetails d INNER JOIN ICRequests q ON q.RequestID = d.RequestID WHERE q.AgentID = 2 AND d.BinID = 2 AND d.ItemID IN (1500, 1501)"));
            }
        }

        /// <summary>
        /// One request of the stock request page through its whole cycle (Page.ProcessRequest) on
        /// the session: a POST of these fields, a GET when there are none. The controls stand in
        /// the form as the markup places them, their handlers wired as it wires them (both Add
        /// buttons to btnAddPart_Click), and event validation is off as in Web.config.
        /// </summary>
        private static pinventoryrequest RequestCycle(IHttpSessionState session, string url, params (string Name, string Value)[] form)
        {
            // NewRequest builds a fresh context on the shared session, so state saved by one cycle
            // is seen by the next.
            HttpContext context = NewRequest(url, session);
            if (form.Length > 0)
            {
                // The HTTP method is a private field; setting it to POST makes the page treat the
                // posted form as a postback.
                typeof(HttpRequest).GetField("http_method", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(context.Request, "POST");
                Post(context, form);
            }
            // The page is built by hand without its markup, so the form and its controls are added
            // below.
            var page = new pinventoryrequest { EnableEventValidation = false };
            var html = new HtmlForm { ID = "form1" };
            page.Controls.Add(html);
            // DeclaredOnly limits the loop to fields of the page class itself; the title bar is
            // left out of the form.
            foreach (FieldInfo field in typeof(pinventoryrequest).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (typeof(Control).IsAssignableFrom(field.FieldType) && field.FieldType != typeof(pTitlebar))
                {
                    // The form1 field gets the HtmlForm already added, and every other control a
                    // new instance.
                    Control control = field.Name == "form1" ? html : (Control)Activator.CreateInstance(field.FieldType);
                    field.SetValue(page, control);
                    if (control == html)
                        continue;
                    // The ID matches the field name, so posted values under that name bind to the
                    // control.
                    control.ID = field.Name;
                    html.Controls.Add(control);
                    if (control is Button button)
                        button.Click += (sender, e) => Call(page, field.Name == "btnAddPart2" ? "btnAddPart_Click" : field.Name + "_Click", sender, e);
                }
            // Runs the page's whole cycle on this context, from init through posted data and
            // events to render.
            page.ProcessRequest(context);
            return page;
        }

        /// <summary>I3: the lines listed before the trip through Find part are there on the return
        /// (GET with fp, read as a postback) and are saved.</summary>
        [Fact]
        public void StockRequestKeepsItsLinesOverTheTripToFindPart()
        {
            const string Url = "http://localhost/online/pinventoryrequest.aspx";
            // Signing in once gives the session that every cycle shares.
            HttpContext signedIn = SignedIn("tech1", 2, Url);
            DesktopBrowser(signedIn);
            // The session's private container is taken out so each new context can be given the
            // same state.
            var session = (IHttpSessionState)typeof(HttpSessionState).GetField("container", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(signedIn.Session);

            // First cycle: an empty view state, a part, a quantity and the Add button put TONER-X
            // (3) on the list.
            RequestCycle(session, Url, ("__VIEWSTATE", ""), ("txtNeededPart", "TONER-X"), ("txtQty", "3"), ("btnAddPart", "Add"));
            // Second cycle: the remarks are typed and Find part is pressed, so the page must keep
            // both its lines and the remarks while it is left.
            RequestCycle(session, Url, ("__VIEWSTATE", ""), ("txtRemarks", "For the X100 service"), ("btnFindPart", "Find"));
            // Third cycle: a GET coming back with fp=DRUM-X, which fills the part box.
            pinventoryrequest back = RequestCycle(session, Url + "?fp=DRUM-X");

            Assert.Equal(new[] { "TONER-X (3)" }, Field<ListBox2>(back, "lstPartsNeeded").Items.Cast<ListItem>().Select(i => i.Text));
            Assert.Equal("DRUM-X|For the X100 service", Field<TextBox>(back, "txtNeededPart").Text + "|" + Field<TextBox>(back, "txtRemarks").Text);
            // The save runs inside a signed-in technician request.
            using (var r = Tech())
            {
                Click(back, "btnOK_Click");
                // The TONER-X line is saved as item 2 with quantity 3, under the remarks typed
                // before the trip.
                Assert.Equal(3.0, DG.DB.Connection.GetSingleDBValueNZDouble(
                    "SELECT SUM(d.Quantity) FROM ICRequestDetails d INNER JOIN ICRequests q ON q.RequestID = d.RequestID WHERE q.AgentID = 2 AND q.Remarks = 'For the X100 service' AND d.ItemID = 2"));
            }
        }

        [Fact]
        public void TransferStartsFromTypedOrFoundBinsResumesAndCancels()
        {
            using (var r = Tech())
            {
                // typed: the main shelf as source, so the destination is tech1's truck
                var source = Load<ptransfersource>(r, "ptransfersource.aspx");
                Field<TextBox>(source, "txtSourceWarehouse").Text = "MAIN";
                Field<TextBox>(source, "txtSourceBin").Text = "SHELF-A";
                Click(source, "btnContinue_Click");
                // The typed source resolves to bin 1500 and leads on to the destination page.
                Assert.Equal("ptransferdestination.aspx?sbin=1500", Follow(r));
                Click(r.Page<ptransferdestination>(), "Page_Load");
                // The destination page does not stop for input here: its Page_Load redirects
                // straight on to the details with dbin=2.
                Assert.Equal("ptransferdetails.aspx?sbin=1500&dbin=2", Location(r));

                // found: the own truck through the bin search, then the shelf as destination
                source = Load<ptransfersource>(r, "ptransfersource.aspx");
                Click(source, "btnFindSourceBin_Click");
                // The bin search's return address is encoded, and fb={0} will carry the chosen
                // bin.
                Assert.Equal("pfindbin.aspx?bt=s&s=ptransfersource.aspx%3ffb%3d%7b0%7d", Follow(r));
                var findBin = r.Page<pfindbin>();
                Click(findBin, "Page_Load");
                Field<TextBox>(findBin, "txtBinNumber").Text = "TRUCK1";
                Click(findBin, "btnSearch_Click");
                Follow(r);
                var bins = r.Page<pfindbinresults>();
                Click(bins, "Page_Load");
                // TRUCK1 finds bin 2 only.
                Assert.Equal(new[] { 2 }, Rows(bins, "lstBins").Rows.Cast<DataRow>().Select(x => Convert.ToInt32(x["BinID"])));
                Assert.Equal("ptransfersource.aspx?fb={0}", Field<pListControl>(bins, "lstBins").URL);

                source = Load<ptransfersource>(r, "ptransfersource.aspx?fb=2");
                // fb=2 fills the source box with that bin's number.
                Assert.Equal("TRUCK1", Field<TextBox>(source, "txtSourceBin").Text);
                Click(source, "btnContinue_Click");
                Assert.Equal("ptransferdestination.aspx?sbin=2", Follow(r));
                var destination = r.Page<ptransferdestination>();
                Click(destination, "Page_Load");
                // With tech1's own truck as source, the destination must be chosen, so the page
                // does not redirect.
                Assert.Null(Location(r));
                Click(destination, "btnFindDestinationBin_Click");
                Follow(r);
                findBin = r.Page<pfindbin>();
                Click(findBin, "Page_Load");
                Field<TextBox>(findBin, "txtBinNumber").Text = "SHELF";
                Click(findBin, "btnSearch_Click");
                Follow(r);
                bins = r.Page<pfindbinresults>();
                Click(bins, "Page_Load");
                Assert.Equal(new[] { 1500 }, Rows(bins, "lstBins").Rows.Cast<DataRow>().Select(x => Convert.ToInt32(x["BinID"])));
                // The page comes back with fb=1500 while the source stays in sbin.
                destination = Load<ptransferdestination>(r, "ptransferdestination.aspx?fb=1500&sbin=2");
                Assert.Equal("SHELF-A", Field<TextBox>(destination, "txtDestinationBin").Text);
                Click(destination, "btnContinue_Click");
                Assert.Equal("ptransferdetails.aspx?sbin=2&dbin=1500", Location(r));

                // a pending transfer is resumed; cancel removes it
                SBL_Inventory.AddTransferItem("TONER-X", 2, 2, 1500);
                Load<ptransfersource>(r, "ptransfersource.aspx");
                // The source page sees the pending transfer and jumps straight to its details.
                Assert.Equal("ptransferdetails.aspx?sbin=2&dbin=1500", Location(r));
                Click(r.Page<ptransfersource>(), "btnCancel_Click");
                Assert.Equal(0, ReadInt("SELECT COUNT(*) FROM ICQTransfers WHERE UserID = 'tech1'"));
                // Cancel removes the source rows as well as the transfer.
                Assert.Equal(0, ReadInt("SELECT COUNT(*) FROM ICQTransferSources"));
            }
        }

        [Fact]
        public void TransferIsBuiltAndPostedMovingTheStock()
        {
            using (var r = Tech())
            {
                var page = Load<ptransferdetails>(r, "ptransferdetails.aspx?sbin=1500&dbin=2");
                Assert.Equal("MAIN - SHELF-A", Field<Label>(page, "lblSource").Text);
                // each postback with a part number adds it (the bins come back as hidden fields)
                TestWeb.Post(r.Context, ("_iSrcBinID", "1500"), ("_iDestBinID", "2"));
                // Each pass builds a new page and flags it as a postback, since Page_Load reads
                // the typed part only then.
                foreach (var (part, quantity) in new[] { ("VN-DRUM-77", "3"), ("DRUM-X", "1"), ("FUSER-X", "1") })
                {
                    page = r.Page<ptransferdetails>();
                    // isPostBack is private to Page, so it is set by reflection.
                    typeof(System.Web.UI.Page).GetField("isPostBack", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(page, true);
                    Field<TextBox>(page, "txtPartNumber").Text = part;
                    Field<TextBox>(page, "txtQuantity").Text = quantity;
                    Click(page, "Page_Load");
                }
                // FUSER-X, a serialized item, is sent to the line editor with it=FUSER-X instead
                // of being added.
                Assert.Equal("ptransferdetailedit.aspx?sbin=1500&dbin=2&it=FUSER-X", Location(r));
                page = Load<ptransferdetails>(r, "ptransferdetails.aspx?sbin=1500&dbin=2");
                DataRow line = Rows(page, "lstParts").Rows.Cast<DataRow>().Single();
                // VN-DRUM-77 and DRUM-X merge into one DRUM-X line: 3 + 1 = 4.
                Assert.Equal("DRUM-X:4", line["Item"] + ":" + line["Quantity"]);

                Click(page, "btnTransfer_Click");
                Assert.Equal("ptools.aspx", Location(r));
                // The shelf keeps 10 - 4 = 6, and bin 2 now holds the 4 moved.
                Assert.Equal(6.0, Stock(1501, 1500));
                Assert.Equal(4.0, Stock(1501, 2));
                Assert.Equal(0, ReadInt("SELECT COUNT(*) FROM ICQTransfers WHERE UserID = 'tech1'"));
            }
        }

        [Fact]
        public void TransferLinesAreEditedRemovedAndSerialsChosen()
        {
            using (var r = Tech())
            {
                // a serialized line from the main shelf, its serial chosen through pfindser
                var edit = Load<ptransferdetailedit>(r, "ptransferdetailedit.aspx?it=FUSER-X&sbin=1500&dbin=2");
                Assert.True(Field<TextBox>(edit, "txtSerialNumber").Enabled);
                Click(edit, "btnFindSerial_Click");
                Follow(r);
                var serials = r.Page<pfindser>();
                Click(serials, "Page_Load");
                Assert.Equal(new[] { "FU-1503", "FU-1504" }, Rows(serials, "lstSerials").Rows.Cast<DataRow>().Select(x => (string)x["SerialNumber"]).OrderBy(x => x));
                // Fills the list's return link with FU-1503, as clicking that serial would.
                string back = Field<pListControl>(serials, "lstSerials").URL.Replace("{0}", "FU-1503");
                edit = Load<ptransferdetailedit>(r, back);
                Assert.Equal("FU-1503", Field<TextBox>(edit, "txtSerialNumber").Text);
                Click(edit, "btnOK_Click");
                // OK adds the line and returns to the transfer details.
                Assert.Equal("ptransferdetails.aspx?sbin=1500&dbin=2", Location(r));

                // a quantity line, then its quantity changed
                SBL_Inventory.AddTransferItem("DRUM-X", 2, 1500, 2);
                TransferInfo pending = SBL_Inventory.LoadPendingTransferInfo();
                // TransferSourceID identifies each pending line; id= opens that line for editing.
                int drum = pending.Items.Single(i => i.Item == "DRUM-X").TransferSourceID;
                int fuser = pending.Items.Single(i => i.Item == "FUSER-X").TransferSourceID;
                edit = Load<ptransferdetailedit>(r, "ptransferdetailedit.aspx?id=" + drum);
                // The edit page shows the stored quantity, 2.
                Assert.Equal("2", Field<TextBox>(edit, "txtQuantity").Text);
                Field<TextBox>(edit, "txtQuantity").Text = "5";
                Click(edit, "btnOK_Click");
                Assert.Equal(5, SBL_Inventory.LoadPendingTransferInfo().Items.Single(i => i.Item == "DRUM-X").Quantity);

                // the serialized line's serial changed, then the line removed
                edit = Load<ptransferdetailedit>(r, "ptransferdetailedit.aspx?fs=FU-1504&id=" + fuser + "&sbin=1500&dbin=2");
                Assert.Equal("FU-1504", Field<TextBox>(edit, "txtSerialNumber").Text);
                Click(edit, "btnOK_Click");
                Assert.Equal("FU-1504", SBL_Inventory.LoadPendingTransferInfo().Items.Single(i => i.Item == "FUSER-X").SerialNumber);
                edit = Load<ptransferdetailedit>(r, "ptransferdetailedit.aspx?id=" + fuser);
                // With Delete checked, OK removes the line, leaving only DRUM-X.
                Field<CheckBox>(edit, "chkDelete").Checked = true;
                Click(edit, "btnOK_Click");
                Assert.Equal(new[] { "DRUM-X" }, SBL_Inventory.LoadPendingTransferInfo().Items.Select(i => i.Item));
            }
        }

        [Fact]
        public void ItemIsRequestedFromAnotherTechnician()
        {
            using (var r = Tech())
            {
                var swap = Load<pswap>(r, "pswap.aspx");
                Field<TextBox2>(swap, "txtPartNumber").Text = "FUSER-X";
                Click(swap, "btnOK_Click");
                // The part number resolves to item 1500 and leads to the technicians holding it.
                Assert.Equal("pswap1.aspx?&it=1500", Follow(r));

                var techs = r.Page<pswap1>();
                Click(techs, "Page_Load");
                DataRow tech2 = Rows(techs, "lstTechs").Rows.Cast<DataRow>().Single();
                // Only T002 is offered, and each row links to pswap2 with the technician filled
                // in.
                Assert.Equal("T002", tech2["AgentNumber"]);
                Assert.Equal("pswap2.aspx?tech={0}&it=1500", Field<pListControl>(techs, "lstTechs").URL);

                // fs=FU-1502 fills the serial as if it had been picked through pfindser.
                var request = Load<pswap2>(r, "pswap2.aspx?tech=3&it=1500&fs=FU-1502");
                Assert.Equal("FU-1502", Field<TextBox>(request, "txtSerialNumber").Text);
                Click(request, "btnOK_Click");
                Assert.Equal("ptools.aspx", Location(r));

                // One order from technician 3 to technician 2 for that serial: quantity 1, into
                // bin 2, from warehouse 3.
                Assert.Equal(1, ReadInt("SELECT COUNT(*) FROM ICTransferOrders o INNER JOIN ICTransferOrderDetails d ON d.TOID = o.TOID " +
                    "WHERE o.RTSourceTechnicianID = 3 AND o.RTDestTechnicianID = 2 AND d.ItemID = 1500 AND d.SerialNumber = 'FU-1502' AND d.Quantity = 1 AND d.BinID = 2 AND d.SourceWarehouseID = 3"));
            }
        }

        [Fact]
        public void FieldTransferListPostsATransferOrder()
        {
            // Runs as tech2, agent 3, the source of order 1500.
            using (var r = Tech("tech2", 3))
            {
                var list = Load<pswapinfo>(r, "pswapinfo.aspx");
                Assert.Equal(new[] { 1500 }, Rows(list, "lstTransfersOut").Rows.Cast<DataRow>().Select(x => Convert.ToInt32(x["TOID"])));
                Assert.Equal("pswapinfo.aspx?a=p&TOID={0}", Field<pListControl>(list, "lstTransfersOut").URL);

                // a=p posts order 1500: it leaves the outgoing list, and 2 drums move from bin 3
                // (4 - 2 = 2) to bin 2 (0 + 2 = 2).
                list = Load<pswapinfo>(r, "pswapinfo.aspx?a=p&TOID=1500");
                Assert.Empty(Rows(list, "lstTransfersOut").Rows);
                Assert.Equal(2.0, Stock(1501, 3));
                Assert.Equal(2.0, Stock(1501, 2));
                // Transfered records the 2 units moved.
                Assert.Equal(2.0, DG.DB.Connection.GetSingleDBValueNZDouble("SELECT Transfered FROM ICTransferOrderDetails WHERE TOID = 1500"));
            }
        }

        [Fact]
        public void TransferOrderIsEditedThroughTheRequestPage()
        {
            using (var r = Tech())
            {
                // a=e opens order 1500 for editing, showing its quantity of 2.
                var edit = Load<pswap2>(r, "pswap2.aspx?a=e&TOID=1500");
                Assert.Equal("2", Field<TextBox>(edit, "txtQuantity").Text);
                Field<TextBox>(edit, "txtQuantity").Text = "3";
                Click(edit, "btnOK_Click");
                // Saving stores the new quantity and returns to the field transfer list.
                Assert.Equal("pswapinfo.aspx", Location(r));
                Assert.Equal(3.0, DG.DB.Connection.GetSingleDBValueNZDouble("SELECT Quantity FROM ICTransferOrderDetails WHERE TOID = 1500"));
            }
        }

        // Serials of a technician (the swap's source)
        [Fact]
        public void SerialSearchListsATechniciansSerials()
        {
            using (var r = Tech())
            {
                // The return address is URL-encoded so that its own query survives inside s.
                var page = Load<pfindser>(r, "pfindser.aspx?r=false&it=1500&tech=3&s=" + HttpUtility.UrlEncode("pswap2.aspx?fs={0}&it=1500&tech=3"));
                Assert.Equal(new[] { "FU-1501", "FU-1502" }, Rows(page, "lstSerials").Rows.Cast<DataRow>().Select(x => (string)x["SerialNumber"]).OrderBy(s => s));
                Click(page, "btnCancel_Click");
                // Cancel returns with fs=-1, meaning no serial was chosen, and CallID=0 appended.
                Assert.Equal("pswap2.aspx?fs=-1&it=1500&tech=3&CallID=0", Location(r));
            }
        }

        // rules

        [Fact]
        public void TransferOfMoreThanTheSourceBinHoldsIsRefused()
        {
            using (var r = Tech())
            {
                // 11 DRUM-X from a shelf holding 10 is refused, with the count in the message.
                string message = AlertOf(() => SBL_Inventory.AddTransferItem("DRUM-X", 11, 1500, 2));
                Assert.Equal("The source bin holds only 10 of item DRUM-X.", message);
            }
            // A fresh request finds no transfer source rows.
            using (var r = Tech())
                Assert.Equal(0, ReadInt("SELECT COUNT(*) FROM ICQTransferSources"));
        }

        /// <summary>I5/I6: stock allocated to open calls stays off a transfer from tech1's truck:
        /// the serial number LSR1402 of call 2's line, and more TONER-X than the 3 of its 5 that
        /// calls 1 and 1100 leave, whether added or updated.</summary>
        [Fact]
        public void AllocatedStockIsNotPutOnATransfer()
        {
            // The messages each refusal below must return.
            const string LaserRefused = "Serial number LSR1402 of item LASER-X is not in the source bin.";
            const string TonerRefused = "The source bin holds only 3 of item TONER-X.";
            using (var r = Tech())
                Assert.Equal(LaserRefused, AlertOf(() => SBL_Inventory.AddTransferItemSerialized("LASER-X", "LSR1402", 2, 1500)));
            using (var r = Tech())
                Assert.Equal(TonerRefused, AlertOf(() => SBL_Inventory.AddTransferItem("TONER-X", 5, 2, 1500)));
            using (var r = Tech())
            {
                SBL_Inventory.AddTransferItemSerialized("LASER-X", "LSR1400", 2, 1500);
                // Changing an existing line's serial to the allocated one is refused the same way.
                Assert.Equal(LaserRefused, AlertOf(() => SBL_Inventory.UpdateTransferItemSerialized("LASER-X", "LSR1400", "LSR1402")));
            }
            using (var r = Tech())
            {
                SBL_Inventory.AddTransferItem("TONER-X", 3, 2, 1500);
                // A line of 3 fits; raising it to 4 exceeds the 3 free and is refused.
                Assert.Equal(TonerRefused, AlertOf(() => SBL_Inventory.UpdateTransferItem("TONER-X", 4)));
            }
            using (var r = Tech())
                Assert.Equal(0, ReadInt("SELECT COUNT(*) FROM ICQTransferSources"));
        }

        [Fact]
        public void SerializedItemWithoutItsSerialIsRefused()
        {
            // An empty serial for the serialized FUSER-X is refused.
            using (var r = Tech())
                Assert.Equal("Item FUSER-X is serialized: a serial number is required.",
                    AlertOf(() => SBL_Inventory.AddTransferItemSerialized("FUSER-X", "", 1500, 2)));
            // RequestSwapItem with an empty serial for item 1500 answers the localized message.
            using (var r = Tech())
                Assert.Equal(RT.Localization.Strings.ITEM_IS_SERIALIZED_AND_NO_SERIAL_NUMBER_HAS_BEEN_PROVIDED_PLEASE_PROVIDE_A_SERIAL_NUMBER,
                    AlertOf(() => SBL_Inventory.RequestSwapItem(1500, 1, "", 3, 2)));
        }

        [Fact]
        public void TransferBetweenTwoBinsNeitherOfWhichIsTheTechniciansIsRefused()
        {
            using (var r = Tech())
            {
                // Bin 1500 and tech2's truck bin 3 are both outside tech1's warehouse, so the add
                // is refused and leaves no source row.
                Assert.Equal(RT.Localization.Strings.AT_LEAST_ONE_BIN_MUST_RESIDE_IN_THE_TECHNICIANS_WAREHOUSE,
                    AlertOf(() => SBL_Inventory.AddTransferItem("DRUM-X", 1, 1500, 3)));
                Assert.Equal(0, ReadInt("SELECT COUNT(*) FROM ICQTransferSources"));

                // the details page drops such a transfer and goes back to the destination
                Load<ptransferdetails>(r, "ptransferdetails.aspx?sbin=1500&dbin=3");
                // The page redirects back to the destination step, keeping sbin=1500.
                Assert.Equal("ptransferdestination.aspx?sbin=1500", Location(r));
            }
        }

        [Fact]
        public void CancellingAnOpenTransferOrderClosesIt()
        {
            using (var r = Tech())
            {
                // a=c cancels order 1500: its 2 units are recorded as Canceled, the incoming list
                // shows CANCELLED, and bin 3 keeps its 4.
                var list = Load<pswapinfo>(r, "pswapinfo.aspx?a=c&TOID=1500");
                Assert.Equal(2.0, DG.DB.Connection.GetSingleDBValueNZDouble("SELECT Canceled FROM ICTransferOrderDetails WHERE TOID = 1500"));
                DataRow order = Rows(list, "lstTransfersIn").Rows.Cast<DataRow>().Single();
                Assert.Equal("CANCELLED", order["Status"]);
                Assert.Equal(4.0, Stock(1501, 3));
            }
        }
    }
}
