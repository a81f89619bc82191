/*
 * Sets up Web API so that controllers are created by RtControllerActivator. Routes are tried in
 * registration order: the RPC, codes and items routes come first, then the call sub-element
 * routes, then the generic controller routes, and each group runs from the most specific template
 * to the least.
 */
using System;
using System.Web.Http;
using System.Web.Http.Dispatcher;
using RT.UI.Controllers;

namespace RT.UI {
    public static class WebApiConfig {
        /// <summary>
        /// Regex constraints for route values. Both INTEGER patterns allow any number of leading
        /// minus signs, and INTEGER_OPTIONAL also matches an empty string.
        /// </summary>
        private static class RouteConstraints {
            public const string INTEGER_REQUIRED = @"^-*\d+$";
            public const string INTEGER_OPTIONAL = @"^-*\d*$";
            public const string STRING_REQUIRED = @"^\w+$";
            /// <summary>
            /// Limits {controller} in the call routes to these seven names, so "api/calls/7/other"
            /// falls through to WebApiWithActionAndId as controller calls, id 7, action other.
            /// </summary>
            public const string CALL_SUBELEMENT = @"^(meters|items|materials|problemsandrepairs|labors|notes|exchanges)$";
        }

        public static void Register(HttpConfiguration config) {
            // Replaces the default activator, so every Web API controller is built by
            // RtControllerActivator.
            config.Services.Replace(typeof(IHttpControllerActivator), new RtControllerActivator());

            // Any single segment after rpc/ is taken as the action name on RpcController.
            config.Routes.MapHttpRoute(
                name: "ControllerActionIdApi",
                routeTemplate: "rpc/{action}",
                defaults: new { controller = RpcController.Name }
            );

            // "api/codes/list/5" gives action list and id 5, while a non-numeric id such as
            // "api/codes/list/x" fails the constraint on this route.
            config.Routes.MapHttpRoute(
                name: "CodesApi",
                routeTemplate: "api/codes/{action}/{id}",
                defaults: new { controller = CodesController.Name, id = RouteParameter.Optional },
                constraints: new { id = RouteConstraints.INTEGER_OPTIONAL }
            );

            // The template has no {id} segment, so the id default and constraint are never filled
            // from the URL, and the callid segment is unconstrained, so it can be any text.
            config.Routes.MapHttpRoute(
                name: "ItemsApi",
                routeTemplate: "api/{callid}/items",
                defaults: new { controller = ItemsController.Name, action = ItemsController.Action, id = RouteParameter.Optional },
                constraints: new { id = RouteConstraints.INTEGER_OPTIONAL }
            );

            // The id must be an integer and the action a word, so "api/calls/7/notes/3/close" fits
            // this route, and so does "api/calls/7/notes/3", with the default action.
            config.Routes.MapHttpRoute(
                name: "CallSubelementWithActionAndId",
                routeTemplate: "api/calls/{callid}/{controller}/{id}/{action}",
                defaults: new { action = "DefaultAction" },
                constraints: new { controller = RouteConstraints.CALL_SUBELEMENT, id = RouteConstraints.INTEGER_REQUIRED, action = RouteConstraints.STRING_REQUIRED }
            );

            // A numeric last segment also matches STRING_REQUIRED, because \w includes digits, but
            // the route above has already taken "api/calls/7/notes/3" as an id.
            config.Routes.MapHttpRoute(
                name: "CallSubelementWithActionOnly",
                routeTemplate: "api/calls/{callid}/{controller}/{action}",
                defaults: new { action = "DefaultAction" },
                constraints: new { controller = RouteConstraints.CALL_SUBELEMENT, action = RouteConstraints.STRING_REQUIRED }
            );

            config.Routes.MapHttpRoute(
                name: "CallSubelementWithIdOnly",
                routeTemplate: "api/calls/{callid}/{controller}/{id}",
                defaults: new { id = RouteParameter.Optional },
                constraints: new { controller = RouteConstraints.CALL_SUBELEMENT, id = RouteConstraints.INTEGER_OPTIONAL }
            );

            // "api/items/5/close" gives controller items, id 5 and action close, while
            // "api/items/5" gets DefaultAction.
            config.Routes.MapHttpRoute(
                name: "WebApiWithActionAndId",
                routeTemplate: "api/{controller}/{id}/{action}",
                defaults: new { action = "DefaultAction" },
                constraints: new { id = RouteConstraints.INTEGER_REQUIRED, action = RouteConstraints.STRING_REQUIRED }
            );

            // The same applies here: WebApiWithActionAndId has already taken "api/items/5" as an
            // id.
            config.Routes.MapHttpRoute(
                name: "WebApiWithActionOnly",
                routeTemplate: "api/{controller}/{action}",
                defaults: new { action = "DefaultAction" },
                constraints: new { action = RouteConstraints.STRING_REQUIRED }
            );

            config.Routes.MapHttpRoute(
                name: "WebApiWithIdOnly",
                routeTemplate: "api/{controller}/{id}",
                defaults: new { id = RouteParameter.Optional },
                constraints: new { id = RouteConstraints.INTEGER_OPTIONAL }
            );
        }
    }
}
