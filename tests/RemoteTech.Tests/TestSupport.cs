using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.SessionState;

namespace RemoteTech.Tests
{
    /// <summary>
    /// The private MariaDB that run-tests.sh starts (db/server.sh), and the demo company on it.
    /// </summary>
    public static class TestDb
    {
        public static readonly string Server = "127.0.0.1," + (System.Environment.GetEnvironmentVariable("RT_DB_PORT") ?? "3307");
        public const string User = "rt";
        public const string Password = "rt-demo";
        public const string Company = "demo";
        public const string CompanyDatabase = "rt_demo";

        /// <summary>
        /// Opens the data layer's connection on the demo company database, outside any request.
        /// </summary>
        public static void OpenCompanyDatabase()
        {
            HttpContext.Current = null;
            DG.DB.Connection.OpenConnection(Server, CompanyDatabase, User, Password, "RemoteTech");
        }

        /// <summary>
        /// Points web.config's SqlServer/SqlUser/SqlPassword (read by Environment.GetDBAuthInfo)
        /// at the private server; the password is stored encrypted, as in web.config. Call it after
        /// TestWeb.NewRequest (the settings of a request are the web configuration's).
        /// </summary>
        public static void ConfigureAppSettings()
        {
            NameValueCollection settings = ConfigurationManager.AppSettings;
            typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, false);
            settings["SqlServer"] = Server;
            settings["SqlUser"] = User;
            settings["SqlPassword"] = TA.Core.Utils.Crypt.Tools.SimpleCrypt(Password, true);
        }
    }

    /// <summary>
    /// A request with a session, as ASP.NET hands one to a page or controller.
    /// </summary>
    public static class TestWeb
    {
        // Within a request, ConfigurationManager.AppSettings is the web configuration, which needs an
        // application folder: an empty one gives the machine-wide settings that ConfigureAppSettings fills.
        static TestWeb()
        {
            string root = Path.Combine(Path.GetTempPath(), "remotetech-tests-web");
            Directory.CreateDirectory(root);
            AppDomain.CurrentDomain.SetData(".appPath", root + Path.DirectorySeparatorChar);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
        }

        public static HttpContext NewRequest(string url = "http://localhost/online/pcalls.aspx")
        {
            var uri = new Uri(url);
            var context = new HttpContext(new HttpRequest("", url, uri.Query.TrimStart('?')), new HttpResponse(new StringWriter()));
            var session = new HttpSessionStateContainer("test", new SessionStateItemCollection(), new HttpStaticObjectsCollection(),
                20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
            SessionStateUtility.AddHttpSessionStateToContext(context, session);
            HttpContext.Current = context;
            return context;
        }

        /// <summary>
        /// The session a technician's sign-in to the demo company leaves behind (what
        /// InternalUtils.Authenticate and Environment.InitConnection store).
        /// </summary>
        public static HttpContext SignedIn(string user, int agentID)
        {
            HttpContext context = NewRequest();
            var session = context.Session;
            session["Company"] = TestDb.Company;
            session["dbDatabase"] = TestDb.CompanyDatabase;
            session["dbServer"] = TestDb.Server;
            session["dbUserID"] = TestDb.User;
            session["dbPassword"] = TestDb.Password;
            session["User"] = user;
            session["AgentID"] = agentID;
            session["ServerTZOffset"] = 0;
            session["WebServerTZOffset"] = 0;
            session["ClientTZOffset"] = 0;
            return context;
        }
    }
}
