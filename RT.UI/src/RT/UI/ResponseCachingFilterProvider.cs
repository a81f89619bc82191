/*
 * Gives every MVC action a no-cache ResponseCachingAttribute in the last filter scope, except the
 * ApplicationManifest action of AngularAppController, which gets no filter from here.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using RT.UI.Controllers;

namespace RT.UI {
    public class ResponseCachingFilterProvider : IFilterProvider {
        #region IFilterProvider Members

        public IEnumerable<Filter> GetFilters(ControllerContext controllerContext, ActionDescriptor actionDescriptor) {
            // The type check is exact, so a subclass of AngularAppController still gets the
            // filter.
            if (controllerContext.Controller.GetType() == typeof(AngularAppController)
                && actionDescriptor.ActionName == "ApplicationManifest") {
                return new Filter[] { };
            } else {
                return new Filter[] {
                    new Filter(new ResponseCachingAttribute(HttpCacheability.NoCache), FilterScope.Last, null)
                };
            }
        }

        #endregion
    }
}
