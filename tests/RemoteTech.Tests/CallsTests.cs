/*
 * Runs the call controllers and web pages against known call, hold, code and technician records,
 * and checks what they return. Each test opens its own TechRequest in a using block, either with
 * its defaults or with a user name, an agent ID and a page URL. A test builds a controller from a
 * request URL, or a page for the request, and calls actions directly. Non-public page members are
 * reached by reflection through TestWeb. Check-out state is read back from SCCalls with SQL, so
 * Get and CheckIn can be checked against the row rather than only against what the controller
 * returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Web.Http;
using System.Web.UI.WebControls;
using prirorel.RemoteTechObj;
using prirorel.RemoteTechWS;
using prirorel.ServerBLObjects;
using prirorel.SynchObjects;
using RT.UI.Controllers;
using Xunit;

namespace RemoteTech.Tests
{
    /// <summary>
    /// The technician's call jobs on the demo company, behind the licence check: the call list,
    /// a call and its parts, the call pages' reload, the search, check-in, code lists, start-up
    /// configuration, the previous odometer and the tools menu; then the rules they rest on.
    /// </summary>
    public class CallsTests
    {
        /// <summary>
        /// Base of the call API URLs. Each test appends the call ID and action name, so the
        /// controller is built for the request that action would serve.
        /// </summary>
        const string Calls = "http://localhost/api/calls";

        /// <summary>
        /// Every editability check reads this map: its "editable" flag always, and its "reason"
        /// code (HISTORICAL, NOT_ASSIGNED_TO_CALL, CHECKED_OUT_IN_ANOTHER_APPLICATION) when the
        /// call is refused.
        /// </summary>
        static Dictionary<string, object> Editability(Call call) => call.callEditability;

        /// <summary>
        /// Assert.Throws requires exactly HttpResponseException, not a derived or other type, so
        /// any other outcome fails here. The status code comes from the response that exception
        /// carries.
        /// </summary>
        static HttpStatusCode Status(Action action) => Assert.Throws<HttpResponseException>(action).Response.StatusCode;

        // ---- The call API ---------------------------------------------------------

        [Fact]
        public void ListShowsTheOpenCallsOfTech1()
        {
            using (var r = new TechRequest())
            {
                // Only the keys, the call IDs, are checked; the dictionary's values are not.
                Dictionary<int, int> calls = r.Controller<CallsController>().Get();

                Assert.Contains(1, calls.Keys);
                Assert.Contains(2, calls.Keys);
                Assert.Contains(3, calls.Keys);
                Assert.Contains(1000, calls.Keys);
                // Call 1301 must be left out of tech1's list even though other IDs above 1000 are
                // present.
                Assert.DoesNotContain(1301, calls.Keys);
            }
        }

        [Fact]
        public void GetCallLoadsCallOneOfTech1()
        {
            using (var r = new TechRequest())
            {
                // Get returns the full call with its details, unlike GetHeader below.
                Call call = r.Controller<CallsController>(Calls + "/1").Get(1);

                Assert.Equal(1, call.CallID);
                Assert.Equal("SC1001", call.CallNumber);
                Assert.Equal("P", call.Status);
                Assert.Equal(2, call.TechnicianID);
                Assert.Equal("Acme Offices - Floor 2", call.LocationName);
                Assert.Equal("EQ1001", call.EquipmentNumber);
                Assert.Equal("Tom Tech", call.PrimaryTechnician.Name);
                Assert.Equal("TOTAL", call.MeterReadings.Single().MeterType);
                Assert.Equal(17500, call.MeterReadings[0].LastReadingDisplay);
                // Single fails unless call 1 has exactly one labour record, and the same holds for
                // meter readings, materials and attachments.
                Labor labor = call.LaborRecords.Single();
                Assert.Equal(1.5, labor.StandardHours);
                Assert.Equal("Cleared tray 2", labor.Remarks);
                Material material = call.MaterialsUsed.Single();
                Assert.Equal("TONER-X", material.Item);
                Assert.Equal(1000, material.CallMaterialBinID);
                Assert.Equal(45m, material.Amount.HomeAmount);
                Assert.Equal("jam-report_1000_0.txt", call.Attachments.Single().PathFileName);
                Assert.Empty(call.Holds);
                // Call 1 belongs to tech1 as primary technician, so it comes back editable.
                Assert.True((bool)Editability(call)["editable"]);
                Assert.Equal("primary", Editability(call)["technicianType"]);
            }
        }

        [Fact]
        public void HeaderOfCallOneHasItsTechnicianAndNoDetails()
        {
            using (var r = new TechRequest())
            {
                // GetHeader leaves the detail lists unloaded: LaborRecords is null, not empty,
                // which tells it apart from Get.
                Call call = r.Controller<CallsController>(Calls + "/1/GetHeader").GetHeader(1);

                Assert.Equal("SC1001", call.CallNumber);
                Assert.Equal("WO1001", call.WorkOrderNumber);
                Assert.Equal("HIGH", call.PriorityCode);
                Assert.Equal(2, call.PrimaryTechnician.ID);
                Assert.Empty(call.Assistants);
                Assert.Null(call.LaborRecords);
                Assert.True((bool)Editability(call)["editable"]);
            }
        }

        [Fact]
        public void HistoryOfCallOneListsTheCopiersInvoicedCalls()
        {
            using (var r = new TechRequest())
            {
                // The invoiced calls of the copier come back with negative IDs in this order.
                // -1000 is the SC0900 report that InvoicedCallLoadsFromItsReport loads by that ID.
                CallHistory[] history = r.Controller<CallsController>(Calls + "/1/History?mode=entity").History(1, "entity");

                Assert.Equal(new[] { -1000, -1001 }, history.Select(h => h.CallID));
                Assert.Equal("SC0900", history[0].CallNumber);
                Assert.Equal("15200", history[0].MeterDisplay);
                Assert.Equal("JAM", history[0].ProblemCodeList);
                Assert.Equal("CLEAN", history[0].RepairCodeList);
                Assert.Equal("ROLLER-X", history[0].MaterialList);
                // A past call with no material gives an empty string, not null.
                Assert.Equal("", history[1].MaterialList);
            }
        }

        /// <summary>
        /// Without history only the open hold 1001 is listed; with history the released hold 1000
        /// comes first. In both cases the last hold carries the WAuth code.
        /// </summary>
        [Theory]
        [InlineData(false, new[] { 1001 })]
        [InlineData(true, new[] { 1000, 1001 })]
        public void HoldsOfCall1000WithAndWithoutHistory(bool showHistory, int[] holds)
        {
            using (var r = new TechRequest())
            {
                CallHold[] result = r.Controller<CallsController>(Calls + "/1000/Holds").Holds(1000, showHistory);

                Assert.Equal(holds, result.Select(h => h.ReportHoldID));
                Assert.Equal("WAuth", result.Last().OnHoldCode);
            }
        }

        [Fact]
        public void InvoicedCallLoadsFromItsReport()
        {
            using (var r = new TechRequest())
            {
                // A negative ID loads the call from its invoice report, and such a call is
                // read-only with reason HISTORICAL.
                Call call = r.Controller<CallsController>(Calls + "/-1000").Get(-1000);

                Assert.Equal(-1000, call.CallID);
                Assert.Equal("SC0900", call.CallNumber);
                Assert.Equal("HIST", call.Status);
                Assert.Equal(15200, call.MeterReadings.Single().MeterDisplay);
                Assert.Equal("ROLLER-X", call.MaterialsUsed.Single().Item);
                Assert.Single(call.LaborRecords);
                Assert.Equal("JAM", call.ProblemCodes.Single().Code);
                Assert.Equal("CLEAN", call.RepairCodes.Single().Code);
                Assert.False((bool)Editability(call)["editable"]);
                Assert.Equal("HISTORICAL", Editability(call)["reason"]);
            }
        }

        [Fact]
        public void CheckInReleasesTheCheckOutOfTheCall()
        {
            using (var r = new TechRequest())
            {
                // The Get comes first because opening an editable call records its CheckOutTime.
                // Without it the value would be null both before and after CheckIn, and the test
                // would prove nothing.
                r.Controller<CallsController>(Calls + "/1").Get(1);
                Assert.NotNull(CheckOutTime(1));

                r.Controller<CallsController>(Calls + "/1/CheckIn").CheckIn(1);

                Assert.Null(CheckOutTime(1));
            }
        }

        static object CheckOutTime(int callID)
        {
            // Asks first whether the column is NULL and reads it as a DateTime only when it is
            // not. A checked-in call therefore gives null instead of a date.
            object value = DG.DB.Connection.GetSingleDBValueIsNull("SELECT CheckOutTime FROM SCCalls WHERE CallID = " + callID)
                ? null : (object)DG.DB.Connection.GetSingleDBValueDateTime("SELECT CheckOutTime FROM SCCalls WHERE CallID = " + callID);
            return value;
        }

        // ---- Call pages: DGPDAPage_Call.ReloadCall --------------------------------------------

        [Theory]
        [InlineData(1, "SC1001", true, "")]
        [InlineData(-1000, "SC0900", false, "HISTORICAL")]
        public void CallPageReloadsItsCall(int callID, string callNumber, bool editable, string reason)
        {
            // The CallID in the page URL is the value that acquireHiddenValues is asked to pick
            // up, and ReloadCall runs only after it. Call 1 reloads as editable with an empty
            // reason; the invoiced -1000 reloads as not editable with HISTORICAL.
            using (var r = new TechRequest("tech1", 2, "http://localhost/online/ptech.aspx?CallID=" + callID))
            {
                ptech page = r.Page<ptech>();
                TestWeb.Call(page, "acquireHiddenValues", new object[] { new[] { "CallID" } });
                TestWeb.Call(page, "ReloadCall");

                Assert.Equal(callNumber, Property<Call>(page, "Call").CallNumber);
                Assert.Equal(editable, Property<bool>(page, "IsEditable"));
                Assert.Equal(reason, Property<string>(page, "NonEditableReason"));
            }
        }

        /// <summary>
        /// Reads a non-public instance property by name. A misspelled name gives null from
        /// GetProperty and so a NullReferenceException, and a wrong T fails at the cast.
        /// </summary>
        static T Property<T>(object page, string name) =>
            (T)page.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page);

        // ---- Call search ------------------------------------------------------------------

        [Theory]
        [InlineData("tq=2&tr=A&sq=O", new[] { 1, 2, 3, 1000 })]
        [InlineData("tq=2&tr=1&sq=H", new[] { 1000 })]
        [InlineData("tq=ALL&sq=A&loc=1&se=unk", new[] { 3 })]
        [InlineData("tq=2&sq=O&se=eq-1", new[] { 1, 2, 1000 })]
        public void SearchListsTheCallsOfItsFilters(string filters, int[] calls)
        {
            // The search window runs from seven days ago to tomorrow, as yyyy-MM-dd in sdq and
            // edq, so calls of today fall inside it whatever the time of day.
            string from = DateTime.Today.AddDays(-7).ToString("yyyy-MM-dd"), to = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
            using (var r = new TechRequest("tech1", 2, "http://localhost/online/pfindcallresults.aspx?sdq=" + from + "&edq=" + to + "&" + filters))
            {
                TestWeb.DesktopBrowser(r.Context);
                pfindcallresults page = r.Page<pfindcallresults>();
                TestWeb.Call(page, "Page_Load", null, EventArgs.Empty);

                var list = TestWeb.Field<WebControls.Controls.pListControl>(page, "lstCalls");
                // The cast requires the CallID column to hold Int32 values.
                var rows = ((DataTable)list.Data).Rows.Cast<DataRow>().Select(row => (int)row["CallID"]);
                // Only IDs below 1100 are compared, and sorted first, so extra rows with higher
                // IDs and the list's own order do not matter. For example, tr=1&sq=H must give
                // just 1000.
                Assert.Equal(calls, rows.Where(id => id < 1100).OrderBy(id => id));
                // The list control must also accept the lstCalls entry of the site's custom.xml
                // list configuration.
                Assert.True(new WebControls.Controls.pListControl().ConfigureXML("pfindcallresults.aspx", "lstCalls",
                    Path.Combine(TestWeb.WebRoot(), "config", "lists", "custom.xml")));
            }
        }

        // ---- Code lists -------------------------------------------------------------------

        [Theory]
        [InlineData("CallType", 1, "SERVICE")]
        [InlineData("Delay", 1000, "TRAFFIC")]
        [InlineData("DeliveryMethod", 2, null)]
        [InlineData("Hold", 3, "WAuth")]
        [InlineData("incomplete", 1000, "PARTS")]
        [InlineData("Problem", 1000, "NOISE")]
        [InlineData("Repair", 1000, "ROLLER")]
        [InlineData("Technician", 3, "T002")]
        [InlineData("Territory", 1000, "SOUTH")]
        public void CodeListAndCodeById(string list, int id, string code)
        {
            using (var r = new TechRequest())
            {
                var codes = r.Controller<CodesController>("http://localhost/api/codes/" + list);
                // The list action and the by-ID action of a code list share one ActionName. They
                // are told apart by whether they take a parameter named id.
                MethodInfo[] actions = typeof(CodesController).GetMethods()
                    .Where(m => m.GetCustomAttribute<ActionNameAttribute>()?.Name == list).ToArray();
                MethodInfo listAction = actions.Single(m => !m.GetParameters().Any(p => p.Name == "id"));
                // The list action is invoked with each parameter's default value, so all its
                // parameters must be optional. A required one would pass DBNull.Value and make
                // Invoke throw.
                var all = ((IEnumerable)listAction.Invoke(codes, listAction.GetParameters().Select(p => p.DefaultValue).ToArray()))
                    .Cast<object>().ToList();

                Assert.True(all.Count > 1, list);
                // Equals against the boxed int holds only if ID is itself an int. A long ID of
                // 1000 would not match, and Single would fail.
                object entry = all.Single(c => Code(c, "ID").Equals(id));
                // A null expected code, as for DeliveryMethod, skips the code check and checks
                // only that the ID is present.
                if (code != null) Assert.Equal(code, Code(entry, "Code"));

                // Not every code list has a by-ID action; when one exists, it must agree with the
                // list entry and reject an unknown ID.
                MethodInfo byID = actions.SingleOrDefault(m => m.GetParameters().Any(p => p.Name == "id"));
                if (byID != null)
                {
                    Assert.Equal(Code(entry, "Code"), Code(byID.Invoke(codes, new object[] { id }), "Code"));
                    // Invoke wraps the controller's exception in TargetInvocationException, so the
                    // NotFound status is read from InnerException.
                    var unknown = Assert.Throws<TargetInvocationException>(() => byID.Invoke(codes, new object[] { 99999 }));
                    Assert.Equal(HttpStatusCode.NotFound, ((HttpResponseException)unknown.InnerException).Response.StatusCode);
                }
            }
        }

        /// <summary>
        /// Reads a property by name from code entries of different types, whose classes this test
        /// does not need to know.
        /// </summary>
        static object Code(object code, string property) => code.GetType().GetProperty(property).GetValue(code);

        // ---- Start-up configuration -------------------------------------------------------

        [Fact]
        public void ConfigurationAndTechnicianInfoOfTech1()
        {
            using (var r = new TechRequest())
            {
                var configuration = r.Controller<ConfigurationController>("http://localhost/api/configuration");
                // Get returns an object, so the settings are cast to a dictionary to read them by
                // key.
                var settings = (Dictionary<string, object>)configuration.Get();
                Technician tech = configuration.TechnicianInfo();

                Assert.Equal(2, settings["AgentID"]);
                // The value must be the double 10485760.0 (10 × 1024 × 1024). A boxed int of the
                // same size would not be equal here.
                Assert.Equal(10485760.0, settings["MaxFileSize"]);
                Assert.Contains(1, ((IDictionary)settings["RtAssignableHoldCodes"]).Keys.Cast<int>());
                Assert.Contains(2, ((IDictionary)settings["AvailableBins"]).Keys.Cast<int>());
                Assert.True(((IDictionary)settings["FeatureConfigurations"]).Count > 40);
                Assert.Equal("T001", tech.Number);
                Assert.Equal("Tom Tech", tech.Name);
                Assert.False(tech.Dispatched);
            }
        }

        // ---- Previous odometer ---------------------------------------------------------

        [Theory]
        [InlineData(-2, 5012.0)]
        [InlineData(0, 0.0)]
        public void PreviousOdometerOfTech1(int startDays, double odometer)
        {
            using (var r = new TechRequest())
            {
                var rpc = r.Controller<RpcController>("http://localhost/rpc/GetPrevOdo");
                // The window runs from startDays before today to tomorrow. Starting two days back
                // finds the odometer reading 5012, while starting today gives 0.
                object result = rpc.GetPrevOdo(DateTime.Today.AddDays(startDays), DateTime.Today.AddDays(1));

                // The result's "value" property is read by reflection and must hold a double.
                Assert.Equal(odometer, (double)result.GetType().GetProperty("value").GetValue(result));
            }
        }

        // ---- Tools menu -------------------------------------------------------------------

        [Theory]
        [InlineData("tech1", 2, true, true)]
        [InlineData("tech2", 3, false, false)]
        public void ToolsMenuShowsTheButtonsOfTheOptions(string user, int agentID, bool admin, bool callSearch)
        {
            // tech1 (agent 2) gets the Admin button and an enabled Call Search button; tech2
            // (agent 3) gets neither. The other buttons do not change with the user.
            using (var r = new TechRequest(user, agentID, "http://localhost/online/ptools.aspx"))
            {
                ptools page = r.Page<ptools>();
                TestWeb.Call(page, "Page_Load", null, EventArgs.Empty);
                // Looks up a page button by its field name.
                Button B(string name) => TestWeb.Field<Button>(page, name);

                Assert.Equal(admin, B("btnAdmin").Visible);
                Assert.Equal(callSearch, B("btnCallSearch").Enabled);
                Assert.True(B("btnCreateCall").Visible);
                Assert.False(B("btnTimeEntry").Visible);
                Assert.True(B("btnPartsLookup").Visible);

                // The feature settings behind the Admin button let in the same technicians.
                Assert.Equal(!admin, (bool)TestWeb.Call(r.Page<FeatureConfig>(), "DenyAccess"));

                if (admin)
                {
                    // The Admin button leads to a page of online/ as this host's case-sensitive file names have it.
                    TestWeb.Call(page, "btnAdmin_Click", null, EventArgs.Empty);
                    // Only the last path segment of the redirect is kept, to look up that file
                    // under online/.
                    string target = r.Context.Response.RedirectLocation.Split('/').Last();
                    Assert.True(File.Exists(Path.Combine(TestWeb.WebRoot(), "online", target)), target);
                }
            }
        }

        // ---- Rules ----------------------------------------------------------------------------

        [Fact]
        public void CallOfAnotherTechnicianIsNotEditable()
        {
            // tech2 opens call 1, which belongs to tech1.
            using (var r = new TechRequest("tech2", 3))
            {
                Call call = r.Controller<CallsController>(Calls + "/1").Get(1);

                Assert.Equal("SC1001", call.CallNumber);
                Assert.False((bool)Editability(call)["editable"]);
                Assert.Equal("NOT_ASSIGNED_TO_CALL", Editability(call)["reason"]);
                // A call refused for this technician is not checked out by the Get.
                Assert.Null(CheckOutTime(1));
            }
        }

        [Fact]
        public void CallCheckedOutToADeviceIsRefusedUntilCheckIn()
        {
            using (var r = new TechRequest())
            {
                var calls = r.Controller<CallsController>(Calls + "/1");
                // Checks call 1 out through Synch_Call before this request's Get, so the Get meets
                // a call that is already checked out.
                new Synch_Call().CheckOut(1, DateTime.Now);

                Call refused = calls.Get(1);
                Assert.False((bool)Editability(refused)["editable"]);
                Assert.Equal("CHECKED_OUT_IN_ANOTHER_APPLICATION", Editability(refused)["reason"]);

                calls.CheckIn(1);
                // Get runs twice after CheckIn. The check-out recorded by the first Get must not
                // make the same technician's next Get refuse.
                Assert.True((bool)Editability(calls.Get(1))["editable"]);
                Assert.True((bool)Editability(calls.Get(1))["editable"]);
            }
        }

        [Fact]
        public void UnknownCallIsNotFound()
        {
            using (var r = new TechRequest())
            {
                var calls = r.Controller<CallsController>(Calls + "/99999");

                // An unknown call makes Get answer 404, while Holds and History return empty lists
                // instead of throwing.
                Assert.Equal(HttpStatusCode.NotFound, Status(() => calls.Get(99999)));
                Assert.Empty(calls.Holds(99999));
                Assert.Empty(calls.History(99999));
            }
        }
    }
}
