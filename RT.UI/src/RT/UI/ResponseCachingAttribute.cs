/*
 * Sets the response cache headers just before an MVC result runs: either no-cache with no-store,
 * or a chosen cacheability with a max age in seconds.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Reflection;

namespace RT.UI {
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class ResponseCachingAttribute : ActionFilterAttribute {
        public ResponseCachingAttribute(HttpCacheability cacheability, int maxage = 0) {
            Cacheability = cacheability;
            MaxAge = maxage;
        }
        public HttpCacheability Cacheability { get; set; }
        public int MaxAge { get; set; }

        public override void OnResultExecuting(ResultExecutingContext filterContext) {
            // A MaxAge of 0 means no caching even when Cacheability is Public, so leaving maxage
            // at its default of 0 always gives no-store.
            if (Cacheability == HttpCacheability.NoCache || MaxAge == 0) {
                filterContext.HttpContext.Response.Cache.SetNoStore();
                filterContext.HttpContext.Response.Cache.SetCacheability(HttpCacheability.NoCache);
            } else {
                HttpCachePolicyBase cachePolicy = filterContext.HttpContext.Response.Cache;
                // Reads the private _httpCachePolicy field behind the wrapper and calls its
                // non-public Reset, so settings made earlier in the request are dropped before the
                // new ones apply.
                HttpCachePolicy innerCachePolicy = (HttpCachePolicy)typeof(HttpCachePolicyWrapper)
                    .InvokeMember(@"_httpCachePolicy", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField, null, cachePolicy, null);
                typeof(HttpCachePolicy).InvokeMember(@"Reset", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, innerCachePolicy, null);
                cachePolicy.SetCacheability(Cacheability);
                // MaxAge counts seconds: 3600 gives a max-age of one hour.
                cachePolicy.SetMaxAge(new TimeSpan(0, 0, MaxAge));
            }
            base.OnResultExecuting(filterContext);
        }
    }
}
