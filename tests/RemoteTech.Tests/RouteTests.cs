/*
 * Checks that the Web API routes from WebApiConfig and the page routes from RouteConfig map sample
 * URLs to the expected controller, action and id values. Web API routes are matched against an
 * HttpRequestMessage. The page routes need an HttpContextBase, which the two small fakes supply by
 * exposing only the app-relative path.
 */
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Routing;
using RT.UI;
using Xunit;

namespace RemoteTech.Tests
{
    /// <summary>
    /// The URLs the phone client and the browser use reach the controller and action the route
    /// comments name.
    /// </summary>
    public class RouteTests
    {
        /// <summary>
        /// The cases cover an explicit action segment, the DefaultAction fallback when no action
        /// segment is given, a negative call number and the rpc prefix. The id is checked only when
        /// the case gives one.
        /// </summary>
        [Theory]
        [InlineData("api/calls/7/notes/3/close", "notes", "close", "3")]
        [InlineData("api/calls/7/notes/3", "notes", "DefaultAction", "3")]
        [InlineData("api/calls/-7/notes", "notes", "DefaultAction", null)]
        [InlineData("api/7/items", "Items", "DefaultAction", null)]
        [InlineData("api/codes/Hold/2", "Codes", "Hold", "2")]
        [InlineData("rpc/Login", "Rpc", "Login", null)]
        public void ApiUrlsReachTheirControllerAndAction(string url, string controller, string action, string id)
        {
            var config = new HttpConfiguration();
            WebApiConfig.Register(config);

            // GetRouteData returns null when no route matches, so a URL that matches nothing fails
            // at the first assertion with a NullReferenceException.
            var data = config.Routes.GetRouteData(new HttpRequestMessage(HttpMethod.Get, "http://localhost/" + url));

            Assert.Equal(controller, data.Values["controller"]);
            Assert.Equal(action, data.Values["action"]);
            if (id != null)
                Assert.Equal(id, data.Values["id"]);
        }

        /// <summary>
        /// System.Web routing builds the path it matches from these two members. Any other member
        /// of the base class throws NotImplementedException.
        /// </summary>
        private class FakeRequest : HttpRequestBase
        {
            private readonly string _path;
            public FakeRequest(string path) { _path = path; }
            public override string AppRelativeCurrentExecutionFilePath => _path;
            public override string PathInfo => "";
        }

        private class FakeContext : HttpContextBase
        {
            private readonly HttpRequestBase _request;
            public FakeContext(string path) { _request = new FakeRequest(path); }
            public override HttpRequestBase Request => _request;
        }

        [Theory]
        [InlineData("~/CallDetails", "AngularApp", "AppRoot")]
        [InlineData("~/Probe/demo/db", "Probe", "db")]
        [InlineData("~/angular-app/calls/list", "AngularApp", "GetTemplate")]
        public void PageUrlsReachTheirController(string path, string controller, string action)
        {
            var routes = new RouteCollection();
            RouteConfig.RegisterRoutes(routes);

            // The '~/' prefix is needed, because routing drops the first two characters of the
            // app-relative path before it matches.
            var data = routes.GetRouteData(new FakeContext(path));

            Assert.Equal(controller, data.Values["controller"]);
            Assert.Equal(action, data.Values["action"]);
        }
    }
}
