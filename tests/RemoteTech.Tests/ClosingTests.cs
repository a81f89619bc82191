/*
 * Exercises the call-closing web API controllers inside a test request and checks what they leave
 * behind through SQL reads, the attachment files written to disk and the captured mail. A static
 * constructor copies the summary template under the test application folder before any test runs.
 * Request gives each test a TechRequest whose worker request lets path mapping resolve. Info
 * assembles the CompleteInfo that Complete receives. PdfText, MailPdf and NewMessages pull text
 * and PDFs back out of stored files and received messages. Tests that write attachment files
 * delete them in finally blocks, because the files stay on disk after the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using System.Web.Http;
using prirorel.RemoteTechObj;
using prirorel.RemoteTechWS;
using prirorel.ServerBLObjects;
using RT.UI.Controllers;
using Xunit;
using static RemoteTech.Tests.TestDb;
using DB = DG.DB.Connection;

namespace RemoteTech.Tests
{
    // Closing a call on the demo company: meter readings, the can-close check, Complete in
    // its three modes with the summary PDF, its attachment and e-mail, and e-mailing the summary.
    // Demo rows: db/52-demo-closing.sql (copier EQ1200, calls 1200-1202 of tech1).
    public class ClosingTests
    {
        /// <summary>
        /// Default SignatureImage handed to Info; the missing-signature test passes null instead to
        /// provoke the refusal, and the historical resend also passes null.
        /// </summary>
        const string Signature = "data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==";

        /// <summary>
        /// Runs before the first test of the class touches it, so every Complete call finds
        /// CallSummary.xslt; the overwrite flag on File.Copy lets a rerun replace a copy left by an
        /// earlier run.
        /// </summary>
        static ClosingTests()
        {
            // The summary's template is read under the web root the requests run in.
            string root = Path.Combine(TestWeb.ApplicationFolder, "config", "xsl");
            // CreateDirectory does nothing when the folder already exists, so repeated runs don't
            // fail here.
            Directory.CreateDirectory(root);
            File.Copy(Path.Combine(TestWeb.WebRoot(), "config", "xsl", "CallSummary.xslt"), Path.Combine(root, "CallSummary.xslt"), true);
        }

        // tech1's request, with a worker request so that MapPath("~") finds the web root of the tests
        // (where the summary's template was copied).
        static TechRequest Request()
        {
            var r = new TechRequest();
            // worker_request is a private field of HttpRequest, so it is set by reflection; the
            // SimpleWorkerRequest sends its output to a StringWriter that nothing reads.
            typeof(HttpRequest).GetField("worker_request", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(r.Context.Request, new SimpleWorkerRequest("", "", new StringWriter()));
            return r;
        }

        /// <summary>
        /// Mode "" is the plain close, "inc" the incomplete close and "historical" the resend;
        /// emails becomes AddressesToEmail, an empty list when none are passed, and
        /// IncompleteMaterials and ErrorsToSkip start empty so tests can Add to them.
        /// </summary>
        static CompleteInfo Info(string mode = "", string signature = Signature, params string[] emails) => new CompleteInfo
        {
            Mode = mode,
            SignatureImage = signature,
            SignatureName = "Ann Office",
            SignatureTime = new DateTime(2026, 12, 14, 9, 30, 0, DateTimeKind.Utc),
            AddressesToEmail = emails.ToList(),
            IncompleteMaterials = new List<CallMaterialInfo>(),
            ErrorsToSkip = new List<string>()
        };

        // The attachments folder of the demo company (DBFileSettings.LocationPath), made when missing.
        static void AttachmentsFolder() => Directory.CreateDirectory(SBL_Utils.GetAttachmentFileSettings().Path);

        // Deletes the files of the call's attachments (their rows go with the test's transaction).
        static void DeleteAttachmentFiles(int callID)
        {
            // FullPath is turned into forward slashes before File.Delete, the same conversion the
            // tests use wherever they read an attachment file.
            foreach (Attachment a in SBL_Utils.GetLinkedAttachments(callID, LinkTypes.ServiceCalls))
                File.Delete(a.FullPath.Replace('\\', '/'));
        }

        // The text lines of a PDF the Fonet stand-in wrote.
        static string PdfText(byte[] pdf) =>
            string.Join("\n", Regex.Matches(Encoding.GetEncoding(1252).GetString(pdf), @"\((.*)\) Tj").Cast<Match>().Select(m => m.Groups[1].Value));

        // The messages received since `before` whose text names the call.
        static List<string> NewMessages(int before, string callNumber) =>
            TestMail.Messages().Skip(before).Where(m => m.Contains(callNumber)).ToList();

        // The PDF attached to a received message.
        static byte[] MailPdf(string message)
        {
            // Finds the first MIME part whose Content-Disposition is attachment, skips its other
            // header lines up to the blank line, and captures the base64 body that follows.
            Match m = Regex.Match(message, @"Content-Disposition: attachment[^\n]*\n(?:[^\n]+\n)*?\r?\n(?<data>[A-Za-z0-9+/=\r\n]+)", RegexOptions.IgnoreCase);
            // The captured body spans several lines, and their breaks are removed before decoding;
            // with no attachment the group is empty and the result is an empty array, which then
            // fails the callers' comparisons.
            return Convert.FromBase64String(m.Groups["data"].Value.Replace("\r", "").Replace("\n", ""));
        }

        // A list of CheckCloseStatus's answer ({errors, warnings}).
        static string[] List(object status, string name) => (string[])status.GetType().GetProperty(name).GetValue(status);

        /// <summary>
        /// Assert.Throws fails the test when the action throws nothing or an exception of another
        /// exact type; otherwise it returns the exception so its response can be inspected.
        /// </summary>
        static HttpResponseException Refused(Action action) => Assert.Throws<HttpResponseException>(action);

        [Fact]
        public void Meters_ListOneAndSave_CopiesTheReadingIntoTheReport()
        {
            using (var r = Request())
            {
                var meters = r.Controller<MetersController>();
                // Call 1202's copier has meters 1200 and 1201, listed in that order.
                CallMeter[] list = meters.Get(1202);
                Assert.Equal(new[] { 1200, 1201 }, list.Select(m => m.MeterID));
                Assert.True(list[0].Delete);    // no reading yet

                list[0].MeterDisplay = 15500;
                list[0].Remarks = "Counter read";
                // Cleared before posting, since the listing marks the unread meter with Delete.
                list[0].Delete = false;
                // The bulk Post returns the call's meters after saving, so Single picks meter 1200
                // out of the answer.
                CallMeter[] saved = meters.Post(1202, new[] { list[0] });
                Assert.Equal(15500, saved.Single(m => m.MeterID == 1200).MeterDisplay);

                // The single-meter overload takes the call and meter IDs and returns that meter as
                // saved; the earlier reading of meter 1200 must still read back afterwards.
                CallMeter colour = meters.Post(1202, 1201, new CallMeter { MeterID = 1201, MeterDisplay = 4100, Remarks = "" });
                Assert.Equal(4100, colour.MeterDisplay);
                Assert.Equal(15500, meters.Get(1202, 1200).MeterDisplay);

                Assert.Equal("15500|Counter read", ReadString("SELECT CONCAT(Display, '|', Remarks) FROM SCQReportMeterReadings WHERE CallID = 1202 AND MeterID = 1200"));
                // The call's report row takes the reading as both its display and actual value:
                // 15500|15500.
                Assert.Equal("15500|15500", ReadString("SELECT CONCAT(MeterDisplay, '|', MeterActual) FROM SCQReports WHERE CallID = 1202"));
            }
        }

        [Fact]
        public void Meters_ReadingBelowTheLastOnASequentialMeter_IsRefusedWith409()
        {
            using (var r = Request())
            {
                // 14000 is below the meter's previous reading, so the controller answers 409 with
                // the reason phrase APPLICATION_ERROR and a body naming the meter and the value.
                var ex = Refused(() => r.Controller<MetersController>().Post(1202, 1200, new CallMeter { MeterID = 1200, MeterDisplay = 14000, Remarks = "" }));
                Assert.Equal(HttpStatusCode.Conflict, ex.Response.StatusCode);
                Assert.Equal("APPLICATION_ERROR", ex.Response.ReasonPhrase);
                Assert.Contains("BW 14000 is less than the previous meter", ex.Response.Content.ReadAsStringAsync().Result);
                // An empty result shows that no reading was stored for the call.
                Assert.Equal("", ReadString("SELECT Display FROM SCQReportMeterReadings WHERE CallID = 1202"));
            }
        }

        [Fact]
        public void CheckCloseStatus_ReadCallWithFinishedLabor_HasNoErrors()
        {
            using (var r = Request())
            {
                // The answer's errors and warnings are read through reflection by List, as string
                // arrays.
                object status = r.Controller<CallsController>().CheckCloseStatus(1200);
                Assert.Empty(List(status, "errors"));
                Assert.Empty(List(status, "warnings"));
            }
        }

        // Call 1202 lacks the reading its required meter needs on service calls; on a call type
        // whose readings may be bypassed (1100) the same call may be closed, with a warning.
        [Theory]
        [InlineData(1, "errors", "Required meter readings are missing and can not be bypassed")]
        [InlineData(1100, "warnings", "REQUIRED_METER_READINGS_ARE_BEING_BYPASSED_ON_THIS_CALL")]
        public void CheckCloseStatus_RequiredMeterMissing_IsAnErrorUnlessTheCallTypeBypassesIt(int callTypeID, string list, string message)
        {
            using (var r = Request())
            {
                DB.Execute("UPDATE SCCalls SET CallTypeID = " + callTypeID + " WHERE CallID = 1202");
                object status = r.Controller<CallsController>().CheckCloseStatus(1202);
                string[] errors = List(status, "errors"), warnings = List(status, "warnings");
                // StartsWith is used because the message may carry more text after this prefix.
                Assert.Contains((list == "errors" ? errors : warnings), s => s.StartsWith(message));
                // In the bypass case the warning must come alone: no error may block the close.
                if (list == "warnings") Assert.Empty(errors);
            }
        }

        [Fact]
        public void Complete_WithSignature_ClosesAttachesAndEmailsTheSummary()
        {
            // Counting the messages first lets NewMessages look only at mail sent during this
            // test.
            int before = TestMail.Messages().Count;
            using (var r = Request())
                try
                {
                    // Complete writes the summary PDF into the attachments folder, so the folder
                    // must exist beforehand.
                    AttachmentsFolder();
                    // A plain close with a signature and one address: the answer's only key is
                    // Call, meaning no summary step reported an error.
                    Dictionary<string, object> result = r.Controller<CallsController>().Complete(1200, Info("", Signature, "ann@acme.example"));
                    Assert.Equal(new[] { "Call" }, result.Keys);
                    Assert.Equal("OKB", ((Call)result["Call"]).Status.Trim());
                    // In CONCAT the test CloseDate IS NOT NULL renders as 1, so OKB|1 means the
                    // status changed and a close date was set.
                    Assert.Equal("OKB|1", ReadString("SELECT CONCAT(Status, '|', CloseDate IS NOT NULL) FROM SCCalls WHERE CallID = 1200"));

                    // Single: exactly one attachment, the summary, is linked to the call.
                    Attachment summary = SBL_Utils.GetLinkedAttachments(1200, LinkTypes.ServiceCalls).Single();
                    Assert.Equal("SC1200.pdf", summary.FileName);
                    string text = PdfText(File.ReadAllBytes(summary.FullPath.Replace('\\', '/')));
                    Assert.Contains("Service call summary SC1200", text);
                    Assert.Contains("Meter readings: Black and white pages: 15420", text);
                    Assert.Contains("Materials: CLEAN-KIT x 1", text);
                    Assert.Contains("Signed by Ann Office", text);

                    string message = NewMessages(before, "SC1200").Single();
                    Assert.Contains("Subject: Service call SC1200: summary", message);
                    Assert.Contains("To: ann@acme.example", message);
                    // The mailed PDF must hold the same text lines as the file attached to the
                    // call.
                    Assert.Equal(text, PdfText(MailPdf(message)));
                    Assert.Equal("2", ReadString("SELECT COUNT(*) FROM SCCallEventHistory WHERE CallID = 1200"));
                }
                finally
                {
                    // Removes the written PDF whatever the outcome, because the file stays on disk
                    // after the test.
                    DeleteAttachmentFiles(1200);
                }
        }

        [Fact]
        public void Complete_Incomplete_LeavesAFollowUpCallWaitingForItsParts()
        {
            using (var r = Request())
                try
                {
                    // Incomplete mode takes a code, remarks and a list of materials still needed.
                    CompleteInfo info = Info("inc", Signature);
                    info.IncompleteCodeID = 1000;
                    info.IncompleteRemarks = "Feed roller worn";
                    info.IncompleteMaterials.Add(new CallMaterialInfo { ItemID = 3, Item = "ROLLER-X", Quantity = 1, DeliveryMethodID = 1, Notes = "" });
                    Dictionary<string, object> result = r.Controller<CallsController>().Complete(1201, info);

                    // Even the incomplete close leaves the original call at OKB.
                    Assert.Equal("OKB", ((Call)result["Call"]).Status.Trim());
                    Assert.Equal("1000|Feed roller worn", ReadString("SELECT CONCAT(IncompleteCodeID, '|', IncompleteDescription) FROM SCQReports WHERE CallID = 1201"));
                    // The follow-up call is found by its RescheduledCallID pointing back at 1201.
                    string followUp = ReadString("SELECT CallID FROM SCCalls WHERE RescheduledCallID = 1201");
                    // Its number is the original's with -1 appended, its status H with hold code
                    // 2, and its description starts with the incomplete remarks.
                    Assert.Equal("SC1201-1|H|2|Feed roller worn - Feeder noise", ReadString("SELECT CONCAT(CallNumber, '|', Status, '|', OnHoldCodeID, '|', Description) FROM SCCalls WHERE CallID = " + followUp));
                    // The needed material is carried onto the follow-up's report materials: item
                    // 3, quantity 1, usage status 2.
                    Assert.Equal("3|1|2", ReadString("SELECT CONCAT(ItemID, '|', Quantity, '|', UsageStatusID) FROM SCQReportMaterials WHERE CallID = " + followUp));
                }
                finally
                {
                    DeleteAttachmentFiles(1201);
                }
        }

        [Fact]
        public void Complete_Historical_ResendsTheAttachedSummary()
        {
            int before = TestMail.Messages().Count;
            using (var r = Request())
                try
                {
                    AttachmentsFolder();
                    var calls = r.Controller<CallsController>();
                    // A plain close with no address first creates the attachment that the
                    // historical mode resends, and mails nothing.
                    calls.Complete(1200, Info("", Signature));
                    string file = SBL_Utils.GetLinkedAttachments(1200, LinkTypes.ServiceCalls).Single().FullPath.Replace('\\', '/');

                    // Historical mode is accepted without a signature and answers only Call.
                    Dictionary<string, object> result = calls.Complete(1200, Info("historical", null, "office@acme.example"));
                    Assert.Equal(new[] { "Call" }, result.Keys);
                    // Single confirms that only the resend was mailed during the test.
                    string message = NewMessages(before, "SC1200").Single();
                    Assert.Contains("To: office@acme.example", message);
                    // The mailed PDF is byte for byte the file already attached to the call.
                    Assert.Equal(File.ReadAllBytes(file), MailPdf(message));
                }
                finally
                {
                    DeleteAttachmentFiles(1200);
                }
        }

        [Fact]
        public void SendServiceCallSummary_EmailsThePdf()
        {
            int before = TestMail.Messages().Count;
            using (var r = Request())
            {
                // Mails call 1202's summary to one address directly, outside Complete.
                r.Controller<CallsController>().SendServiceCallSummary(1202, "ann@acme.example");
                string message = NewMessages(before, "SC1202").Single();
                Assert.Contains("Subject: Service call SC1202: summary", message);
                Assert.Contains("Service call summary SC1202", PdfText(MailPdf(message)));
            }
        }

        [Fact]
        public void Complete_RequiredSignatureMissing_IsRefusedWith409()
        {
            using (var r = Request())
            {
                // A plain close with a null signature is refused before anything changes.
                var ex = Refused(() => r.Controller<CallsController>().Complete(1200, Info("", null)));
                Assert.Equal(HttpStatusCode.Conflict, ex.Response.StatusCode);
                // The refusal's body is the message key itself.
                Assert.Equal("A_SIGNATURE_IS_REQUIRED", ex.Response.Content.ReadAsStringAsync().Result);
                // The status remains P, as it was before the attempt.
                Assert.Equal("P", ReadString("SELECT Status FROM SCCalls WHERE CallID = 1200"));
            }
        }

        // Each summary step that fails (the template missing, the address refused, the attachments
        // folder missing) answers its error and leaves the call open, unless the client skips that
        // error: then the call is closed without the summary's attachment and the skip is recorded.
        [Theory]
        [InlineData("GenerateSummary", false, "P")]
        [InlineData("GenerateSummary", true, "OKB")]
        [InlineData("SendSummaryToCustomer", false, "P")]
        [InlineData("SendSummaryToCustomer", true, "OKB")]
        [InlineData("AttachToCall", false, "P")]
        [InlineData("AttachToCall", true, "OKB")]
        public void Complete_SummaryStepFails_AnswersTheErrorUnlessSkipped(string error, bool skip, string status)
        {
            // The GenerateSummary case moves this file away, and the finally block moves it back.
            string template = Path.Combine(TestWeb.ApplicationFolder, "config", "xsl", "CallSummary.xslt");
            using (var r = Request())
                try
                {
                    AttachmentsFolder();
                    // The text "not an address" makes the mail step fail; the other cases use a
                    // valid address.
                    CompleteInfo info = Info("", Signature, error == "SendSummaryToCustomer" ? "not an address" : "ann@acme.example");
                    if (error == "GenerateSummary") File.Move(template, template + ".away");
                    // The setting lives in the database, so unlike the template file it needs no
                    // restore in finally.
                    if (error == "AttachToCall") DB.Execute("UPDATE DBFileSettings SET LocationPath = '/nonexistent/remotetech-attachments'");
                    // Naming the failing step in ErrorsToSkip asks Complete to close anyway.
                    if (skip) info.ErrorsToSkip.Add(error);

                    Dictionary<string, object> result = r.Controller<CallsController>().Complete(1200, info);
                    // The step's key is in the answer except when GenerateSummary is skipped; for
                    // example, a skipped AttachToCall answers both AttachToCall and Call, while a
                    // skipped GenerateSummary answers only Call.
                    Assert.Equal(!(skip && error == "GenerateSummary"), result.ContainsKey(error));
                    // Call appears only when the close went through, which is exactly the skipped
                    // cases.
                    Assert.Equal(skip, result.ContainsKey("Call"));
                    Assert.Equal(status, ReadString("SELECT Status FROM SCCalls WHERE CallID = 1200").Trim());
                    // No summary attachment exists in any case, whether the close failed or the
                    // failing step was skipped.
                    Assert.Empty(SBL_Utils.GetLinkedAttachments(1200, LinkTypes.ServiceCalls));
                    // Event type 18 carries the skip note; without a skip an empty string is
                    // expected.
                    Assert.Equal(skip ? "Skipping completion error: " + error : "", ReadString("SELECT AdditionalNote FROM SCCallEventHistory WHERE CallID = 1200 AND EventType = 18"));
                }
                finally
                {
                    // Restores the template only when it was moved, so later tests still find it.
                    if (File.Exists(template + ".away")) File.Move(template + ".away", template);
                }
        }
    }
}
