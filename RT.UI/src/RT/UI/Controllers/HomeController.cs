/*
 * Index redirects the browser to ~/plogin.aspx, and CallDetails renders its default view with no
 * model.
 */
using System;
using System.Web;
using System.Web.Mvc;
using prirorel;
using Globals;
using RT.Localization;

namespace RT.UI.Controllers {
    public class HomeController : Controller {
        public ActionResult Index() {
            return Redirect("~/plogin.aspx");
        }

        public ActionResult CallDetails() {
            return View();
        }
	}
}
