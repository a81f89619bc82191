/*
 * Drives the technician time-card pages in process against the demo company's rows, then checks
 * both the page controls and the database tables the handlers write. A static constructor looks up
 * the day IDs and dates of card 1700 once, and each test builds those IDs into the page's query
 * string. Each test opens a request and builds the page with Open. It then runs Page_Load, sets
 * the inputs a user would set and calls the handler by name. Afterwards it asserts on bound rows,
 * labels, the redirect target or SQL counts. Some tests open a second request or a second page to
 * see the state that the first one left.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DG.DB;
using prirorel.RemoteTechWS;
using prirorel.ServerBLObjects;
using WebControls.Controls;
using Xunit;
using Xunit.Abstractions;
using static RemoteTech.Tests.TestDb;
using static RemoteTech.Tests.TestWeb;

namespace RemoteTech.Tests
{
    /// <summary>
    /// The time-card jobs of tech1 on the demo company (db/57-demo-timecards.sql): card
    /// 1700 on the current month (a Monday with overlapping entries, the Tuesday after it with a
    /// gap at 12:00-13:00), card 1701 on a past week (complete), pay period 1700 (next month)
    /// without a card. Each page job runs its handlers with the page's own inputs.
    /// </summary>
    public class TimeCardTests
    {
        private readonly ITestOutputHelper output;

        public TimeCardTests(ITestOutputHelper output) { this.output = output; }

        /// <summary>
        /// Base address of the online pages; each request appends the page name and the query
        /// string that the page's handlers read (tcid, dayid, entryid and so on).
        /// </summary>
        private const string Online = "http://localhost/online/";

        // The days of card 1700 with overlapping entries (entry 1700's), with a gap (entry 1702's)
        // and today, as the demo rows have them.
        private static readonly int ConflictDayID, GapDayID, TodayDayID;
        private static readonly DateTime ConflictDay, GapDay;

        /// <summary>
        /// Runs once, before any test, on its own connection that is closed in finally, so the
        /// lookups never hold the connection the tests use.
        /// </summary>
        static TimeCardTests()
        {
            TestDb.OpenCompanyDatabase();
            try
            {
                // Template filled with the column to return and a temp-entry ID; the join finds
                // the day row of the card and date that entry belongs to, so the days are located
                // through known entries rather than fixed DayIDs.
                string day = "SELECT d.{0} FROM PRTimeCardTempEntries e JOIN PRTimecardDays d ON d.TimecardID = e.TimeCardID AND d.Day = e.Day WHERE e.TempEntryID = {1}";
                ConflictDayID = Connection.GetSingleDBValueNZInt(string.Format(day, "DayID", 1700));
                GapDayID = Connection.GetSingleDBValueNZInt(string.Format(day, "DayID", 1702));
                // The dates are read back from the found DayIDs; ShowGaps uses GapDay to build its
                // dispatch time and the PDF test uses ConflictDay to find the printed day heading.
                ConflictDay = Connection.GetSingleDBValueNZDateTime("Day", "PRTimecardDays", "DayID = " + ConflictDayID);
                GapDay = Connection.GetSingleDBValueNZDateTime("Day", "PRTimecardDays", "DayID = " + GapDayID);
                // Today's day row of card 1700, matched on CURDATE(), which the main-page entry
                // test opens.
                TodayDayID = Connection.GetSingleDBValueNZInt("SELECT DayID FROM PRTimecardDays WHERE TimecardID = 1700 AND Day = CURDATE()");
            }
            finally
            {
                Connection.CloseConnection();
            }
        }

        /// <summary>The page of the request, its time pickers placed on it (they register a script with it).</summary>
        private static T Open<T>(TechRequest r) where T : Page, new()
        {
            T page = r.Page<T>();
            // Only non-public instance fields are scanned, which is where the page's control
            // fields live; a field whose value is null or not a ThreePartTimePicker fails the
            // pattern and is left alone.
            foreach (var field in typeof(T).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
                if (field.GetValue(page) is Control c && c is ThreePartTimePicker)
                    c.Page = page;
            return page;
        }

        /// <summary>
        /// Page_Load gets the page itself as sender and empty event args, as an ordinary load
        /// would.
        /// </summary>
        private static void Load(Page page) => Call(page, "Page_Load", page, EventArgs.Empty);

        /// <summary>
        /// Handlers are reached by name through Call, so an exception thrown inside one reaches the
        /// test wrapped in TargetInvocationException.
        /// </summary>
        private static void Click(Page page, string handler) => Call(page, handler, page, EventArgs.Empty);

        /// <summary>A handler run as the host runs it: Response.End (Redirect(url, true)) aborts the
        /// request's thread, whose abort ends here.</summary>
        private static void ClickAsHosted(Page page, string handler)
        {
            // The Begin/End pair brackets the handler, and End runs in finally so it is reached
            // even when the handler throws something other than a thread abort, which still
            // propagates.
            Call(HttpContext.Current, "BeginTimeoutPossible");
            try { Click(page, handler); }
            catch (System.Reflection.TargetInvocationException e) when (e.InnerException is System.Threading.ThreadAbortException) { System.Threading.Thread.ResetAbort(); }
            finally { Call(HttpContext.Current, "EndTimeoutPossible"); }
        }

        /// <summary>
        /// The list's bound data is cast to a DataTable, so the assertions read the rows the page
        /// bound rather than rendered markup.
        /// </summary>
        private static DataTable Rows(pListControl list) => (DataTable)list.Data;

        /// <summary>
        /// The Location the handler set on the current context's response; tests compare only its
        /// end, because the part before the page name is not fixed.
        /// </summary>
        private static string RedirectLocation => HttpContext.Current.Response.RedirectLocation;

        /// <summary>
        /// A message box counts as shown when a client script block with the key msgbox is
        /// registered for the page's type.
        /// </summary>
        private static bool HasMessage(Page page) => page.ClientScript.IsClientScriptBlockRegistered(page.GetType(), "msgbox");

        [Fact]
        public void TimeSummaryListsTheOpenCardsOfTheTechnician()
        {
            using (var r = new TechRequest(url: Online + "ptimesummary.aspx"))
            {
                var page = Open<ptimesummary>(r);
                Load(page);

                DataTable cards = Rows(Field<pListControl>(page, "lstTimeCards"));
                // The order is part of the expectation: the past-week card 1701 is listed before
                // the current card 1700.
                Assert.Equal(new[] { 1701, 1700 }, cards.Rows.Cast<DataRow>().Select(x => (int)x["TimeCardID"]));
                Assert.All(cards.Rows.Cast<DataRow>(), x => Assert.Equal("OPEN", x["Status"]));
                output.WriteLine(string.Join("; ", cards.Rows.Cast<DataRow>().Select(x => x["TimeCardID"] + " " + x["Description"] + " " + x["Status"])));
            }
        }

        [Fact]
        public void CreatePayPeriodOffersTheOpenPeriodWithoutACardAndCreatesIt()
        {
            using (var r = new TechRequest(url: Online + "pcreatepayperiod.aspx"))
            {
                var page = Open<pcreatepayperiod>(r);
                Field<Label>(page, "lblNoneAvailable").Visible = false;     // as the markup has it
                Load(page);
                var ddl = Field<DropDownList>(page, "ddlPayPeriod");
                // Only pay period 1700 is offered, because it is the one open period without a
                // card for this technician.
                Assert.Equal(new[] { "1700" }, ddl.Items.Cast<ListItem>().Select(i => i.Value));
                Assert.False(Field<Label>(page, "lblNoneAvailable").Visible);
                Assert.True(Field<Button>(page, "btnOK").Enabled);

                ddl.SelectedValue = "1700";
                // The OK handler creates the card for the selected period and redirects to the
                // time summary; the queries that follow find the new card by agent 2 and period
                // 1700.
                Click(page, "btnOK_Click");

                Assert.EndsWith("ptimesummary.aspx", RedirectLocation);
                int card = ReadInt("SELECT TimeCardID FROM PRPayPeriodTimecards WHERE AgentID = 2 AND PayPeriodID = 1700 AND Status = 'Open'");
                Assert.NotEqual(0, card);
                // A card gets one day row per day of the period's month. For example, if today
                // falls in January, the period is February, so the count is 28 or 29.
                int days = DateTime.DaysInMonth(DateTime.Today.AddMonths(1).Year, DateTime.Today.AddMonths(1).Month);
                Assert.Equal(days, ReadInt("SELECT COUNT(*) FROM PRTimecardDays WHERE TimecardID = " + card));
                output.WriteLine($"card {card}, {days} days");

                // Now no open period is left without a card.
                var again = Open<pcreatepayperiod>(r);
                Field<Label>(again, "lblNoneAvailable").Visible = false;
                Load(again);
                Assert.Empty(Field<DropDownList>(again, "ddlPayPeriod").Items);
                Assert.True(Field<Label>(again, "lblNoneAvailable").Visible);
                Assert.False(Field<Button>(again, "btnOK").Enabled);
            }
        }

        [Fact]
        public void TimeCardSummaryShowsTheDaysAndSubmitsACompleteCard()
        {
            using (var r = new TechRequest(url: Online + "ptimecardsummary.aspx?tcid=1701"))
            {
                var page = Open<ptimecardsummary>(r);
                Load(page);

                DataTable days = Rows(Field<pListControl>(page, "lstTimecardSummary"));
                // Card 1701 covers a week, so it has seven day rows, five of them workdays.
                Assert.Equal(7, days.Rows.Count);
                DataRow[] workdays = days.Rows.Cast<DataRow>().Where(x => (bool)x["IsWorkDay"]).ToArray();
                Assert.Equal(5, workdays.Length);
                Assert.All(workdays, x => Assert.Equal(8.5, (double)x["PaidHours"]));
                Assert.All(workdays, x => Assert.Equal("8:00 AM - 5:00 PM", x["BusinessHoursString"]));
                Assert.True(Field<Button>(page, "btnSubmit").Visible);
                Assert.True(Field<Button>(page, "btnSubmit").Enabled);
                output.WriteLine(Field<Label>(page, "lblFromDate").Text + " - " + Field<Label>(page, "lblToDate").Text + " " + Field<Label>(page, "lblStatus").Text);

                // Card 1701 has no gaps or conflicts, so submitting it goes through: the message
                // box is registered, rows are written to PRTimeCards for the card, and the
                // pay-period card moves to Submitted.
                Click(page, "btnSubmit_Click");

                Assert.True(HasMessage(page));
                Assert.Equal(15, ReadInt("SELECT COUNT(*) FROM PRTimeCards WHERE PayPeriodTimecardID = 1701 AND EmployeeID = 2"));
                Assert.Equal(1, ReadInt("SELECT COUNT(*) FROM PRPayPeriodTimecards WHERE TimeCardID = 1701 AND Status = 'Submitted'"));
            }
        }

        [Fact]
        public void TimeCardDayShowsEntriesAndGapAndQuickAddFillsIt()
        {
            using (var r = new TechRequest(url: Online + $"ptimecardday.aspx?dayid={GapDayID}&tcid=1700"))
            {
                var page = Open<ptimecardday>(r);
                Load(page);

                DataTable entries = Rows(Field<pListControl>(page, "lstTimeList"));
                // The gap row is computed by the page between the two stored entries; it is not a
                // row of PRTimeCardTempEntries.
                Assert.Equal(new[] { "8:00 AM-12:00 PM False", "12:00 PM-1:00 PM True", "1:00 PM-5:00 PM False" },
                    entries.Rows.Cast<DataRow>().Select(x => x["TimeInString"] + "-" + x["TimeOutString"] + " " + x["IsGap"]));
                Assert.Equal(RT.Localization.Strings.ONE_MISSING_ENTRY, Field<Label>(page, "lblNotes").Text);
                var codes = Field<DropDownList>(page, "ddlActivityCode");
                Assert.Contains(codes.Items.Cast<ListItem>(), i => i.Value == "1700");

                // The pickers are set to exactly the 12:00-13:00 gap, and Validate runs before the
                // click because the handler is called directly, without a postback to validate the
                // page.
                Field<ThreePartTimePicker>(page, "tpStart").Time = new TimeSpan(12, 0, 0);
                Field<ThreePartTimePicker>(page, "tpEnd").Time = new TimeSpan(13, 0, 0);
                codes.SelectedValue = "1701";
                page.Validate();
                Click(page, "btnQuickAdd_Click");

                // The new entry is found by day, activity code and times; TIME() drops the date
                // part, so only the clock times are compared.
                Assert.Equal(1, ReadInt($"SELECT COUNT(*) FROM PRTimeCardTempEntries e JOIN PRTimecardDays d ON d.TimecardID = e.TimeCardID AND d.Day = e.Day WHERE d.DayID = {GapDayID} AND e.ActivityCodeID = 1701 AND TIME(e.TimeIn) = '12:00' AND TIME(e.TimeOut) = '13:00'"));
                Assert.Equal(0, ReadInt($"SELECT Gaps FROM PRTimecardDays WHERE DayID = {GapDayID}"));
                Assert.Equal("", Field<Label>(page, "lblNotes").Text);
                // After the fill, the two four-hour entries add up to 8.00 paid hours, and the
                // added hour under code 1701 is shown as 1.00 unpaid.
                Assert.Equal("8.00", Field<Label>(page, "lblPaid").Text);
                Assert.Equal("1.00", Field<Label>(page, "lblUnpaid").Text);
            }
        }

        [Fact]
        public void TimeCardDayEntryAddsEditsAndDeletesEntries()
        {
            using (var r = new TechRequest(url: Online + $"ptimecarddayentry.aspx?entryid=1702&dayid={GapDayID}&tcid=1700"))
            {
                // Edit: the morning entry now runs until 13:00, with the car's odometer.
                var page = Open<ptimecarddayentry>(r);
                Load(page);
                Assert.Equal("Parts order", Field<TextBox>(page, "txtDescription").Text);
                Assert.Equal("1700", Field<DropDownList>(page, "ddlActivityCode").SelectedValue);
                Field<ThreePartTimePicker>(page, "tpEnd").Time = new TimeSpan(13, 0, 0);
                Field<TextBox>(page, "beginOdometer").Text = "1012";
                Field<TextBox>(page, "endOdometer").Text = "1030";
                // A sales rep and a customer number are also set; the database check expects the
                // number C0001 to be stored as CustomerID 1.
                Field<DropDownList>(page, "ddlSalesRep").SelectedValue = "2";
                Field<TextBox>(page, "txtCustomerNumber").Text = "C0001";
                page.Validate();
                Click(page, "btnAdd_Click");

                // After saving, the page redirects back to the day page of the same dayid and
                // tcid.
                Assert.EndsWith($"ptimecardday.aspx?dayid={GapDayID}&tcid=1700", RedirectLocation);
                Assert.Equal(1, ReadInt("SELECT COUNT(*) FROM PRTimeCardTempEntries WHERE TempEntryID = 1702 AND TIME(TimeOut) = '13:00' AND BeginOdometer = 1012 AND EndOdometer = 1030 AND SalesRepID = 2 AND CustomerID = 1"));
                // With the morning entry now running to 13:00, it meets the 13:00 afternoon entry,
                // so the day has no gap left.
                Assert.Equal(0, ReadInt($"SELECT Gaps FROM PRTimecardDays WHERE DayID = {GapDayID}"));

            }

            // Delete: the afternoon entry goes, and the afternoon is a gap again.
            using (var r = new TechRequest(url: Online + $"ptimecarddayentry.aspx?entryid=1703&dayid={GapDayID}&tcid=1700"))
            {
                var page = Open<ptimecarddayentry>(r);
                Load(page);
                // Deleting goes through the same save handler as adding and editing; the checked
                // box makes it remove the entry.
                Field<CheckBox>(page, "chkDelete").Checked = true;
                page.Validate();
                Click(page, "btnAdd_Click");

                Assert.EndsWith($"ptimecardday.aspx?dayid={GapDayID}&tcid=1700", RedirectLocation);
                Assert.Equal(0, ReadInt("SELECT COUNT(*) FROM PRTimeCardTempEntries WHERE TempEntryID = 1703"));
                Assert.Equal(1, ReadInt($"SELECT Gaps FROM PRTimecardDays WHERE DayID = {GapDayID}"));
            }
        }

        [Fact]
        public void EntryFromTheMainPageWhileDispatchedEndsTheCallLabor()
        {
            // entryid=0 opens a new entry, and Main=true marks it as opened from the main page,
            // which is what ties it to the call the technician is dispatched to.
            using (var r = new TechRequest(url: Online + $"ptimecarddayentry.aspx?entryid=0&dayid={TodayDayID}&tcid=1700&Main=true"))
            {
                // tech1 is dispatched to call 1 a minute ago (RT_DispatchCall), then opens a time
                // entry from the main page: the start is now, the start odometer his last one.
                DateTime now = DateTime.Now;
                // The dispatch time is now cut to the minute, less one minute. For example, at
                // 10:07:42 it is 10:06, so the dispatch lies just before the start that the page
                // proposes.
                DateTime dispatched = now.Date.AddHours(now.Hour).AddMinutes(now.Minute - 1);
                new SBL_Call().Dispatch(1, dispatched, 2);
                var page = Open<ptimecarddayentry>(r);
                Load(page);
                TimeSpan start = Field<ThreePartTimePicker>(page, "tpStart").Time;
                Assert.Equal(new TimeSpan(now.Hour, now.Minute, 0), start);
                // The expected start odometer comes from the same business-layer call the page
                // uses, formatted with "0.#" the way the text box shows it.
                string odometer = SBL_TimeCard.LoadLastOdometerForTech(2).ToString("0.#");
                Assert.Equal(odometer, Field<TextBox>(page, "beginOdometer").Text);
                Field<DropDownList>(page, "ddlActivityCode").SelectedValue = "1700";
                page.Validate();
                Click(page, "btnAdd_Click");

                // TimeOut is compared with the bare date, that is midnight of today, so the query
                // finds an entry that was started but not yet ended.
                int entry = ReadInt($"SELECT TempEntryID FROM PRTimeCardTempEntries WHERE TimeCardID = 1700 AND Day = '{DateTime.Today:yyyy-MM-dd}' AND ActivityCodeID = 1700 AND BeginOdometer = {odometer} AND TimeIn = '{DateTime.Today.Add(start):yyyy-MM-dd HH:mm}' AND TimeOut = '{DateTime.Today:yyyy-MM-dd}'");
                Assert.NotEqual(0, entry);
                // The save sends the technician to the calls page with the new entry's ID.
                Assert.EndsWith($"pcalls.aspx?TimeEntryID={entry}&RoundTrip=true", RedirectLocation);
                // RT_ArriveCall, RT_DepartCall at the entry's start and RT_UndispatchCall.
                Assert.Equal(0, ReadInt("SELECT COUNT(*) FROM SCDispatches WHERE TechnicianID = 2"));
                // The labor row's arrival is the entry's start, and its departure equals its
                // arrival.
                Assert.Equal(1, ReadInt($"SELECT COUNT(*) FROM SCQReportLabors WHERE CallID = 1 AND TechnicianID = 2 AND ArrivalDate = '{DateTime.Today.Add(start):yyyy-MM-dd HH:mm}' AND DepartureDate = ArrivalDate"));
                output.WriteLine($"entry {entry} from {start}");
            }
        }

        /// <summary>The text lines of the PDF the Fonet stand-in writes ("(text) Tj" per line).</summary>
        private static string[] PdfText(MemoryStream pdf)
        {
            // The bytes are read as code page 1252; the regex's dot does not cross line ends, so
            // each match is the text of one "Tj" line.
            string raw = Encoding.GetEncoding(1252).GetString(pdf.ToArray());
            return Regex.Matches(raw, @"\((.*)\) Tj").Cast<Match>()
                .Select(m => m.Groups[1].Value.Replace("\\(", "(").Replace("\\)", ")").Replace("\\\\", "\\")).ToArray();
        }

        [Fact]
        public void TimeCardSummaryPreviewRendersTheTimeSheetPdf()
        {
            using (var r = new TechRequest(url: Online + "pTimeCardSummaryPreview.aspx?TCID=1700"))
            {
                // What pTimeCardSummaryPreview's Page_Load calls, with TCID and the site's folder.
                string procedure = Globals.Configuration.GetOption(Globals.Constants.RTFeatures.PrintActivitiesTimesheet, "SQLProcedure");
                Assert.Equal("RT_PrintActivitiesTimesheet", procedure);
                MemoryStream pdf;
                // The card ID is taken from the request's TCID parameter, the way the page reads
                // it, and the PDF stream comes back through the out parameter.
                string name = SBL_Utils.GetTimeSummaryPdf(procedure, int.Parse(r.Context.Request.QueryString["TCID"]), TestWeb.WebRoot(), out pdf);

                Assert.Equal("TechName", name);
                // Only the first eight bytes are decoded, which is enough to check the PDF header.
                Assert.StartsWith("%PDF-1.4", Encoding.ASCII.GetString(pdf.ToArray(), 0, 8));
                string[] lines = PdfText(pdf);
                output.WriteLine(string.Join("\n", lines));
                Assert.Contains("Technician: T001 - Tom Tech", lines);
                Assert.Contains("Status: Open", lines);
                // The day heading is the weekday plus the date in the user culture's short format,
                // followed by the day's conflict count.
                Assert.Contains(lines, l => l.StartsWith("Monday " + ConflictDay.ToString("d", Globals.Environment.UserCulture)) && l.Contains("conflicts 1"));
                Assert.Contains(lines, l => l.Contains("8:00 AM - 12:30 PM") && l.Contains("OFFICE") && l.Contains("Reports and mail"));
                Assert.Contains(lines, l => l.Contains("LUNCH") && l.Contains("0.50 h unpaid"));
                Assert.Contains(lines, l => l.Contains("TRAVEL") && l.Contains("(odometer 1000 - 1012)"));
            }
        }

        [Fact]
        public void ShowGapsFillsTheGapBeforeTheDispatchAndDispatches()
        {
            // The dispatch is set to 12:30 on the gap day, inside the 12:00-13:00 gap, so the part
            // of the gap before it is 30 minutes. That value fills the message, and the pickers
            // are set to 12:00-12:30.
            DateTime dispatch = GapDay.AddHours(12).AddMinutes(30);
            // The dispatch time travels in the query string as DateTime ticks.
            using (var r = new TechRequest(url: Online + "pshowgaps.aspx?CallID=1&dt=" + dispatch.Ticks))
            {
                var page = Open<pshowgaps>(r);
                // DGPDAPage_Call.OnLoad takes the call from the query string.
                Call(page, "acquireHiddenValues", new object[] { new[] { "CallID" } });
                Load(page);

                Assert.Equal(string.Format(RT.Localization.Strings.A_GAP_OF__MINUTES_EXISTS_FOR_THE_CURRENT_PAY_PERIOD_DAY_CHOOSE, 30), Field<Label>(page, "lblMessage1").Text);
                Assert.Equal(new TimeSpan(12, 0, 0), Field<ThreePartTimePicker>(page, "tpStart").Time);
                Assert.Equal(new TimeSpan(12, 30, 0), Field<ThreePartTimePicker>(page, "tpEnd").Time);
                Assert.True(Field<Button>(page, "btnCancel").Visible);

                Field<DropDownList>(page, "ddlActivityCode").SelectedValue = "1700";
                Field<TextBox>(page, "txtDescription").Text = "Phone calls";
                // Run through ClickAsHosted because this handler ends the response with its
                // redirect, which aborts the thread.
                ClickAsHosted(page, "btnUpdate_Click");

                Assert.Equal(1, ReadInt($"SELECT COUNT(*) FROM PRTimeCardTempEntries e JOIN PRTimecardDays d ON d.TimecardID = e.TimeCardID AND d.Day = e.Day WHERE d.DayID = {GapDayID} AND e.Description = 'Phone calls' AND TIME(e.TimeIn) = '12:00' AND TIME(e.TimeOut) = '12:30'"));
                Assert.Equal(1, ReadInt("SELECT COUNT(*) FROM SCDispatches WHERE TechnicianID = 2 AND CallID = 1"));
                // After the gap is filled, the call is dispatched and the browser is sent to the
                // call's odometer step for the start.
                Assert.EndsWith("calldetails/#/odo/1?t=start", RedirectLocation);

                // No gap is left before the dispatch time: the page goes back to the call.
                var again = Open<pshowgaps>(r);
                Call(again, "acquireHiddenValues", new object[] { new[] { "CallID" } });
                Load(again);
                Assert.EndsWith("calldetails/#/1", RedirectLocation);
            }
        }
            // Rules --------------------------------------------------------------------------------

        [Fact]
        public void SubmitIsRefusedWhileADayHasAGap()
        {
            using (var r = new TechRequest(url: Online + "ptimecardsummary.aspx?tcid=1700"))
            {
                var page = Open<ptimecardsummary>(r);
                Load(page);
                // Single throws unless exactly one summary row has the gap day's ID.
                DataRow gapDay = Rows(Field<pListControl>(page, "lstTimecardSummary")).Rows.Cast<DataRow>().Single(x => (int)x["DayID"] == GapDayID);
                Assert.Equal(RT.Localization.Strings.ONE_MISSING_ENTRY, gapDay["Notes"]);
                Assert.True(Field<Button>(page, "btnSubmit").Visible);
                // The submit button stays visible but is disabled while a day has a missing entry.
                Assert.False(Field<Button>(page, "btnSubmit").Enabled);

                // What the button would run refuses the card and writes nothing.
                Assert.False(new SBL_TimeCard().SubmitTimeCard(1700));
                Assert.Equal(0, ReadInt("SELECT COUNT(*) FROM PRTimeCards WHERE PayPeriodTimecardID = 1700"));
                Assert.Equal(1, ReadInt("SELECT COUNT(*) FROM PRPayPeriodTimecards WHERE TimeCardID = 1700 AND Status = 'Open'"));
            }
        }

        [Fact]
        public void OverlappingEntriesAreShownAsAConflict()
        {
            using (var r = new TechRequest(url: Online + $"ptimecardday.aspx?dayid={ConflictDayID}&tcid=1700"))
            {
                var page = Open<ptimecardday>(r);
                Load(page);

                DataTable entries = Rows(Field<pListControl>(page, "lstTimeList"));
                // Entry 1700 (8:00-12:30) and the 12:00-17:00 entry overlap. The page adds a
                // 12:00-12:30 row for the overlap, marked as the conflict, between them.
                Assert.Equal(new[] { "8:00 AM-12:30 PM False", "12:00 PM-12:30 PM True", "12:00 PM-5:00 PM False" },
                    entries.Rows.Cast<DataRow>().Select(x => x["TimeInString"] + "-" + x["TimeOutString"] + " " + x["IsConflict"]));
                Assert.Equal(RT.Localization.Strings.ONE_UNRESOLVED_CONFLICT, Field<Label>(page, "lblNotes").Text);
                Assert.Equal(1, ReadInt($"SELECT Conflicts FROM PRTimecardDays WHERE DayID = {ConflictDayID}"));
            }

            // The morning entry moved to the evening overlaps nothing; the morning is a gap.
            using (var r = new TechRequest(url: Online + $"ptimecarddayentry.aspx?entryid=1700&dayid={ConflictDayID}&tcid=1700"))
            {
                var page = Open<ptimecarddayentry>(r);
                Load(page);
                // Moving entry 1700 to 17:00-18:00 ends the overlap, but it empties 8:00-12:00;
                // new odometer values are also entered for the changed trip.
                Field<ThreePartTimePicker>(page, "tpStart").Time = new TimeSpan(17, 0, 0);
                Field<ThreePartTimePicker>(page, "tpEnd").Time = new TimeSpan(18, 0, 0);
                Field<TextBox>(page, "beginOdometer").Text = "1040";
                Field<TextBox>(page, "endOdometer").Text = "1050";
                page.Validate();
                Click(page, "btnAdd_Click");

                // The conflict and gap counts are read in one query as "Conflicts|Gaps", so "0|1"
                // means no conflict and one gap.
                Assert.Equal("0|1", ReadString($"SELECT CONCAT(Conflicts, '|', Gaps) FROM PRTimecardDays WHERE DayID = {ConflictDayID}"));
            }
        }

        /// <summary>
        /// Quick add of ptimecardday with an end before the start: its validator fails and the
        /// handler refuses the entry.
        /// </summary>
        [Fact]
        public void QuickAddOfAnEntryThatEndsBeforeItStartsIsRefused()
        {
            using (var r = new TechRequest(url: Online + $"ptimecardday.aspx?dayid={GapDayID}&tcid=1700"))
            {
                var page = Open<ptimecardday>(r);
                Load(page);
                Field<ThreePartTimePicker>(page, "tpStart").Time = new TimeSpan(13, 0, 0);
                Field<ThreePartTimePicker>(page, "tpEnd").Time = new TimeSpan(12, 0, 0);
                Field<DropDownList>(page, "ddlActivityCode").SelectedValue = "1700";
                // Fresh validation arguments start as valid, so IsValid turning false shows that
                // ServerValidateDates itself refused 13:00-12:00.
                var args = new ServerValidateEventArgs("", true);
                Call(page, "ServerValidateDates", page, args);
                Assert.False(args.IsValid);

                // Validate runs before the click so the handler sees the page as invalid; it shows
                // a message instead of saving.
                page.Validate();
                Click(page, "btnQuickAdd_Click");

                Assert.True(HasMessage(page));
                // The gap day still holds only its two stored entries; the gap row the page shows
                // is not stored.
                Assert.Equal(2, ReadInt("SELECT COUNT(*) FROM PRTimeCardTempEntries WHERE TimeCardID = 1700 AND Day = (SELECT Day FROM PRTimecardDays WHERE DayID = " + GapDayID + ")"));
            }
        }

        /// <summary>
        /// A new entry on ptimecarddayentry that breaks a rule of SaveData is refused with the
        /// rule's message and nothing is saved: an end before the start, no activity code (the
        /// codes that need a customer, a description or a sales rep are not offered), no
        /// odometers while odometers are on.
        /// </summary>
        [Theory]
        [InlineData(13, 12, "1700", "1012", "1020", "START_TIME_CANNOT_BE_LATER_THAN_END_TIME")]
        [InlineData(12, 13, "0", "1012", "1020", "ACTIVITY_CODE_IS_REQUIRED")]
        [InlineData(12, 13, "1700", "", "", "ODOMETER_REQUIRED")]
        public void NewEntryBreakingARuleIsRefused(int startHour, int endHour, string code, string beginOdometer, string endOdometer, string message)
        {
            // entryid=0 opens a blank entry on the gap day, so every row of the theory starts from
            // the same empty form.
            using (var r = new TechRequest(url: Online + $"ptimecarddayentry.aspx?entryid=0&dayid={GapDayID}&tcid=1700"))
            {
                var page = Open<ptimecarddayentry>(r);
                Load(page);
                var codes = Field<DropDownList>(page, "ddlActivityCode");
                Assert.Contains(codes.Items.Cast<ListItem>(), i => i.Value == "1700");
                // VISIT (1702) needs a customer, TRAINING (1703) a description, SALES (1704) a
                // sales rep: the page offers none of them.
                Assert.DoesNotContain(codes.Items.Cast<ListItem>(), i => i.Value == "1702" || i.Value == "1703" || i.Value == "1704");
                // The full list of codes still includes 1702 with RequireCustomer set, so its
                // absence from the drop-down comes from the page's filtering and not from missing
                // data.
                new SBL_TimeCard().LoadActivityCodes(out ArrayList all, false, true);
                Assert.Contains(all.Cast<ActivityCode>(), c => c.ActivityCodeID == 1702 && c.RequireCustomer);

                Field<ThreePartTimePicker>(page, "tpStart").Time = new TimeSpan(startHour, 0, 0);
                Field<ThreePartTimePicker>(page, "tpEnd").Time = new TimeSpan(endHour, 0, 0);
                // The value "0" chooses no activity code, which is the case the
                // ACTIVITY_CODE_IS_REQUIRED row checks.
                codes.SelectedValue = code;
                Field<TextBox>(page, "beginOdometer").Text = beginOdometer;
                Field<TextBox>(page, "endOdometer").Text = endOdometer;
                // What btnAdd_Click runs (it shows the message in an alert).
                var refused = Assert.Throws<System.Reflection.TargetInvocationException>(() => Call(page, "SaveData"));
                // The message name in the theory row is looked up in the resource strings, so the
                // check holds whatever the current culture's wording is.
                Assert.Equal(RT.Localization.Strings.ResourceManager.GetString(message), refused.InnerException.Message);
                // After each refusal the gap day still has its two entries, so nothing was saved.
                Assert.Equal(2, ReadInt("SELECT COUNT(*) FROM PRTimeCardTempEntries WHERE TimeCardID = 1700 AND Day = (SELECT Day FROM PRTimecardDays WHERE DayID = " + GapDayID + ")"));
            }
        }
    }
}
