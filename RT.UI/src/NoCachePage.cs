/*
 * Before the normal load, sets an expiry of yesterday, a zero expiry and no-cache headers so that
 * responses are not served from cache.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;

public class NoCachePage : System.Web.UI.Page
{
	protected override void OnLoad(EventArgs e)
	{            
       Response.ExpiresAbsolute = DateTime.Today.AddDays(-1);
       Response.Expires = 0;
       Response.CacheControl = "no-cache";
       Response.Cache.SetCacheability(HttpCacheability.NoCache);
       base.OnLoad(e);
	}        
}
