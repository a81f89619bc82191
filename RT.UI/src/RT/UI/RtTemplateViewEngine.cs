/*
 * Razor view engine that looks for both views and partials only as angular-app/{name}.cshtml under
 * the site root.
 */
using System.Web.Mvc;

namespace RT.UI {
    public class RtTemplateViewEngine : RazorViewEngine {
        public RtTemplateViewEngine() {
            var formats = new[] { "~/angular-app/{0}.cshtml" };

            base.PartialViewLocationFormats = formats;
            base.ViewLocationFormats = formats;
        }
    }
}
