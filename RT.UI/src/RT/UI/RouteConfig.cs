/*
 * Registers MVC routes in order of precedence: the Angular app's template, root and manifest URLs
 * go to AngularAppController, probe URLs go to the Probe controller, and anything else falls to
 * the controller/action/id default.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using RT.UI.Controllers;

namespace RT.UI {
    public class RouteConfig {
        public static void RegisterRoutes(RouteCollection routes) {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            // The catch-all {*template} takes the rest of the path, so "angular-app/calls/detail"
            // passes "calls/detail" to GetTemplate.
            var angularAppTemplateRoute = routes.MapRoute(
                name: "AngularAppTemplates",
                url: "angular-app/{*template}",
                defaults: new { controller = AngularAppController.Name, action = "GetTemplate" }
            );

            var angularAppRootRoute = routes.MapRoute(
                name: "AngularAppRoot",
                url: "CallDetails",
                defaults: new { controller = AngularAppController.Name, action = "AppRoot" }
            );

            var angularAppManifest = routes.MapRoute(
                name: "ApplicationManifest",
                url: "application.manifest",
                defaults: new { controller = AngularAppController.Name, action = "ApplicationManifest" }
            );

            // Probe must come before Default, which would read "Probe/12/Status" as action 12 with
            // id Status; here 12 is the companyid and Status is the action.
            var probeRoute = routes.MapRoute(
                name: "Probe",
                url: "Probe/{companyid}/{action}",
                defaults: new { controller = "Probe", action = "Application", companyid = UrlParameter.Optional }
            );

            var defaultRoute = routes.MapRoute(
                name: "Default",
                url: "{controller}/{action}/{id}",
                defaults: new { controller = "Home", action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
