/*
 * Drives the sign-in page, the feature configuration page and the probe controller the way ASP.NET
 * would, using TestWeb to build requests and pages and to reach their non-public members by
 * reflection. Each test starts a fresh request with its own session and points the app settings at
 * the test server once the request exists. It then calls a handler and checks the session values,
 * the redirect, a registered alert script or the response status. The feature option test saves a
 * value through one page, reads it back on a second page and then saves the original value again.
 */
using System;
using System.Collections.Specialized;
using System.Reflection;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.UI;
using prirorel.RemoteTechWS;
using RT.UI.Controllers;
using Xunit;

namespace RemoteTech.Tests
{
    /// <summary>
    /// What runs here without a licence: the administrator's sign-in and pages, and the probes.
    /// </summary>
    public class SiteTests
    {
        private static T NewPage<T>(HttpContext context) where T : Page, new() => TestWeb.NewPage<T>(context);

        private static TField Field<TField>(object page, string name) => TestWeb.Field<TField>(page, name);

        private static object Call(object target, string method, params object[] args) => TestWeb.Call(target, method, args);

        /// <summary>
        /// Signs in through plogin's button handler, as the browser posts it (with the _TZ field).
        /// </summary>
        private static plogin SignIn(string user, string password)
        {
            // The request comes first and the settings second, because within a request
            // AppSettings is the web configuration of the test application folder.
            HttpContext context = TestWeb.NewRequest("http://localhost/plogin.aspx");
            TestDb.ConfigureAppSettings();
            NameValueCollection form = context.Request.Form;
            // The posted form collection is read-only; clearing its non-public IsReadOnly flag
            // lets the test add the _TZ field that the browser would post.
            typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, false);
            // After sign-in this value must be found in the session as the int 60 under
            // ClientTZOffset.
            form["_TZ"] = "60";
            var page = NewPage<plogin>(context);
            Field<System.Web.UI.WebControls.TextBox>(page, "txtUserName").Text = user;
            Field<System.Web.UI.WebControls.TextBox>(page, "txtPassword").Text = password;
            Field<System.Web.UI.WebControls.TextBox>(page, "txtCompany").Text = TestDb.Company;
            // The click handler is invoked directly, with the page as sender and without the page
            // life cycle, and the returned page keeps any alert script the handler registered.
            Call(page, "btnLogin_Click", page, EventArgs.Empty);
            return page;
        }

        [Fact]
        public void AdminSignsInAndGoesToTheAdminPage()
        {
            SignIn("admin", "demo");

            Assert.Equal("admin", HttpContext.Current.Session["User"]);
            Assert.Equal(60, HttpContext.Current.Session["ClientTZOffset"]);
            Assert.Equal(TestDb.CompanyDatabase, HttpContext.Current.Session["dbDatabase"]);
            Assert.EndsWith("online/AdminPage.aspx", HttpContext.Current.Response.RedirectLocation);
        }

        /// <summary>
        /// A wrong password, and a technician (no licence can be had), stay on the sign-in page
        /// with the reason in an alert and nobody signed in.
        /// </summary>
        [Theory]
        [InlineData("admin", "wrong")]
        [InlineData("tech1", "demo")]
        public void RefusedSignInStaysOnTheSignInPage(string user, string password)
        {
            plogin page = SignIn(user, password);

            Assert.Null(HttpContext.Current.Session["User"]);
            Assert.Null(HttpContext.Current.Response.RedirectLocation);
            // A refusal is shown only through the client script block registered under the
            // 'msgbox' key on the page's own type.
            Assert.True(page.ClientScript.IsClientScriptBlockRegistered(page.GetType(), "msgbox"));
        }

