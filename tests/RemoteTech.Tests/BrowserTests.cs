/*
 * Drives the running site over HTTP the way a browser does. One HttpClient with a cookie container
 * carries the sign-in session across page and Web API requests. Redirects are not followed, so
 * each test can check the 302 and its Location. Send stores every response body in _page, and
 * PostBack and TextBox read from that last page, so a test must GET a form before posting it back
 * or reading its boxes. SignInAsAdmin is the common first step for the sign-out, API, call-details
 * and e-mail settings tests.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace RemoteTech.Tests
{
    /// <summary>
    /// The running site (run-tests.sh starts it on RT_WEB_PORT) as a browser uses it, with the
    /// session cookie of a sign-in: Web API requests share the pages' session.
    /// </summary>
    public class BrowserTests
    {
        /// <summary>
        /// RT_WEB_PORT names the port the site listens on; when it is unset, 8080 is used.
        /// </summary>
        private static readonly string Site = "http://127.0.0.1:" + (System.Environment.GetEnvironmentVariable("RT_WEB_PORT") ?? "8080");

        /// <summary>
        /// With AllowAutoRedirect off, a sign-in or a refused page returns its 302 and Location as
        /// sent. The CookieContainer keeps the session cookie for the later requests of the same
        /// test instance. xUnit makes a new instance for each test, so each test starts signed out.
        /// </summary>
        private readonly HttpClient _browser = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false })
        {
            BaseAddress = new System.Uri(Site)
        };

        /// <summary>
        /// Body of the last response. PostBack and TextBox parse it, so it must be the page whose
        /// form is being posted or read.
        /// </summary>
        private string _page = "";

        private HttpResponseMessage Send(HttpMethod method, string url, HttpContent content = null)
        {
            // .Result blocks until the response and its body are read, which keeps the tests
            // synchronous and each _page complete.
            HttpResponseMessage response = _browser.SendAsync(new HttpRequestMessage(method, url) { Content = content }).Result;
            _page = response.Content.ReadAsStringAsync().Result;
            return response;
        }

        /// <summary>Posts the form of the page last read back to it, with these fields changed.</summary>
        private HttpResponseMessage PostBack(string url, params (string Name, string Value)[] fields)
        {
            // Gathers every hidden input of the last page, with its HTML-decoded value, because a
            // WebForms postback expects them back. The pattern needs the attribute order type,
            // name, id, value. ToDictionary throws if two hidden inputs share a name.
            var form = Regex.Matches(_page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\"").Cast<Match>()
                .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
            // The given fields overwrite or add to the hidden ones. For example, setting
            // __EVENTTARGET to trvFeatures makes the post act as a click on that tree.
            foreach (var field in fields)
                form[field.Name] = field.Value;
            return Send(HttpMethod.Post, url, new FormUrlEncodedContent(form));
        }

        /// <summary>
        /// Reads the value of the text input with this id, and value must come before id in the
        /// tag. With no value attribute the optional group does not match and the result is empty.
        /// </summary>
        private string TextBox(string id) =>
            WebUtility.HtmlDecode(Regex.Match(_page, "<input type=\"text\" (?:value=\"([^\"]*)\" )?[^>]*id=\"" + id + "\"").Groups[1].Value);

        private void SignInAsAdmin()
        {
            // The GET puts the sign-in form's hidden fields in _page for PostBack.
            Send(HttpMethod.Get, "/plogin.aspx");
            // A successful sign-in answers with a redirect to the admin page instead of showing
            // the form again.
            HttpResponseMessage response = PostBack("/plogin.aspx", ("txtUserName", "admin"), ("txtPassword", "demo"), ("txtCompany", TestDb.Company), ("_TZ", "0"), ("btnLogin", "Login"));
            Assert.EndsWith("/online/AdminPage.aspx", response.Headers.Location.OriginalString);
        }

        [Fact]
        public void AdminSignsOutThroughTheApi()
        {
            SignInAsAdmin();
            Assert.Equal(HttpStatusCode.OK, Send(HttpMethod.Get, "/online/AdminPage.aspx").StatusCode);

            // The response is not checked; the GET that follows shows whether the session ended.
            Send(HttpMethod.Post, "/api/account/logout", new StringContent(""));

            HttpResponseMessage response = Send(HttpMethod.Get, "/online/AdminPage.aspx");
            // A 302 to the sign-in page with a returnUrl shows the cookie no longer signs anyone
            // in.
            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            Assert.StartsWith("/plogin.aspx?returnUrl=", response.Headers.Location.OriginalString);
        }

        /// <summary>
        /// RtApiController's constructor answers a missing session with 401 and the licence
        /// refusal (admin is not exempt on technician routes) with 500 and its message.
        /// </summary>
        [Fact]
        public void ApiAnswersWhatItsConstructorCarries()
        {
            // A fresh instance has no cookie yet, so this request has no session.
            Assert.Equal(HttpStatusCode.Unauthorized, Send(HttpMethod.Get, "/api/calls").StatusCode);

            SignInAsAdmin();
            Assert.Equal(HttpStatusCode.InternalServerError, Send(HttpMethod.Get, "/api/calls").StatusCode);
            Assert.Contains("license key is invalid", _page);
        }

        [Fact]
        public void HomeServesTheCallDetailsPage()
        {
            Assert.Equal(HttpStatusCode.OK, Send(HttpMethod.Get, "/Home/CallDetails").StatusCode);
            Assert.Contains("calldetails/#/", _page);
        }

        [Fact]
        public void EmailSettingsAreSavedAndTheTestMessageArrives()
        {
            SignInAsAdmin();
            Send(HttpMethod.Get, "/online/FeatureConfig.aspx");
            // Finds the tree node whose link text ends in emailsettings and takes its postback
            // argument. The page writes the quotes of __doPostBack as &#39;, so the pattern
            // matches them encoded.
            string node = Regex.Match(_page, "__doPostBack\\(&#39;trvFeatures&#39;,&#39;([^&]+)&#39;\\)\"[^>]*>[^<]*emailsettings<", RegexOptions.IgnoreCase).Groups[1].Value;
            // Posting the node as event target selects it, and the answer shows the e-mail
            // settings boxes.
            PostBack("/online/FeatureConfig.aspx", ("__EVENTTARGET", "trvFeatures"), ("__EVENTARGUMENT", node));
            // Keeps the current values; from is written back at the end of the test.
            string server = TextBox("txtSmtpServer"), port = TextBox("txtSmtpPort"), from = TextBox("txtFromAddress");
            Assert.Equal("127.0.0.1", server);

            // Save posts the same server and port with a new sender. Reading the box from the
            // answer shows the value was kept.
            PostBack("/online/FeatureConfig.aspx", ("txtSmtpServer", server), ("txtSmtpPort", port), ("txtFromAddress", "office@demo.example"), ("btnSaveEmailSettings", "Save"));
            Assert.Equal("office@demo.example", TextBox("txtFromAddress"));

            // Count taken before the test send, so only a newer message proves delivery.
            int received = TestMail.Messages().Count;
            PostBack("/online/FeatureConfig.aspx", ("txtSmtpServer", server), ("txtSmtpPort", port), ("txtFromAddress", "office@demo.example"),
                ("txtToAddress", "admin@demo.example"), ("btnTestSettings", "Test"));
            List<string> messages = TestMail.Messages();
            // The page body is the failure text, so any error the page reported is shown.
            Assert.True(messages.Count > received, _page);
            Assert.Contains("From: office@demo.example", messages.Last());
            Assert.Contains("To: admin@demo.example", messages.Last());

            // Puts the original sender back so later runs see the demo settings.
            PostBack("/online/FeatureConfig.aspx", ("txtSmtpServer", server), ("txtSmtpPort", port), ("txtFromAddress", from), ("btnSaveEmailSettings", "Save"));
        }
    }
}
