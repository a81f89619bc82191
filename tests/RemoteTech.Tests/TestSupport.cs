using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Web;
using System.Web.Http;
using System.Web.SessionState;
using System.Web.UI;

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

        /// <summary>The first value of a query on the open connection as an int (0 for NULL or no row).</summary>
        public static int ReadInt(string sql) => DG.DB.Connection.GetSingleDBValueNZInt(sql);

        /// <summary>The first value of a query on the open connection as a string ("" for NULL or no row).</summary>
        public static string ReadString(string sql) => DG.DB.Connection.GetSingleDBValueNZString(sql);

        /// <summary>The first value of a query on the open connection as a double (0 for NULL or no row).</summary>
        public static double ReadDouble(string sql) => DG.DB.Connection.GetSingleDBValueNZDouble(sql);

        /// <summary>Sets the global row (TechnicianID NULL) of a feature option, which every technician
        /// without a row of his own reads.</summary>
        public static void SetGlobalFeatureOption(int feature, string name, string value) =>
            DG.DB.Connection.Execute("UPDATE RTFeatureOptions SET Value = '" + value + "' WHERE RTFeatureID = " + feature + " AND TechnicianID IS NULL AND Name = '" + name + "'");

        /// <summary>Gives the technician his own row of a feature option (it wins over the global row).</summary>
        public static void SetTechnicianFeatureOption(int technicianID, int feature, string name, string value) =>
            DG.DB.Connection.Execute("INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES (" + feature + ", " + technicianID + ", '" + name + "', '" + value + "')");
    }

    /// <summary>
    /// A request with a session, as ASP.NET hands one to a page or controller.
    /// </summary>
    public static class TestWeb
    {
        /// <summary>
        /// The application folder of the tests' requests: this checkout's own (.run/tests-web), so
        /// that what a test puts there (ClosingTests' summary template) is not another checkout's.
        /// </summary>
        public static readonly string ApplicationFolder = Path.Combine(RepositoryRoot(), ".run", "tests-web");

        // Within a request, ConfigurationManager.AppSettings is the web configuration, which needs an
        // application folder: an empty one gives the machine-wide settings that ConfigureAppSettings fills.
        static TestWeb()
        {
            Directory.CreateDirectory(ApplicationFolder);
            AppDomain.CurrentDomain.SetData(".appPath", ApplicationFolder + Path.DirectorySeparatorChar);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
        }

        /// <summary>A request with a new session, or with the session of an earlier request.</summary>
        public static HttpContext NewRequest(string url = "http://localhost/online/pcalls.aspx", IHttpSessionState session = null)
        {
            var uri = new Uri(url);
            var context = new HttpContext(new HttpRequest("", url, uri.Query.TrimStart('?')), new HttpResponse(new StringWriter()));
            session = session ?? new HttpSessionStateContainer("test", new SessionStateItemCollection(), new HttpStaticObjectsCollection(),
                20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
            SessionStateUtility.AddHttpSessionStateToContext(context, session);
            HttpContext.Current = context;
            return context;
        }

        /// <summary>
        /// The session a technician's sign-in to the demo company leaves behind (what
        /// InternalUtils.Authenticate and Environment.InitConnection store, and the culture that
        /// plogin sets).
        /// </summary>
        public static HttpContext SignedIn(string user, int agentID, string url = "http://localhost/online/pcalls.aspx")
        {
            HttpContext context = NewRequest(url);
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
            session["UserCultureName"] = "en-US";
            return context;
        }

        /// <summary>
        /// A page as ASP.NET hands it to its handlers: every control the class declares, on the
        /// given request, with Environment's page set.
        /// </summary>
        public static T NewPage<T>(HttpContext context) where T : Page, new()
        {
            var page = new T();
            for (Type type = typeof(T); type != typeof(Page); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(Control).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract)
                        field.SetValue(page, Activator.CreateInstance(field.FieldType));
            typeof(Page).GetField("_context", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(page, context);
            typeof(Page).GetField("_request", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(page, context.Request);
            typeof(Page).GetField("_response", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(page, context.Response);
            Globals.Environment.Init(page);
            return page;
        }

        /// <summary>
        /// The session of a desktop browser: the device checks of the pages (Environment.PDA) read
        /// the browser's User-Agent once and keep the answer in the session, as the first page left
        /// it (no BlackBerry, Palm, Windows Mobile, Moto Q).
        /// </summary>
        public static void DesktopBrowser(HttpContext context)
        {
            foreach (string device in new[] { "IsBlackBerry", "IsPalm", "IsWindowsMobile", "IsMOTOQ" })
                context.Session[device] = false;
        }

        /// <summary>The folder of this repository (where RemoteTech.sln is).</summary>
        public static string RepositoryRoot()
        {
            string dir = Path.GetDirectoryName(typeof(TestWeb).Assembly.Location);
            while (!File.Exists(Path.Combine(dir, "RemoteTech.sln")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        /// <summary>The site's folder in this repository (RT.UI/web).</summary>
        public static string WebRoot() => Path.Combine(RepositoryRoot(), "RT.UI", "web");

        public static TField Field<TField>(object page, string name) =>
            (TField)page.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page);

        public static object Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);

        /// <summary>Sets posted form fields of the current request.</summary>
        public static void Post(HttpContext context, params (string Name, string Value)[] fields)
        {
            NameValueCollection form = context.Request.Form;
            typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, false);
            foreach (var field in fields)
                form[field.Name] = field.Value;
        }
    }

    /// <summary>
    /// A technician's request after the licence check: the session sign-in leaves, the page
    /// connection opened as RtApiController's constructor and DGPDAPage.OnPreLoad open it, and a
    /// transaction around the job that Dispose rolls back, so a test leaves the demo data as it
    /// found it. (A job that rolls back on an error ends that transaction with its own.)
    /// </summary>
    public sealed class TechRequest : IDisposable
    {
        public const string Transaction = "test";
        public readonly HttpContext Context;

        public TechRequest(string user = "tech1", int agentID = 2, string url = "http://localhost/online/pcalls.aspx")
        {
            Context = TestWeb.SignedIn(user, agentID, url);
            Globals.Environment.OpenPageConnection(true, false);
            DG.DB.Connection.BeginTrans(Transaction);
        }

        /// <summary>
        /// An API controller as Web API hands it to an action, made without its constructor (whose
        /// licence check refuses every technician) on this request's open connection.
        /// </summary>
        public T Controller<T>(string url = "http://localhost/api/calls") where T : ApiController
        {
            var controller = (T)FormatterServices.GetUninitializedObject(typeof(T));
            typeof(ApiController).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(controller, null);
            controller.Request = new HttpRequestMessage(HttpMethod.Get, url);
            controller.Configuration = new HttpConfiguration();
            return controller;
        }

        public T Page<T>() where T : Page, new() => TestWeb.NewPage<T>(Context);

        public void Dispose()
        {
            HttpContext.Current = Context;
            DG.DB.Connection.RollbackTrans(Transaction);
            Globals.Environment.ClosePageConnection();
        }
    }

    /// <summary>The messages the local SMTP server of start.sh has received (.run/mailbox).</summary>
    public static class TestMail
    {
        static readonly string Mailbox = Path.Combine(TestWeb.RepositoryRoot(), ".run", "mailbox", "new");

        /// <summary>The raw text of every message received, oldest first (within a second, by the
        /// Maildir name's counter "Q<n>" of the server).</summary>
        public static List<string> Messages() =>
            Directory.Exists(Mailbox)
                ? Directory.GetFiles(Mailbox).OrderBy(File.GetLastWriteTimeUtc)
                    .ThenBy(f => int.Parse(System.Text.RegularExpressions.Regex.Match(Path.GetFileName(f), @"Q(\d+)").Groups[1].Value))
                    .Select(File.ReadAllText).ToList()
                : new List<string>();
    }
}