        private static FeatureConfig FeatureConfigPage(Globals.Constants.RTFeatures feature)
        {
            HttpContext context = TestWeb.SignedIn("admin", DG.DB.Utils.Basic.IDNull);
            TestDb.ConfigureAppSettings();
            var page = NewPage<FeatureConfig>(context);
            // setPageHiddenValue is called in place of a postback, so the page reads the
            // technician, feature and entity as if it had posted them.
            Call(page, "setPageHiddenValue", "iCurrentTechID", DG.DB.Utils.Basic.IDNull.ToString());
            Call(page, "setPageHiddenValue", "enmCurrentFeature", ((int)feature).ToString());
            Call(page, "setPageHiddenValue", "enmCurrentEntity", "0");
            // The page connection opens last, after the session and settings it reads are in
            // place, and each caller closes it with ClosePageConnection.
            Globals.Environment.OpenPageConnection();
            return page;
        }

        [Fact]
        public void FeatureConfigSavesAnOptionAndShowsItAgain()
        {
            FeatureConfig page = FeatureConfigPage(Globals.Constants.RTFeatures.AllowLaborEdit);
            // The option must be loaded before the box is toggled, so that the saved value is the
            // opposite of what the database held.
            Call(page, "LoadOption_AllowLaborEdit");
            bool before = Field<System.Web.UI.WebControls.CheckBox>(page, "chkOwnLaborOnly").Checked;
            Field<System.Web.UI.WebControls.CheckBox>(page, "chkOwnLaborOnly").Checked = !before;
            // Leaving through btnBack_Click saves the option; the redirect to AdminPage shows that
            // the handler ran to its end.
            Call(page, "btnBack_Click", page, EventArgs.Empty);
            Assert.EndsWith("AdminPage.aspx", HttpContext.Current.Response.RedirectLocation);
            Globals.Environment.ClosePageConnection();

            // A second, fresh request and page load the option from the database, so the assertion
            // sees the stored value and not the first page's control.
            page = FeatureConfigPage(Globals.Constants.RTFeatures.AllowLaborEdit);
            Call(page, "LoadOption_AllowLaborEdit");
            Globals.Environment.ClosePageConnection();

            Assert.Equal(!before, Field<System.Web.UI.WebControls.CheckBox>(page, "chkOwnLaborOnly").Checked);

            // the option as it was
            Field<System.Web.UI.WebControls.CheckBox>(page, "chkOwnLaborOnly").Checked = before;
            // No transaction wraps this test, so the original value is saved again through the
            // same handler.
            Call(page, "btnBack_Click", page, EventArgs.Empty);
            Globals.Environment.ClosePageConnection();
        }

        private static int Probe(string action, string companyid)
        {
            HttpContext context = TestWeb.NewRequest("http://localhost/Probe/" + companyid + "/" + action);
            TestDb.ConfigureAppSettings();
            var controller = new ProbeController();
            // The controller needs a ControllerContext around the request so that ExecuteResult
            // can write to its response; an empty RouteData is enough because the company ID is
            // passed straight to the action.
            controller.ControllerContext = new ControllerContext(new HttpContextWrapper(context), new RouteData(), controller);
            // 'Application' and 'db' each pick their own probe, and any other action name, here
            // 'license', picks License.
            ActionResult result = action == "Application" ? controller.Application(companyid)
                : action == "db" ? controller.Database(companyid)
                : controller.License(companyid);
            result.ExecuteResult(controller.ControllerContext);
            controller.Dispose();
            // The status is read after ExecuteResult has written the result into the response.
            return context.Response.StatusCode;
        }

        /// <summary>
        /// The probes answer by status code only: the site, a company's database, and its licence,
        /// which no key can make valid.
        /// </summary>
        [Theory]
        [InlineData("Application", null, 200)]
        [InlineData("Application", "demo", 404)]
        [InlineData("db", "demo", 200)]
        [InlineData("db", "nosuchcompany", 500)]
        [InlineData("db", "", 400)]
        [InlineData("license", "demo", 401)]
        public void ProbesAnswerWithTheirStatus(string action, string companyid, int status)
        {
            // A null or unknown company and an empty ID each give a different code, for example
            // 404 for the Application probe with a company ID and 400 for the db probe with an
            // empty one.
            Assert.Equal(status, Probe(action, companyid));
        }
    }
}
