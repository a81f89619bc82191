/*
 * Web API endpoint whose POST Logout calls Globals.Environment.Logout(false).
 */
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace RT.UI.Controllers.API {
	public class AccountController : ApiController {
		[HttpPost]
		public void Logout() {
			Globals.Environment.Logout(false);
		}
	}
}
