/*
 * Base for Web API controllers: constructing one opens a page connection and re-authenticates, and
 * Dispose closes the connection. Derived controllers call ThrowInsufficientRightsException to end
 * a request with a 403 whose body depends on a configuration option.
 */
using Globals;
using prirorel.RemoteTechObj;
using prirorel.RemoteTechWS;
using prirorel.ServerBLObjects;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using Environment = Globals.Environment;

namespace RT.UI.Controllers
{
    public class RtApiController : ApiController
    {
        public RtApiController() : base()
        {
            // Exceptions in a constructor would otherwise become generic errors; wrapping them in
            // HttpResponseException turns them into the intended HTTP responses. A controller whose
            // constructor throws is never disposed, so the connection is closed here.
            try
            {
                Environment.OpenPageConnection(true, false);

                InternalUtils.ReAuthenticate();
            }
            catch (UnauthorizedAccessException ex)
            {
                // This clause precedes the general one, so authentication failures become 401 and
                // everything else 500, each with the exception message as body.
                Environment.ClosePageConnection();
                throw new HttpResponseException(new HttpResponseMessage
                {
                    //authentication failed
                    Content = new StringContent(ex.Message),
                    StatusCode = HttpStatusCode.Unauthorized
                });
            }
            catch (Exception ex)
            {
                Environment.ClosePageConnection();
                throw new HttpResponseException(new HttpResponseMessage
                {
                    //something went wrong
                    Content = new StringContent(ex.Message),
                    StatusCode = HttpStatusCode.InternalServerError
                });
            }
        }

        protected void ThrowInsufficientRightsException(IEnumerable<NeededRight> missingRights)
        {
            // Each description is appended with a trailing newline, e.g. "A" and "B" give
            // "A\nB\n"; an empty sequence gives an empty string.
            string insRightsErrString = "";
            foreach (NeededRight nright in missingRights)
            {
                insRightsErrString += nright.ErrorDescription + "\n";
            }
            var resp = new HttpResponseMessage(HttpStatusCode.Forbidden);
            resp.ReasonPhrase = "INSUFFICIENT_RIGHTS";
            // Only an option value of "1" exposes the collected descriptions; otherwise a fixed
            // text is sent.
            if (Globals.Configuration.GetOption(Constants.RTFeatures.EnumerateMissingRights, "Enabled") != "1")
            {
                resp.Content = new StringContent("THE_REQUESTED_ACTION_CANNOT_BE_PERFORMED_DUE_TO_INSUFFICIENT_RIGHTS");
            }
            else
            {
                resp.Content = new StringContent(insRightsErrString);
            }
            
            throw new HttpResponseException(resp);
        }

        protected override void Dispose(bool disposing)
        {
            // Unlike ProbeController, closing is unconditional, since any constructed instance has
            // opened the connection in its constructor.
            if (disposing)
            {
                Environment.ClosePageConnection();
            }
            base.Dispose(disposing);
        }

    }
}
