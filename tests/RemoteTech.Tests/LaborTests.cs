/*
 * Exercises a technician's labor on service calls end to end against the demo database, through
 * the calls API controller, the labor web pages and the labor business object. Each test opens a
 * request as technician tech2 and drives one job: dispatch, arrival, departure, undispatch,
 * odometers, remarks, or a page's add, edit, delete or quick entry. It then reads the labor row
 * and the call report back with SQL to check the stored values. Small helpers format those reads
 * as '/'-joined strings so one assertion covers several columns. Later tests check the refusals
 * and the calendar rules the jobs depend on.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Web.Http;
using System.Web.UI.WebControls;
using prirorel.RemoteTechObj;
using prirorel.RemoteTechWS;
using prirorel.ServerBLObjects;
using RT.UI.Controllers;
using Xunit;
using static RemoteTech.Tests.TestDb;
using static RemoteTech.Tests.TestWeb;

namespace RemoteTech.Tests
{
    /// <summary>
    /// A call's labor (db/43-labor.sql, db/53-demo-labor.sql): dispatch, arrival, departure and
    /// undispatch of tech2 (agent 3) on its calls 1301 (labor rows 1301 of tech2 and 1302 of
    /// tech1, report totals labor 300 / travel 40) and 1302, odometers, labor remarks, and the
    /// labor pages; business hours 08:00-17:00 on weekdays, rates 80 / 120 overtime / 40 travel.
    /// </summary>
    public class LaborTests
    {
        const string Tech2 = "tech2";
        const int Agent2 = 3;

        /// <summary>
        /// Every test runs as tech2 with agent ID 3; the URL defaults to the calls page, and page
        /// tests pass their own page with its query string.
        /// </summary>
        static TechRequest Tech2Request(string url = "http://localhost/online/pcalls.aspx") => new TechRequest(Tech2, Agent2, url);

        /// <summary>
        /// All times fall in January 2024, in local time: day 1 is the New Year's Day holiday, day
        /// 2 a Tuesday and day 6 a Saturday, which the overtime tests depend on.
        /// </summary>
        static DateTime At(int day, int hour, int minute = 0) => new DateTime(2024, 1, day, hour, minute, 0, DateTimeKind.Local);

        /// <summary>
        /// Sets the EnableHelpDesk company option, which the remarks tests turn on ("1") or off
        /// ("0") before calling the API.
        /// </summary>
        static void HelpDesk(string value) =>
            DG.DB.Connection.Execute("UPDATE RTCoOptions SET Value = '" + value + "' WHERE Name = 'EnableHelpDesk'");

        /// <summary>Columns of a labor row joined by '/', NULL as 0.</summary>
        static string Labor(int id, string columns) =>
            ReadString("SELECT CONCAT_WS('/', " + string.Join(", ", columns.Split(',').Select(c => "COALESCE(" + c.Trim() + ", 0)")) + ") FROM SCQReportLabors WHERE ReportLaborID = " + id);

        /// <summary>
        /// Formats to the minute, so a stored time compares as "2024-01-03 08:45" whatever its
        /// seconds.
        /// </summary>
        static string Time(int id, string column) =>
            ReadString("SELECT DATE_FORMAT(" + column + ", '%Y-%m-%d %H:%i') FROM SCQReportLabors WHERE ReportLaborID = " + id);

        /// <summary>
        /// Reads the call's report totals as "labor/travel", for example "320/30" after a four-hour
        /// departure.
        /// </summary>
        static string Report(int callID) =>
            ReadString("SELECT CONCAT(LaborAmount, '/', TravelAmount) FROM SCQReports WHERE CallID = " + callID);

        /// <summary>
        /// Takes the highest labor ID on the call, which the tests treat as the row they have just
        /// added.
        /// </summary>
        static int NewestLabor(int callID) =>
            (int)ReadDouble("SELECT MAX(ReportLaborID) FROM SCQReportLabors WHERE CallID = " + callID);

        /// <summary>
        /// Runs the action and returns the HttpResponseException it must throw, so a test can check
        /// the status code and the reason phrase.
        /// </summary>
        static HttpResponseException Refusal(Action action) => Assert.Throws<HttpResponseException>(action);

        /// <summary>
        /// Dispatches the call and returns the ID of the labor row opened for tech2. It takes the
        /// last of tech2's rows in the returned call because a call can already hold older rows of
        /// this technician.
        /// </summary>
        static int Dispatch(CallsController calls, int callID, DateTime time, double? odometer = null)
        {
            Call call = calls.Dispatch(callID, new CallsController.TimeAndOdometer { Time = time, Odometer = odometer });
            return call.LaborRecords.Last(l => l.TechnicianID == Agent2).ServerReportLaborID;
        }

        // ---- The API jobs -------------------------------------------------------------

        [Fact]
        public void DispatchOpensALaborRowAndDispatchesTheCall()
        {
            using (var r = Tech2Request())
            {
                var calls = r.Controller<CallsController>();
                // Call 1302 has no labor of its own in the demo data, so a single labor row is
                // expected after the dispatch.
                Call call = calls.Dispatch(1302, new CallsController.TimeAndOdometer { Time = At(3, 8), Odometer = 500 });

                Labor labor = Assert.Single(call.LaborRecords);
                Assert.Equal("D", call.Status);
                Assert.Equal(At(3, 8), labor.Dispatch);
                Assert.Equal("500", Labor(labor.ServerReportLaborID, "BeginOdometer"));
                // The dispatch is also recorded in SCDispatches, keyed by the technician (agent
                // 3).
                Assert.Equal("1302", ReadString("SELECT CallID FROM SCDispatches WHERE TechnicianID = 3"));
                Technician tech = SBL_Utils.getTechStatus(Agent2);
                // The technician's status points to the new labor row, which later Arrive, Depart
                // and Undispatch calls must name.
                Assert.Equal(labor.ServerReportLaborID, tech.DispatchedLaborID);
            }
        }

        [Fact]
        public void ArriveSetsTheArrivalTravelAndEndOdometer()
        {
            using (var r = Tech2Request())
            {
                var calls = r.Controller<CallsController>();
                int laborID = Dispatch(calls, 1302, At(3, 8), 500);
                calls.Arrive(1302, laborID, new CallsController.TimeAndOdometer { Time = At(3, 8, 45), Odometer = 512 });

                // Trace: arriving at 08:45 after a dispatch at 08:00 gives 0.75 travel hours, and
                // the odometer goes from 500 to 512, giving a mileage of 12.
                Assert.Equal("2024-01-03 08:45", Time(laborID, "ArrivalDate"));
                // Travel is priced at 40 an hour, so 0.75 × 40 = 30.
                Assert.Equal("512/12/0.75/30", Labor(laborID, "EndOdometer, Mileage, TravelHours, TravelAmount"));
                // Only travel is priced so far, so the report reads 0 for labor and 30 for travel.
                Assert.Equal("0/30", Report(1302));
            }
        }

        [Fact]
        public void DepartSetsTheHoursAndPricesTheLabor()
        {
            using (var r = Tech2Request())
            {
                var calls = r.Controller<CallsController>();
                int laborID = Dispatch(calls, 1302, At(3, 8));
                calls.Arrive(1302, laborID, new CallsController.TimeAndOdometer { Time = At(3, 8, 45) });
                // The arrival at 08:45 and the departure at 12:45 on a Wednesday fall inside
                // 08:00-17:00, so all four hours are regular.
                Call call = calls.Depart(1302, laborID, At(3, 12, 45));

                Assert.Equal(At(3, 12, 45), call.LaborRecords.Single().Departure);
                // 4 regular hours × 80 = 320, with no overtime.
                Assert.Equal("4/0/320", Labor(laborID, "LaborHours, OvertimeHours, Amount"));
                // The labor total becomes 320, and the travel of 30 from the arrival stays.
                Assert.Equal("320/30", Report(1302));
                Assert.True(SBL_Utils.getTechStatus(Agent2).Departed);
            }
        }

        /// <summary>
        /// Undispatch before arrival removes the dispatch-only labor row (PartialLaborOption 3,
        /// Remove); after departure (with UndispatchPostCompletion) the row stays. Either way the
        /// technician is free and the call pending again.
        /// </summary>
        [Theory]
        [InlineData(false, 0)]
        [InlineData(true, 1)]
        public void UndispatchFreesTheTechnician(bool departed, int rowsLeft)
        {
            using (var r = Tech2Request())
            {
                var calls = r.Controller<CallsController>();
                // Turned on for both cases so that the departed case is allowed; before arrival
                // the demo's UndispatchPreArrival option applies.
                SetGlobalFeatureOption(47, "UndispatchPostCompletion", "1");
                int laborID = Dispatch(calls, 1302, At(3, 8));
                if (departed)
                {
                    calls.Arrive(1302, laborID, new CallsController.TimeAndOdometer { Time = At(3, 8, 30) });
                    calls.Depart(1302, laborID, At(3, 10));
                }
                // The undispatch time comes after the departure at 10:00 in the departed case.
                Call call = calls.Undispatch(1302, laborID, At(3, 10, 10));

                Assert.Equal(rowsLeft, call.LaborRecords.Length);
                Assert.Equal("P", call.Status);
                // A DispatchedCallID of 0 means the technician holds no call.
                Assert.Equal(0, SBL_Utils.getTechStatus(Agent2).DispatchedCallID);
            }
        }

        [Fact]
        public void UpdateOdometersRecalculatesTheMileage()
        {
            using (var r = Tech2Request())
            {
                // Edits the odometers of demo row 1301 (tech2's row on call 1301) through the API.
                r.Controller<CallsController>().UpdateOdometers(1301, 1301, new CallsController.OdometerEntries { OdometerStart = 110, OdometerEnd = 150 });

                // Mileage is 150 − 110 = 40. The Amount stays 160, the row's 2 labor hours × 80,
                // so only the distance changes.
                Assert.Equal("110/150/40/160", Labor(1301, "BeginOdometer, EndOdometer, Mileage, Amount"));
                // The report keeps its demo totals, 300 for labor and 40 for travel.
                Assert.Equal("300/40", Report(1301));
            }
        }

        [Fact]
        public void LaborRemarksAndNotesAreSavedWithTheHelpDesk()
        {
            using (var r = Tech2Request())
            {
                // The remarks API is allowed only with the help desk enabled;
                // LaborRemarksWithoutTheHelpDeskAreRefused covers the "0" case.
                HelpDesk("1");
                var calls = r.Controller<CallsController>();
                // The remark is passed with spaces around it, and the assertions below expect it
                // stored without them.
                calls.UpdateLaborRemarks(1301, 1301, " Feeder roller replaced ");
                Call call = calls.UpdateLaborNotes(1301, 1301, "Customer asked for a quote");

                Assert.Equal("Feeder roller replaced/Customer asked for a quote", Labor(1301, "Remarks, Notes"));
                Assert.Equal("Feeder roller replaced", call.LaborRecords.Single(l => l.ServerReportLaborID == 1301).Remarks);
            }
        }

        // ---- The labor pages ----------------------------------------------------------

        /// <summary>
        /// A call page (DGPDAPage_Call) after its load: the call from the query string, and the
        /// session's culture and device the first page of a browser leaves; labor of every
        /// technician editable (OwnLaborOnly off, which SiteTests' feature page test toggles).
        /// </summary>
        static T CallPage<T>(TechRequest r) where T : System.Web.UI.Page, new()
        {
            // Runs before the page is built, so that the page reads these settings when it loads.
            SetGlobalFeatureOption(1, "OwnLaborOnly", "0");
            r.Context.Session["UserCultureName"] = "en-US";
            r.Context.Session["IsBlackBerry"] = false;
            T page = r.Page<T>();
            // The hidden CallID value must be registered before ReloadCall, which uses it to load
            // the call from the query string.
            Call(page, "acquireHiddenValues", new object[] { new[] { "CallID" } });
            Call(page, "ReloadCall");
            return page;
        }

        [Fact]
        public void LaborListShowsTheRowsAndQuickAddsOne()
        {
            using (var r = Tech2Request("http://localhost/online/plabor.aspx?CallID=1301"))
            {
                plabor page = CallPage<plabor>(r);
                // Dates are typed in the environment's own date format, so that the page can parse
                // them back.
                string F(DateTime t) => Globals.Environment.Format.DateTime(t);
                Field<TextBox>(page, "txtDispatch").Text = F(At(2, 13));
                Field<TextBox>(page, "txtArrival").Text = F(At(2, 13, 30));
                Field<TextBox>(page, "txtDeparture").Text = F(At(2, 15, 30));
                // Trace on Tuesday, 2 January: dispatch at 13:00 and arrival at 13:30 give 0.5
                // travel hours (20 at 40 an hour), and arrival to departure at 15:30 gives 2
                // regular hours (160 at 80).
                Call(page, "btnQuickAddLabor_Click", null, EventArgs.Empty);

                int laborID = NewestLabor(1301);
                Assert.Equal("0.5/2/0/160/20", Labor(laborID, "TravelHours, LaborHours, OvertimeHours, Amount, TravelAmount"));
                // The report grows from 300/40 by 160/20, to 460/60.
                Assert.Equal("460/60", Report(1301));
                var list = Field<WebControls.Controls.pListControl>(page, "lstLabor");
                // The list now shows the two demo rows 1301 and 1302 plus the new one.
                Assert.Equal(3, ((System.Data.DataTable)list.Data).Rows.Count);
                Assert.True(Field<Panel>(page, "pnlAddLabor").Visible);
                Assert.Equal(RT.Localization.Strings.EDIT, list.HyperlinkText);
            }
        }
        /// <summary>lstInterruptions' ItemTemplate as plaboredit.aspx declares it.</summary>
        sealed class InterruptionTemplate : System.Web.UI.ITemplate
        {
            /// <summary>
            /// Builds one row with the control IDs the page looks up, the interruption code list,
            /// description, minutes and a button, and fills them when the row is data-bound.
            /// </summary>
            public void InstantiateIn(System.Web.UI.Control container)
            {
                var code = new DropDownList { ID = "ddlInterruptCode" };
                var description = new TextBox { ID = "txtDescription" };
                var minutes = new TextBox { ID = "txtMinutes" };
                var button = new Button { ID = "btnAddInterrupt" };
                container.DataBinding += (sender, e) =>
                {
                    var interruption = (Interruption)((DataListItem)container).DataItem;
                    description.Text = interruption.Description;
                    minutes.Text = interruption.Minutes.ToString();
                    // The button's text is also its command name, so "+" and "X" tell the page's
                    // ItemCommand handler whether to add or to remove.
                    button.Text = button.CommandName = interruption.BtnText;
                    // The DetailID goes into the command argument; InterruptionClick finds rows by
                    // it, and the empty "+" row carries 0.
                    button.CommandArgument = interruption.DetailID.ToString();
                };
                container.Controls.Add(code);
                container.Controls.Add(description);
                container.Controls.Add(minutes);
                container.Controls.Add(button);
            }
        }

        /// <summary>
        /// Opens the labor edit page on one labor row. The template and the ItemDataBound hook must
        /// be in place before LoadUI binds the interruptions list, and the labor ID must be set as
        /// the hidden _iReportLaborID before LoadUI reads it.
        /// </summary>
        static plaboredit EditPage(TechRequest r, int laborID)
        {
            plaboredit page = CallPage<plaboredit>(r);
            var interruptions = Field<DataList>(page, "lstInterruptions");
            interruptions.ItemTemplate = new InterruptionTemplate();
            // Hooks the page's own lstInterruptions_ItemDataBound to the list, so that each bound
            // row gets its page-side setup as well as the template's.
            interruptions.ItemDataBound += (sender, e) => Call(page, "lstInterruptions_ItemDataBound", sender, e);
            Call(page, "acquireHiddenValues", new object[] { new[] { "_iReportLaborID" } });
            Call(page, "setPageHiddenValue", "_iReportLaborID", laborID.ToString());
            Call(page, "LoadUI");
            return page;
        }

        /// <summary>A click on the button of an interruption row ("+" on the empty row, "X" on a saved one).</summary>
        static DataListCommandEventArgs InterruptionClick(plaboredit page, int detailID)
        {
            // Single throws unless exactly one row carries this DetailID, so a test fails early if
            // a row is missing or duplicated.
            DataListItem item = Field<DataList>(page, "lstInterruptions").Items.Cast<DataListItem>()
                .Single(i => ((Button)i.FindControl("btnAddInterrupt")).CommandArgument == detailID.ToString());
            var button = (Button)item.FindControl("btnAddInterrupt");
            // Builds the same event arguments a real button click would send to
            // lstInterruptions_ItemCommand.
            return new DataListCommandEventArgs(item, button, new CommandEventArgs(button.CommandName, button.CommandArgument));
        }

        [Fact]
        public void LaborEditSavesTheRecord()
        {
            using (var r = Tech2Request("http://localhost/online/plaboredit.aspx?ID=1301&CallID=1301"))
            {
                plaboredit page = EditPage(r, 1301);
                // Row 1301 arrived at 09:00 on 2 January with a begin odometer of 100; these edits
                // set the departure to 12:00 and the end odometer to 125.
                Field<DropDownList>(page, "ddlActivityCode").SelectedValue = "1100";
                Field<TextBox>(page, "txtDeparture").Text = Globals.Environment.Format.DateTime(At(2, 12));
                Field<TextBox>(page, "txtOdoEnd").Text = "125";
                // A successful save redirects back to the call's labor list.
                Call(page, "btnOK_Click", null, EventArgs.Empty);

                Assert.EndsWith("plabor.aspx?CallID=1301", r.Context.Response.RedirectLocation);
                // 09:00-12:00 gives 3 regular hours, × 80 = 240; the mileage is 125 − 100 = 25.
                Assert.Equal("1100/3/25/240", Labor(1301, "ActivityCodeID, LaborHours, Mileage, Amount"));
                // The labor total changes by 240 − 160, from 300 to 380, and travel stays 40.
                Assert.Equal("380/40", Report(1301));
            }
        }

        [Fact]
        public void LaborEditAddsAndRemovesInterruptions()
        {
            using (var r = Tech2Request("http://localhost/online/plaboredit.aspx?ID=1302&CallID=1301"))
            {
                plaboredit page = EditPage(r, 1302);
                // DetailID 0 selects the empty "+" row, where a new interruption is typed.
                DataListCommandEventArgs add = InterruptionClick(page, 0);
                ((DropDownList)add.Item.FindControl("ddlInterruptCode")).SelectedValue = "1301";
                ((TextBox)add.Item.FindControl("txtDescription")).Text = "Lunch";
                ((TextBox)add.Item.FindControl("txtMinutes")).Text = "30";
                // The 30 minutes are stored as 0.5 hours under the next DetailID, 2, beside the
                // demo interruption 1 of 0.25 hours.
                Call(page, "lstInterruptions_ItemCommand", null, add);
                Assert.Equal("1:1300:0.25,2:1301:0.5", ReadString("SELECT GROUP_CONCAT(CONCAT(DetailID, ':', InterruptCodeID, ':', Hours) ORDER BY DetailID) FROM SCQReportInterrupts WHERE ReportLaborID = 1302"));
                // The row's InterruptHours is the sum of its interruptions: 0.25 + 0.5 = 0.75.
                Assert.Equal("0.75", Labor(1302, "InterruptHours"));

                // Clicking "X" on detail 1 removes it, which leaves only detail 2 and 0.5 hours.
                Call(page, "lstInterruptions_ItemCommand", null, InterruptionClick(page, 1));
                Assert.Equal("2", ReadString("SELECT GROUP_CONCAT(DetailID) FROM SCQReportInterrupts WHERE ReportLaborID = 1302"));
                Assert.Equal("0.5", Labor(1302, "InterruptHours"));
            }
        }

        [Fact]
        public void LaborEditDeletesTheRecord()
        {
            using (var r = Tech2Request("http://localhost/online/plaboredit.aspx?ID=1302&CallID=1301"))
            {
                plaboredit page = EditPage(r, 1302);
                Field<CheckBox>(page, "chkDelete").Checked = true;
                // With the delete box checked, OK removes the row instead of saving it.
                Call(page, "btnOK_Click", null, EventArgs.Empty);

                // The labor row is gone, so the read finds nothing and the test expects an empty
                // string.
                Assert.Equal("", Labor(1302, "ReportLaborID"));
                Assert.Equal("0", ReadString("SELECT COUNT(*) FROM SCQReportInterrupts WHERE ReportLaborID = 1302"));
                // The row's interruptions go with it, and the report totals fall to 160/20.
                Assert.Equal("160/20", Report(1301));
            }
        }

        [Fact]
        public void QuickLaborAddsPhoneSupportAndTheCallRemarks()
        {
            using (var r = Tech2Request("http://localhost/online/pquicklabor.aspx?CallID=1301"))
            {
                pquicklabor page = CallPage<pquicklabor>(r);
                // _dtStart holds the start time as ticks and must be registered before it is set;
                // LoadUI runs afterwards so that it sees both the start time and the call.
                Call(page, "acquireHiddenValues", new object[] { new[] { "_dtStart" } });
                DateTime start = DateTime.Now.AddMinutes(-30);
                Call(page, "setPageHiddenValue", "_dtStart", start.Ticks.ToString());
                Call(page, "LoadUI");
                var codes = Field<DropDownList>(page, "ddlActivityCode");
                // The quick-labor page lists only the activity codes 1302 and 1303.
                Assert.Equal(new[] { "1302", "1303" }, codes.Items.Cast<ListItem>().Select(i => i.Value));
                codes.SelectedValue = "1303";
                Field<TextBox>(page, "txtRemarks").Text = "Walked the customer through the scanner settings";
                Call(page, "btnOK_Click", null, EventArgs.Empty);

                int laborID = NewestLabor(1301);
                Assert.Equal("1303/0", Labor(laborID, "ActivityCodeID, TravelHours"));
                // The start time lies 30 minutes in the past, so ActualHours is about 0.5; the
                // range allows for the seconds the test takes to run.
                Assert.InRange(double.Parse(Labor(laborID, "ActualHours"), CultureInfo.InvariantCulture), 0.49, 0.51);
                // The remarks typed on the page go into the call's Notes.
                Assert.Equal("Walked the customer through the scanner settings", ReadString("SELECT Notes FROM SCCalls WHERE CallID = 1301"));
                Assert.EndsWith("calldetails/#/1301", r.Context.Response.RedirectLocation);
            }
        }

        // ---- the rules the jobs rest on -------------------------------------------------------

        /// <summary>
        /// Dispatching while dispatched to another call answers 409 ALREADY_DISPATCHED; a second
        /// dispatch to a call with the technician's labor needs AdvancedLaborOptions.ReDispatch.
        /// </summary>
        [Theory]
        [InlineData(true, "1", HttpStatusCode.Conflict, "ALREADY_DISPATCHED")]
        [InlineData(false, "0", HttpStatusCode.Forbidden, "INSUFFICIENT_RIGHTS")]
        public void DispatchIsRefused(bool dispatchedElsewhere, string reDispatch, HttpStatusCode status, string reason)
        {
            using (var r = Tech2Request())
            {
                var calls = r.Controller<CallsController>();
                // Option 47's ReDispatch setting decides whether tech2 may dispatch again to call
                // 1301, where it already has labor row 1301.
                SetGlobalFeatureOption(47, "ReDispatch", reDispatch);
                if (dispatchedElsewhere)
                    Dispatch(calls, 1302, At(3, 8));
                // Either way a dispatch to call 1301 is refused: with ReDispatch on, because tech2
                // holds call 1302; with it off and tech2 free, because tech2 already has labor on
                // call 1301.
                var refusal = Refusal(() => calls.Dispatch(1301, new CallsController.TimeAndOdometer { Time = At(3, 9) }));

                Assert.Equal(status, refusal.Response.StatusCode);
                Assert.Equal(reason, refusal.Response.ReasonPhrase);
                // The refusal leaves SCDispatches as it was: 1302 in the first case, and no row in
                // the second, which the read returns as an empty string.
                Assert.Equal(dispatchedElsewhere ? "1302" : "", ReadString("SELECT GROUP_CONCAT(CallID) FROM SCDispatches WHERE TechnicianID = 3"));
            }
        }

        [Fact]
        public void ArrivalOnALaborRowThatIsNotTheDispatchedOneIsRefused()
        {
            using (var r = Tech2Request())
            {
                var calls = r.Controller<CallsController>();
                // The dispatch opens a new labor row on call 1301, so demo row 1301 is not the
                // dispatched one.
                Dispatch(calls, 1301, At(3, 8));
                var refusal = Refusal(() => calls.Arrive(1301, 1301, new CallsController.TimeAndOdometer { Time = At(3, 9) }));

                Assert.Equal(HttpStatusCode.Conflict, refusal.Response.StatusCode);
                Assert.Equal("INCORRECT_LABOR_RECORD", refusal.Response.ReasonPhrase);
                // The demo arrival of 09:00 on 2 January stays in place.
                Assert.Equal("2024-01-02 09:00", Time(1301, "ArrivalDate"));
            }
        }

        /// <summary>
        /// A second arrival or departure on the dispatched labor row needs
        /// AdvancedLaborOptions.ReArrivalAndDeparture; with it the time is replaced.
        /// </summary>
        [Theory]
        [InlineData(false, "0", "2024-01-03 08:30")]
        [InlineData(false, "1", "2024-01-03 08:40")]
        [InlineData(true, "0", "2024-01-03 10:00")]
        [InlineData(true, "1", "2024-01-03 10:10")]
        public void ArrivalOrDepartureAgainNeedsTheOption(bool depart, string option, string stored)
        {
            using (var r = Tech2Request())
            {
                var calls = r.Controller<CallsController>();
                SetGlobalFeatureOption(47, "ReArrivalAndDeparture", option);
                int laborID = Dispatch(calls, 1302, At(3, 8));
                calls.Arrive(1302, laborID, new CallsController.TimeAndOdometer { Time = At(3, 8, 30) });
                calls.Depart(1302, laborID, At(3, 10));
                Action again = depart
                    ? (Action)(() => calls.Depart(1302, laborID, At(3, 10, 10)))
                    : () => calls.Arrive(1302, laborID, new CallsController.TimeAndOdometer { Time = At(3, 8, 40) });
                // With the option on, the second call must succeed; with it off, it must fail with
                // 403.
                if (option == "1")
                    again();
                else
                    Assert.Equal(HttpStatusCode.Forbidden, Refusal(again).Response.StatusCode);

                // When refused, the first time stays (08:30 arrival, 10:00 departure); when
                // allowed, it is replaced by 08:40 or 10:10.
                Assert.Equal(stored, Time(laborID, depart ? "DepartureDate" : "ArrivalDate"));
            }
        }

        /// <summary>
        /// Undispatch before arrival needs UndispatchPreArrival, after departure
        /// UndispatchPostCompletion (off in the demo data); arrived and not departed never.
        /// </summary>
        [Theory]
        [InlineData(0, "INSUFFICIENT_RIGHTS")]
        [InlineData(1, "INCOMPATIBLE_STATUS")]
        [InlineData(2, "INSUFFICIENT_RIGHTS")]
        public void UndispatchIsRefused(int stage, string reason)
        {
            using (var r = Tech2Request())
            {
                var calls = r.Controller<CallsController>();
                // Turning off undispatch before arrival makes stage 0 refused as well; stage 2
                // relies on UndispatchPostCompletion being off in the demo data.
                SetGlobalFeatureOption(47, "UndispatchPreArrival", "0");
                int laborID = Dispatch(calls, 1302, At(3, 8));
                // Stage 0 stops after the dispatch, stage 1 after the arrival and stage 2 after
                // the departure.
                if (stage >= 1)
                    calls.Arrive(1302, laborID, new CallsController.TimeAndOdometer { Time = At(3, 8, 30) });
                if (stage >= 2)
                    calls.Depart(1302, laborID, At(3, 10));
                var refusal = Refusal(() => calls.Undispatch(1302, laborID, At(3, 11)));

                // Every stage answers 403; the reason phrase tells a missing option from an
                // arrived-but-not-departed row.
                Assert.Equal(HttpStatusCode.Forbidden, refusal.Response.StatusCode);
                Assert.Equal(reason, refusal.Response.ReasonPhrase);
                // The technician is still dispatched to call 1302 after the refusal.
                Assert.Equal("1302", ReadString("SELECT CallID FROM SCDispatches WHERE TechnicianID = 3"));
            }
        }

        [Fact]
        public void LaborRemarksWithoutTheHelpDeskAreRefused()
        {
            using (var r = Tech2Request())
            {
                HelpDesk("0");
                var refusal = Refusal(() => r.Controller<CallsController>().UpdateLaborRemarks(1301, 1301, "Not saved"));

                Assert.Equal(HttpStatusCode.Forbidden, refusal.Response.StatusCode);
                // The demo remark "Feeder cleaned" stays in place.
                Assert.Equal("Feeder cleaned", Labor(1301, "Remarks"));
            }
        }

        /// <summary>
        /// Labor hours split along the calendar: regular inside 08:00-17:00 on weekdays, overtime
        /// outside it, on Saturday and on the New Year's Day holiday; priced 80 / 120.
        /// </summary>
        [Theory]
        [InlineData(2, 16, 18, "1/1/200")]
        [InlineData(6, 10, 12, "0/2/240")]
        [InlineData(1, 10, 12, "0/2/240")]
        public void HoursSplitIntoRegularAndOvertime(int day, int arrival, int departure, string expected)
        {
            using (var r = Tech2Request())
            {
                // Every case is dispatched at 08:00 on 1 January; only the arrival and departure
                // hours are priced as labor.
                new SBL_Call().AddLabor(1301, At(1, 8), At(day, arrival), At(day, departure), 0, "", "");

                // Tuesday 16:00-18:00 gives 1 regular and 1 overtime hour: 80 + 120 = 200.
                // Saturday or the holiday, 10:00-12:00, gives 2 overtime hours: 2 × 120 = 240.
                Assert.Equal(expected, Labor(NewestLabor(1301), "LaborHours, OvertimeHours, Amount"));
            }
        }

        /// <summary>The edit page's validations: an alert, and the labor row unchanged.</summary>
        [Theory]
        [InlineData("txtDeparture", "2024-01-02 08:00")]
        [InlineData("txtOdoEnd", "90")]
        [InlineData("txtOdoStart", "-5")]
        public void LaborEditRefusesInvalidValues(string control, string value)
        {
            using (var r = Tech2Request("http://localhost/online/plaboredit.aspx?ID=1301&CallID=1301"))
            {
                plaboredit page = EditPage(r, 1301);
                // The departure is parsed from an invariant pattern, then retyped in the
                // environment's format as the page expects. The cases are a departure before the
                // 09:00 arrival, an end odometer below the begin odometer of 100, and a negative
                // begin odometer.
                Field<TextBox>(page, control).Text = control == "txtDeparture"
                    ? Globals.Environment.Format.DateTime(DateTime.ParseExact(value, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture))
                    : value;
                Call(page, "btnOK_Click", null, EventArgs.Empty);

                // The page reports the problem with a "msgbox" client script and does not
                // redirect.
                Assert.True(page.ClientScript.IsClientScriptBlockRegistered(page.GetType(), "msgbox"));
                Assert.Null(r.Context.Response.RedirectLocation);
                // Row 1301 keeps its demo values: 2 labor hours and odometers 100 to 120.
                Assert.Equal("2/100/120", Labor(1301, "LaborHours, BeginOdometer, EndOdometer"));
            }
        }
    }
}
