using System.Web.Mvc;
using System;
using prirorel.RemoteTechWS;
using Globals;
using System.Collections.Generic;
using System.Web;
using RT.Localization;
using System.Resources;
using System.Collections;
using System.IO;

namespace RT.UI.Controllers {
    /// <summary>
    /// Serves the single-page app shell, its cache manifest and its HTML templates.
    /// </summary>
    public class AngularAppController : Controller {
        /// <summary>
        /// The route value that selects this controller.
        /// </summary>
        public const string Name = "AngularApp";

        public AngularAppController() {
            // A page connection is opened and the user re-authenticated for every request, and the
            // connection is closed in Dispose. A controller whose constructor throws is never
            // disposed, so a failed re-authentication closes it here.
            Globals.Environment.OpenPageConnection(false, false);
            try {
                InternalUtils.ReAuthenticate();
            } catch {
                Globals.Environment.ClosePageConnection();
                throw;
            }
        }

        protected override void Dispose(bool disposing) {
            if(disposing) {
                Globals.Environment.ClosePageConnection();
            }
            base.Dispose(disposing);
        }

        public ActionResult AppRoot() {
            var data = new Dictionary<string, object>();
            data.Add("siteRoot", System.Web.HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Authority) + Url.Content("~").TrimEnd('/') + "/");
            data.Add("angularRoot", System.Web.HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Authority) + Url.Content("~/calldetails/#"));
            data.Add("loginUrl", System.Web.HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Authority) + Url.Content("~/plogin.aspx"));
            data.Add("AgentID", Globals.Environment.AgentID);
            data.Add("User", Globals.Environment.User);
            data.Add("Company", Globals.Environment.Company);

            var localizations = new List<string>();
            // Resources of the user's culture, falling back to parent cultures, are emitted as
            // JavaScript 'key': 'value' pairs.
            foreach (DictionaryEntry resource in Strings.ResourceManager.GetResourceSet(Globals.Environment.UserCulture, true, true)) {
                // Both are encoded as JavaScript string content, so a quote, backslash or line
                // break in a string such as "can't" does not end the literal early.
                localizations.Add("'" + HttpUtility.JavaScriptStringEncode(resource.Key.ToString()) + "': '" + HttpUtility.JavaScriptStringEncode(resource.Value.ToString()) + "'");
            }

            ViewBag.LocalizedStrings = localizations;

            return View("index", data);
        }

        /// <summary>
        /// The manifest is built per user, so it is cached privately for a short time.
        /// </summary>
        [ResponseCaching(HttpCacheability.Private, 1)]
        public ActionResult ApplicationManifest() {
            if (System.IO.File.Exists(Server.MapPath("~/rt.appcache"))) {
                Response.ContentType = "text/cache-manifest";
                string baseFile = System.IO.File.ReadAllText(Server.MapPath("~/rt.appcache"));

                // Adds the Angular locale file for the user's culture, e.g. "en-US" gives
                // angular-locale_en-us.js.
                string langAppend = "\nangular-app/vendor/i18n/angular-locale_" + Globals.Environment.UserCultureName.ToLower() + ".js";

                // The user and company comment lines make the manifest differ for each user, which
                // causes a browser to refetch the cache when the user changes.
                string footNote = "\n# User: " + Globals.Environment.User + "\n# Company: " + Globals.Environment.Company;

                //Below code injects an origin trial tag into the app cache manifest.
                string originTrialTagInjection = "\n\n" + OriginTrialManager.NewInstanceFromAppSettings().GetAppCacheManifestTag();

                return Content(baseFile + langAppend + footNote + originTrialTagInjection);
            }
            // Without rt.appcache the request answers 404 with an empty body.
            Response.StatusCode = 404;
            return Content("");
        }

		#region GetTemplate
		public PartialViewResult GetTemplate(string template) {
			// Only the ".html" text is removed, e.g. "calls/list.html" becomes the view
			// "calls/list".
			string viewName = template.Replace(".html", "");
			if (!IsTemplateName(viewName)) {
				throw new HttpException(404, "Not Found");
			}
			return PartialView(viewName);
		}

		private static bool IsTemplateName(string name) {
			// Rejects app-relative, rooted and drive or scheme names, so a template can only name
			// a view path relative to this controller.
			if (string.IsNullOrEmpty(name) || name.StartsWith("~") || name.StartsWith("/") || name.StartsWith("\\") || name.Contains(":")) {
				return false;
			}
			// Any ".." segment under either separator is refused, which keeps lookups from
			// climbing to parent folders.
			foreach (string segment in name.Split('/', '\\')) {
				if (segment == "..") {
					return false;
				}
			}
			return true;
		}
		#endregion
    }
}
