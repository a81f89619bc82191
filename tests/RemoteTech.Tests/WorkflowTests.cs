/*
 * Exercises the technician's call workflow on the demo company. Each test opens a TechRequest,
 * which signs in tech1 as agent 2, opens the page connection and begins a transaction that Dispose
 * rolls back. The test then calls CallsController or ProblemsAndRepairsController actions, or
 * drives the ptech and pAddAssistingTech pages through their handlers. Results are read back with
 * direct SQL on the same connection, so changes that are not yet committed are visible. Mail
 * checks count the matching messages in the local mailbox before an action and wait for a new one
 * after it. Refusals arrive as HttpResponseException, whose status and reason are checked together
 * with the rows left unchanged.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Web.Http;
using System.Web.UI;
using System.Web.UI.WebControls;
using prirorel.RemoteTechObj;
using prirorel.RemoteTechWS;
using RT.UI.Controllers;
using Xunit;
using static RemoteTech.Tests.TestDb;

namespace RemoteTech.Tests
{
    /// <summary>
    /// The technician's call workflow behind the licence check (tech1 = agent 2 on the demo
    /// company, db/51-demo-workflow.sql): creating a call, editing it, call type, serviceable
    /// entity, schedule, holds, reassignment, assists, problem and repair codes, and the rules
    /// they rest on.
    /// </summary>
    public class WorkflowTests
    {
        // Call 1101: tech1's pending call on the second customer's copier (1100), with report amounts;
        // call 1100: tech1's pending call on the copier with a material line.
        private const int Call = 1101;

        /// <summary>
        /// Runs the action and requires it to throw HttpResponseException, so any other outcome
        /// fails the test, then returns the refusal's status code.
        /// </summary>
        private static HttpStatusCode Refused(Action action) => Assert.Throws<HttpResponseException>(action).Response.StatusCode;

        /// <summary>
        /// A message matches when any of its lines starts with 'Subject: ' and ends with the given
        /// text once trailing whitespace, such as the carriage return left by splitting on
        /// newlines, is trimmed.
        /// </summary>
        private static bool HasSubject(string message, string subject) =>
            message.Split('\n').Any(line => line.StartsWith("Subject: ") && line.TrimEnd().EndsWith(subject));

        /// <summary>
        /// Counts only matching messages, so a test can take the count before it acts and then wait
        /// for the count to grow.
        /// </summary>
        private static int MailCount(string subject) => TestMail.Messages().Count(m => HasSubject(m, subject));

        /// <summary>Waits for a new message of the local SMTP server whose subject ends so (count =
        /// how many it had before) and returns the newest.</summary>
        private static string Mail(string subject, int count)
        {
            // Polls at most 50 times at 100 ms, about five seconds, until more matching messages
            // exist than before. On a timeout it still returns the newest match, or an empty
            // string when there is none.
            for (int i = 0; i < 50 && MailCount(subject) <= count; i++)
                Thread.Sleep(100);
            return TestMail.Messages().LastOrDefault(m => HasSubject(m, subject)) ?? "";
        }

        /// <summary>B4: NewCall for equipment, for an item at a location, for unknown equipment.</summary>
        [Theory]
        [InlineData("equipment", 1, 0, "", 1, 1, 1100, 1100)]
        [InlineData("item", 0, 1100, "", 0, 1100, 0, 0)]
        [InlineData("unknown", 0, 0, "Old fax", 0, 0, 0, 0)]
        public void NewCallCreatesThePendingCallAndSendsCreated(string entity, int equipmentID, int itemID, string unknown,
            int expectedEquipmentID, int expectedItemID, int expectedContractID, int expectedBillCodeID)
        {
            // The cases differ in the serviced entity. Equipment 1 brings contract and bill code
            // 1100. An item or unknown equipment leaves both at 0, and only the unknown case sets
            // CreateEquipment and keeps its description on the call.
            using (var r = new TechRequest())
            {
                var newCall = new prirorel.RemoteTechObj.Call
                {
                    CallDate = DateTime.UtcNow, EquipmentID = equipmentID, ItemID = itemID, LocationID = 2,
                    Caller = "Ann Office", Description = "New call for " + entity, CallTypeID = 1100,
                    EquipmentItemDescription = unknown, ModelNumber = "X100", SerialNumber = "FX-1", CreateEquipment = unknown != ""
                };

                // The count is taken before NewCall, so that the wait below looks only for the
                // message this call sends.
                int mails = MailCount(" Created");

                // NewCall returns the new CallID, which every query below uses.
                int id = r.Controller<CallsController>().NewCall(newCall);

                // The WHERE clause also checks that the technician, call type and location were
                // stored with the pending status.
                Assert.Equal("P", ReadString($"SELECT Status FROM SCCalls WHERE CallID = {id} AND TechnicianID = 2 AND CallTypeID = 1100 AND LocationID = 2"));
                Assert.Equal(expectedEquipmentID, ReadInt($"SELECT EquipmentID FROM SCCalls WHERE CallID = {id}"));
                Assert.Equal(expectedItemID, ReadInt($"SELECT ItemID FROM SCCalls WHERE CallID = {id}"));
                Assert.Equal(expectedContractID, ReadInt($"SELECT ContractID FROM SCCalls WHERE CallID = {id}"));
                Assert.Equal(expectedBillCodeID, ReadInt($"SELECT BillCodeID FROM SCCalls WHERE CallID = {id}"));
                Assert.Equal(unknown, ReadString($"SELECT EquipDescription FROM SCCalls WHERE CallID = {id}"));
                // Exactly one history row of event type 1 is expected for the new call.
                Assert.Equal(1, ReadInt($"SELECT COUNT(*) FROM SCCallEventHistory WHERE CallID = {id} AND EventType = 1"));
                // The call number is generated by NewCall, so the expected subject is built from
                // the stored value.
                string number = ReadString($"SELECT CallNumber FROM SCCalls WHERE CallID = {id}");
                string mail = Mail(" Created", mails);
                Assert.Contains($"Subject: Call {number} Created", mail);
                Assert.Contains("To: tom.sms@demo.example", mail);
            }
        }

        /// <summary>
        /// Creates a pending call of type 1100 at location 2, three hours back, for tests that need
        /// a call of their own rather than the seeded ones.
        /// </summary>
        private static int NewCall(TechRequest r, int equipmentID) =>
            r.Controller<CallsController>().NewCall(new prirorel.RemoteTechObj.Call
            {
                CallDate = DateTime.UtcNow.AddHours(-3), EquipmentID = equipmentID, LocationID = 2, Caller = "Bea Desk", Description = "Report row", CallTypeID = 1100
            });

        /// <summary>A new call has its report row with zero totals: the standard adjustment of
        /// customer Beta is stored on the first save, and the call is dispatched and read.</summary>
        [Fact]
        public void NewCallHasItsReportFromTheStart()
        {
            using (var r = new TechRequest())
            {
                var calls = r.Controller<CallsController>();
                // Equipment 1100 is the second customer's copier, whose standard adjustment
                // UpdateMisc is expected to store.
                int id = NewCall(r, 1100);

                // UseStandardAdjustment with an empty amount makes the save fill in the report's
                // misc description and amount, here 'Service surcharge' and 5, in the report row
                // that NewCall created.
                calls.UpdateMisc(id, new prirorel.RemoteTechObj.Call { UseStandardAdjustment = true, MiscAmount = new CurrencyAmount() });
                Assert.Equal("Service surcharge|5", ReadString($"SELECT CONCAT(MiscDescription, '|', MiscAmount) FROM SCQReports WHERE CallID = {id}"));

                // Dispatch takes a local time and an odometer reading; afterwards both the header
                // and the full call read back with the dispatched status and the misc amount of 5
                // in home currency.
                calls.Dispatch(id, new CallsController.TimeAndOdometer { Time = DateTime.Now.AddMinutes(-30), Odometer = 8800 });
                Assert.Equal("D", calls.GetHeader(id).Status);
                Assert.Equal(5m, calls.Get(id).MiscAmount.HomeAmount);
            }
        }

        /// <summary>A call whose only labor comes from the labor pages (SBL_Call.AddLabor) can be
        /// checked for closing.</summary>
        [Fact]
        public void CallWithPageLaborIsCheckedForClosing()
        {
            using (var r = new TechRequest())
            {
                // The labor row is added through SBL_Call directly, not through the controller,
                // and the call is on equipment 1.
                int id = NewCall(r, 1);
                new prirorel.ServerBLObjects.SBL_Call().AddLabor(id, DateTime.Now.AddHours(-2), DateTime.Now.AddHours(-2), DateTime.Now.AddHours(-1), 0, "", "");

                // CheckCloseStatus returns an object whose errors array is read by reflection; an
                // empty array means that nothing blocks closing.
                object status = r.Controller<CallsController>().CheckCloseStatus(id);

                Assert.Empty((string[])status.GetType().GetProperty("errors").GetValue(status));
            }
        }

        /// <summary>B5: the six edits of the call details, UpdateMisc with the standard adjustment.</summary>
        [Fact]
        public void UpdatesChangeTheCallAndItsEquipment()
        {
            using (var r = new TechRequest())
            {
                var calls = r.Controller<CallsController>();
                // A UTC value is passed in, and the database column holds local time, so the
                // assertion compares against ToLocalTime.
                var estStart = new DateTime(2027, 1, 15, 9, 30, 0, DateTimeKind.Utc);

                calls.UpdateEstStart(Call, estStart);
                // The surrounding spaces are trimmed on save, as the expected 'Noisy feeder'
                // shows.
                calls.UpdateDescription(Call, " Noisy feeder ");
                // The IP address, MAC address and location are written to equipment 1100, not to
                // the call.
                calls.UpdateIpAddress(Call, "10.0.0.15");
                calls.UpdateMacAddress(Call, "00:11:22:33:44:55");
                calls.UpdateEquipmentLocation(Call, "Mail room, left");
                // PreventativeMaintenance is stored on the report, as 1, while Notes goes to the
                // call row itself.
                prirorel.RemoteTechObj.Call updated = calls.UpdateMisc(Call, new prirorel.RemoteTechObj.Call
                {
                    UseStandardAdjustment = true, MiscAmount = new CurrencyAmount(), PreventativeMaintenance = true, Notes = "Call the office first"
                });

                Assert.Equal(estStart.ToLocalTime(), DG.DB.Connection.GetSingleDBValueDateTime($"SELECT EstStartDate FROM SCCalls WHERE CallID = {Call}"));
                Assert.Equal("Noisy feeder", ReadString($"SELECT Description FROM SCCalls WHERE CallID = {Call}"));
                Assert.Equal("10.0.0.15|00:11:22:33:44:55|Mail room, left", ReadString("SELECT CONCAT(IPAddress, '|', MACAddress, '|', Location) FROM SCEquipments WHERE EquipmentID = 1100"));
                Assert.Equal("Service surcharge|20|1", ReadString($"SELECT CONCAT(MiscDescription, '|', MiscAmount, '|', PreventativeMaintenance) FROM SCQReports WHERE CallID = {Call}"));
                Assert.Equal("Call the office first", ReadString($"SELECT Notes FROM SCCalls WHERE CallID = {Call}"));
                Assert.Equal(Call, updated.CallID);
            }
        }

        /// <summary>B6: ChangeCallType.</summary>
        [Fact]
        public void ChangeCallTypeSetsTheNewType()
        {
            using (var r = new TechRequest())
            {
                // Both the stored row and the returned call must show the new type.
                prirorel.RemoteTechObj.Call call = r.Controller<CallsController>().ChangeCallType(Call, 1100);

                Assert.Equal(1100, ReadInt($"SELECT CallTypeID FROM SCCalls WHERE CallID = {Call}"));
                Assert.Equal(1100, call.CallTypeID);
            }
        }

        /// <summary>B7: UpdateEntity with equipment (contract and bill code follow), an item at the
        /// location, unknown equipment.</summary>
        [Theory]
        [InlineData(1, 0, "", 1, 1, 1100, 1100)]
        [InlineData(0, 1100, "", 0, 1100, 0, 1)]
        [InlineData(0, 0, "Old fax", 0, 0, 0, 1)]
        public void UpdateEntityReplacesTheServicedEquipment(int equipmentID, int itemID, string unknown,
            int expectedEquipmentID, int expectedItemID, int expectedContractID, int expectedBillCodeID)
        {
            // Unlike NewCall, an item or unknown equipment here leaves bill code 1 on both the
            // call and its report, while the contract is cleared to 0.
            using (var r = new TechRequest())
            {
                r.Controller<CallsController>().UpdateEntity(Call, new prirorel.RemoteTechObj.Call
                {
                    EquipmentID = equipmentID, ItemID = itemID, LocationID = 2,
                    EquipmentItemDescription = unknown, ModelID = unknown == "" ? 0 : 1, SerialNumber = unknown == "" ? "" : "FX-1"
                });

                // COALESCE turns NULL columns into 0 or an empty string, so one joined string
                // compares all five fields at once.
                Assert.Equal($"{expectedEquipmentID}|{expectedItemID}|{expectedContractID}|{expectedBillCodeID}|{unknown}",
                    ReadString($"SELECT CONCAT(COALESCE(EquipmentID, 0), '|', COALESCE(ItemID, 0), '|', COALESCE(ContractID, 0), '|', COALESCE(BillCodeID, 0), '|', COALESCE(EquipDescription, '')) FROM SCCalls WHERE CallID = {Call}"));
                Assert.Equal(expectedBillCodeID, ReadInt($"SELECT BillCodeID FROM SCQReports WHERE CallID = {Call}"));
                // The call's address is the new location's (the Beta call was at 9 Mill Road).
                Assert.Equal("1 Main Street, Floor 2", ReadString($"SELECT AddressStreet FROM SCCalls WHERE CallID = {Call}"));
            }
        }

        /// <summary>B8: Schedule (pending → scheduled, "Scheduled" text message), Unschedule.</summary>
        [Fact]
        public void ScheduleAndUnschedule()
        {
            using (var r = new TechRequest())
            {
                var calls = r.Controller<CallsController>();
                // A UTC date is used; the stored EstStartDate is compared in local time below.
                var date = new DateTime(2027, 2, 1, 8, 0, 0, DateTimeKind.Utc);
                // 'SC2101' is the call number that the demo data gives call 1101, and the mail
                // subject carries it.
                int mails = MailCount("Call SC2101 Scheduled");

                // Scheduling moves the call from pending to 'S' and stores the date as
                // EstStartDate.
                calls.Schedule(Call, date);
                Assert.Equal("S", ReadString($"SELECT Status FROM SCCalls WHERE CallID = {Call}"));
                Assert.Equal(date.ToLocalTime(), DG.DB.Connection.GetSingleDBValueDateTime($"SELECT EstStartDate FROM SCCalls WHERE CallID = {Call}"));
                Assert.Contains("Scheduled: 2027-02-01", Mail("Call SC2101 Scheduled", mails));

                // Unscheduling returns the call to 'P'.
                calls.Unschedule(Call);
                Assert.Equal("P", ReadString($"SELECT Status FROM SCCalls WHERE CallID = {Call}"));
            }
        }

        /// <summary>B9: SetHold and ReleaseHold of the call's hold.</summary>
        [Fact]
        public void SetHoldAndReleaseHold()
        {
            using (var r = new TechRequest())
            {
                var calls = r.Controller<CallsController>();

                // Hold code 1 sets status 'H' and opens a hold row set by tech1 with no release
                // time; that row's ID is what ReleaseHold takes.
                calls.SetHold(Call, 1);
                Assert.Equal("H|1", ReadString($"SELECT CONCAT(Status, '|', OnHoldCodeID) FROM SCCalls WHERE CallID = {Call}"));
                int holdID = ReadInt($"SELECT ReportHoldID FROM SCQReportHolds WHERE CallID = {Call} AND OnHoldCodeID = 1 AND SetByUser = 'tech1' AND ReleaseTime IS NULL");
                Assert.NotEqual(0, holdID);

                calls.ReleaseHold(Call, holdID);
                Assert.Equal("P", ReadString($"SELECT Status FROM SCCalls WHERE CallID = {Call}"));
                Assert.Equal("tech1", ReadString($"SELECT ReleasedByUser FROM SCQReportHolds WHERE ReportHoldID = {holdID} AND ReleaseTime IS NOT NULL"));
                Assert.Equal(2, ReadInt($"SELECT COUNT(*) FROM SCCallEventHistory WHERE CallID = {Call} AND EventType = 7"));
            }
        }

        /// <summary>B9: a hold set while the technician is dispatched (not arrived) undispatches him.</summary>
        [Fact]
        public void SetHoldWhileDispatchedUndispatchesFirst()
        {
            using (var r = new TechRequest())
            {
                // The call is dispatched directly through SBL_Call, so that it is in 'D' before
                // the hold is set.
                new prirorel.ServerBLObjects.SBL_Call().Dispatch(Call, DateTime.Now, 2);
                Assert.Equal("D", ReadString($"SELECT Status FROM SCCalls WHERE CallID = {Call}"));

                r.Controller<CallsController>().SetHold(Call, 3);

                // No dispatch row of technician 2 is left, which shows that the hold undispatched
                // the call before setting code 3.
                Assert.Equal(0, ReadInt("SELECT COUNT(*) FROM SCDispatches WHERE TechnicianID = 2"));
                Assert.Equal("H|3", ReadString($"SELECT CONCAT(Status, '|', OnHoldCodeID) FROM SCCalls WHERE CallID = {Call}"));
            }
        }

        /// <summary>B10: ptech.aspx lists the reassignable technicians (the equipment's technician
        /// tech2 selected) and btnOK_Click reassigns the call.</summary>
        [Fact]
        public void PtechReassignsTheCall()
        {
            // The CallID in the query string is what acquireHiddenValues reads.
            using (var r = new TechRequest(url: $"http://localhost/online/ptech.aspx?CallID={Call}"))
            {
                var page = r.Page<ptech>();
                // These calls replay the page's load steps in order (read CallID, load the call,
                // build the UI, fill the technicians list), and btnOK_Click relies on all of them.
                TestWeb.Call(page, "acquireHiddenValues", (object)new[] { "CallID" });
                TestWeb.Call(page, "ReloadCall");
                TestWeb.Call(page, "LoadUI");
                TestWeb.Call(page, "LoadTechs");
                var technicians = TestWeb.Field<DropDownList>(page, "ddlTechnicians");
                // Technician 3 is preselected, and the current technician, 2, is not offered.
                Assert.Equal("3", technicians.SelectedValue);
                Assert.DoesNotContain(technicians.Items.Cast<ListItem>(), i => i.Value == "2");

                int mails = MailCount("Call SC2101 Reassigned");

                TestWeb.Call(page, "btnOK_Click", page, EventArgs.Empty);

                // No msgbox script means that no error was shown.
                Assert.False(page.ClientScript.IsClientScriptBlockRegistered(page.GetType(), "msgbox"));
                Assert.Equal(3, ReadInt($"SELECT TechnicianID FROM SCCalls WHERE CallID = {Call}"));
                Assert.Equal(1, ReadInt($"SELECT COUNT(*) FROM SCCallEventHistory WHERE CallID = {Call} AND EventType = 5"));
                // A successful reassignment redirects to the call's details view.
                Assert.EndsWith($"calldetails/#/{Call}", r.Context.Response.RedirectLocation);
                Assert.Contains("To: tina.sms@demo.example", Mail("Call SC2101 Reassigned", mails));
            }
        }

        /// <summary>The DataList row of pAddAssistingTech.aspx: hidden technician ID and check box.</summary>
        private class AssistantRow : ITemplate
        {
            /// <summary>
            /// Builds the row controls that the page's handler looks up by ID: a hidden field
            /// holding the data item's ID once the row is bound, and an unticked check box.
            /// </summary>
            public void InstantiateIn(Control container)
            {
                var id = new HiddenField { ID = "hTechnicianID" };
                // The handler runs at DataBind time, when the field's NamingContainer is the
                // DataListItem and its DataItem is still set.
                id.DataBinding += (s, e) => id.Value = DataBinder.Eval(((DataListItem)id.NamingContainer).DataItem, "ID").ToString();
                container.Controls.Add(id);
                container.Controls.Add(new CheckBox { ID = "chkAction" });
            }
        }

        /// <summary>B11: pAddAssistingTech.aspx adds the ticked technicians; RemoveAssistant removes one.</summary>
        [Fact]
        public void AssistantsAreAddedAndRemoved()
        {
            using (var r = new TechRequest(url: $"http://localhost/online/pAddAssistingTech.aspx?CallID={Call}"))
            {
                var page = r.Page<paddassistingtech>();
                var list = TestWeb.Field<DataList>(page, "lstTechnicians");
                // The template must be set before Page_Load binds the list; otherwise the items
                // have no controls to find.
                list.ItemTemplate = new AssistantRow();
                TestWeb.Call(page, "acquireHiddenValues", (object)new[] { "CallID" });
                TestWeb.Call(page, "Page_Load", page, EventArgs.Empty);
                // Single requires exactly one row for technician 3, and the count check after it
                // shows that this is the only technician offered.
                DataListItem tina = list.Items.Cast<DataListItem>().Single(i => ((HiddenField)i.FindControl("hTechnicianID")).Value == "3");
                Assert.Equal(1, list.Items.Count);
                ((CheckBox)tina.FindControl("chkAction")).Checked = true;

                // Only ticked rows are added, as assists created by tech1.
                TestWeb.Call(page, "btnAction_Click", page, EventArgs.Empty);
                Assert.Equal(1, ReadInt($"SELECT COUNT(*) FROM SCCallTechnicians WHERE CallID = {Call} AND TechnicianID = 3 AND Assist = 1 AND CreatorID = 'tech1'"));
                Assert.EndsWith($"calldetails/#/{Call}", r.Context.Response.RedirectLocation);

                prirorel.RemoteTechObj.Call call = r.Controller<CallsController>().RemoveAssistant(Call, 3);
                // The count covers every technician row of the call, so removing 3 leaves none,
                // and the returned call lists no assistants.
                Assert.Equal(0, ReadInt($"SELECT COUNT(*) FROM SCCallTechnicians WHERE CallID = {Call}"));
                Assert.Empty(call.Assistants);
            }
        }

        /// <summary>B16: problem and repair codes added and removed; a code recorded twice answers 409.</summary>
        [Fact]
        public void ProblemsAndRepairsAreAddedAndRemoved()
        {
            using (var r = new TechRequest())
            {
                // The request URL matches the controller's route for this call.
                var codes = r.Controller<ProblemsAndRepairsController>($"http://localhost/api/calls/{Call}/problemsandrepairs");

                // Problem code 1 and repair code 1 read back as JAM and CLEAN; each add returns
                // the call's full list of that kind.
                Assert.Equal(new[] { "JAM" }, codes.AddProblem(Call, 1).Select(c => c.Code));
                Assert.Equal(new[] { "CLEAN" }, codes.AddRepair(Call, 1).Select(c => c.Code));
                Assert.Equal("tech1|tech1", ReadString($"SELECT CONCAT(p.CreatorID, '|', r.CreatorID) FROM SCQReportProblemCodes p INNER JOIN SCQReportRepairCodes r ON r.CallID = p.CallID WHERE p.CallID = {Call}"));
                Assert.Single(codes.GetProblems(Call));
                Assert.Single(codes.GetRepairs(Call));
                // Adding problem 1 a second time throws with 409 Conflict and adds no row.
                Assert.Equal(HttpStatusCode.Conflict, Refused(() => codes.AddProblem(Call, 1)));

                // Each remove returns the remaining list, which is empty once the only code is
                // gone.
                Assert.Empty(codes.RemoveProblem(Call, 1));
                Assert.Empty(codes.RemoveRepair(Call, 1));
            }
        }

        /// <summary>A right switched off answers 403 and changes nothing.</summary>
        [Theory]
        [InlineData(3, "Enabled", "NewCall")]
        [InlineData(26, "Enabled", "NewCallUnknown")]
        [InlineData(24, "Enabled", "UpdateDescription")]
        [InlineData(52, "Enabled", "ChangeCallType")]
        [InlineData(13, "Enabled", "UpdateEntity")]
        [InlineData(41, "EditAssistants", "RemoveAssistant")]
        public void RightSwitchedOffAnswers403(int feature, string option, string action)
        {
            using (var r = new TechRequest())
            {
                // A technician row with the value '0' overrides the global option for agent 2
                // only, and the transaction removes it at Dispose.
                SetTechnicianFeatureOption(2, feature, option, "0");
                var calls = r.Controller<CallsController>();
                int before = ReadInt("SELECT COUNT(*) FROM SCCalls");
                // Each case maps to one controller call guarded by the switched-off option; the
                // job is built first and is run only inside Refused.
                Action job = null;
                switch (action)
                {
                    case "NewCall": job = () => calls.NewCall(new prirorel.RemoteTechObj.Call { CallDate = DateTime.UtcNow, EquipmentID = 1 }); break;
                    case "NewCallUnknown": job = () => calls.NewCall(new prirorel.RemoteTechObj.Call { CallDate = DateTime.UtcNow, LocationID = 2, EquipmentItemDescription = "Old fax" }); break;
                    case "UpdateDescription": job = () => calls.UpdateDescription(Call, "Changed"); break;
                    case "ChangeCallType": job = () => calls.ChangeCallType(Call, 1100); break;
                    case "UpdateEntity": job = () => calls.UpdateEntity(Call, new prirorel.RemoteTechObj.Call { EquipmentID = 1 }); break;
                    case "RemoveAssistant": job = () => calls.RemoveAssistant(Call, 3); break;
                }

                Assert.Equal(HttpStatusCode.Forbidden, Refused(job));
                // The call count, and call 1101's description, type and equipment, are compared
                // with their seeded values to show that nothing was written.
                Assert.Equal(before, ReadInt("SELECT COUNT(*) FROM SCCalls"));
                Assert.Equal("Second copier noisy|1|1100", ReadString($"SELECT CONCAT(Description, '|', CallTypeID, '|', EquipmentID) FROM SCCalls WHERE CallID = {Call}"));
            }
        }

        /// <summary>A call in the wrong status answers 403 INVALID_STATE: scheduling a scheduled call
        /// (2), unscheduling a pending one, editing a call on hold.</summary>
        [Theory]
        [InlineData("Schedule", 2, "S")]
        [InlineData("Unschedule", Call, "P")]
        [InlineData("UpdateDescription", Call, "H")]
        public void WrongStatusAnswersInvalidState(string action, int callID, string status)
        {
            using (var r = new TechRequest())
            {
                // The status is forced directly (call 2 to 'S', call 1101 to 'P' or 'H'), so each
                // action meets a state it rejects.
                DG.DB.Connection.Execute($"UPDATE SCCalls SET Status = '{status}' WHERE CallID = {callID}");
                var calls = r.Controller<CallsController>();
                Action job = null;
                switch (action)
                {
                    case "Schedule": job = () => calls.Schedule(callID, DateTime.UtcNow); break;
                    case "Unschedule": job = () => calls.Unschedule(callID); break;
                    case "UpdateDescription": job = () => calls.UpdateDescription(callID, "Changed"); break;
                }

                var refusal = Assert.Throws<HttpResponseException>(job).Response;
                Assert.Equal(HttpStatusCode.Forbidden, refusal.StatusCode);
                // Here the reason phrase, not the body, carries INVALID_STATE.
                Assert.Equal("INVALID_STATE", refusal.ReasonPhrase);
                Assert.Equal(status, ReadString($"SELECT Status FROM SCCalls WHERE CallID = {callID}"));
            }
        }

        /// <summary>A hold code that technicians may set but not release (MGR) cannot be released; one
        /// they may not set (BADSYNCH) cannot be set.</summary>
        [Fact]
        public void HoldCodeTheTechnicianMayNotReleaseIsRefused()
        {
            using (var r = new TechRequest())
            {
                var calls = r.Controller<CallsController>();
                // Hold code 4 is refused when it is set; code 1100 can be set but is refused when
                // it is released.
                Assert.Equal(HttpStatusCode.Forbidden, Refused(() => calls.SetHold(Call, 4)));
                calls.SetHold(Call, 1100);

                // ReleaseHold is called without a hold ID, and this refusal carries its reason in
                // the response body rather than in the reason phrase.
                var refusal = Assert.Throws<HttpResponseException>(() => calls.ReleaseHold(Call)).Response;

                Assert.Equal(HttpStatusCode.Forbidden, refusal.StatusCode);
                Assert.Equal("THE_SELECTED_HOLD_CANNOT_BE_RELEASED", refusal.Content.ReadAsStringAsync().Result);
                // The hold stays in place, with the status and code unchanged.
                Assert.Equal("H|1100", ReadString($"SELECT CONCAT(Status, '|', OnHoldCodeID) FROM SCCalls WHERE CallID = {Call}"));
            }
        }

        /// <summary>Reassigning a call that has materials is refused: ptech's btnOK_Click shows the
        /// error and the call keeps its technician.</summary>
        [Fact]
        public void ReassigningACallWithMaterialsIsRefused()
        {
            // Call 1100 has a material line, which is what makes the reassignment fail.
            using (var r = new TechRequest(url: "http://localhost/online/ptech.aspx?CallID=1100"))
            {
                var page = r.Page<ptech>();
                TestWeb.Call(page, "acquireHiddenValues", (object)new[] { "CallID" });
                TestWeb.Call(page, "ReloadCall");
                TestWeb.Call(page, "LoadUI");
                TestWeb.Call(page, "LoadTechs");
                // The selection is set after LoadTechs, so that it replaces whatever the list
                // preselected.
                TestWeb.Field<DropDownList>(page, "ddlTechnicians").SelectedValue = "3";

                TestWeb.Call(page, "btnOK_Click", page, EventArgs.Empty);

                Assert.True(page.ClientScript.IsClientScriptBlockRegistered(page.GetType(), "msgbox"));
                // The call keeps technician 2, there is no redirect, and no event history row is
                // written for call 1100.
                Assert.Equal(2, ReadInt("SELECT TechnicianID FROM SCCalls WHERE CallID = 1100"));
                Assert.Null(r.Context.Response.RedirectLocation);
                Assert.Equal(0, ReadInt("SELECT COUNT(*) FROM SCCallEventHistory WHERE CallID = 1100"));
            }
        }
    }
}
