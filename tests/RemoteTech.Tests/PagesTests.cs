using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace RemoteTech.Tests
{
    /// <summary>
    /// Every page of online/ compiles in the running site (run-tests.sh starts it with start.sh on
    /// RT_WEB_PORT): a GET without a session answers the sign-in redirect of the missing session
    /// or of the licence check, never an error page.
    /// </summary>
    public class PagesTests
    {
        private static readonly string Site = "http://127.0.0.1:" + (System.Environment.GetEnvironmentVariable("RT_WEB_PORT") ?? "8080");

        private static string OnlineFolder() => Path.Combine(TestWeb.WebRoot(), "online");

        public static IEnumerable<object[]> Pages() =>
            Directory.GetFiles(OnlineFolder(), "*.aspx").Select(f => new object[] { Path.GetFileName(f) });

        [Theory]
        [MemberData(nameof(Pages))]
        public void PageAnswersTheSignInRedirect(string page)
        {
            var request = (HttpWebRequest)WebRequest.Create(Site + "/online/" + page);
            request.AllowAutoRedirect = false;
            request.Timeout = 120000;
            HttpWebResponse response;
            try { response = (HttpWebResponse)request.GetResponse(); }
            catch (WebException ex) when (ex.Response != null) { response = (HttpWebResponse)ex.Response; }

            string body;
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
                body = reader.ReadToEnd();
            string error = Regex.Match(body, "class=\"exceptionMessage\">(.*?)</h2>", RegexOptions.Singleline).Groups[1].Value;
            string location = response.Headers["Location"] ?? "";

            // pcalls.aspx has no code: it sends the user to the call list, as the other "Calls" links do.
            string expected = page == "pcalls.aspx" ? "/calldetails/#/" : "/plogin.aspx?returnUrl=";
            Assert.True(response.StatusCode == HttpStatusCode.Found && location.Contains(expected),
                $"{page}: {(int)response.StatusCode} {location} {WebUtility.HtmlDecode(error)}");
        }
    }
}
