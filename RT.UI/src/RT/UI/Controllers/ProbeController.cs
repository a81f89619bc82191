/*
 * Anonymous HTTP health probes: each GET action checks one dependency for a company id and reports
 * the result only as a status code plus a short "code - name" body. Every company-specific action
 * first calls OpenDbConnection, which records that a connection was opened. Dispose reads that
 * flag, so only a probe that actually connected closes the connection.
 */
using Globals;
using RT.LM;
using prirorel.RemoteTechObj;
using prirorel.ServerBLObjects;
using System;
using System.IO;
using System.Net;
using System.Web.Mvc;
using prirorel.RemoteTechWS;
using Environment = Globals.Environment;

namespace RT.UI.Controllers
{
    [AllowAnonymous]
    public class ProbeController : Controller
    {

        /// <summary>
        /// Set only after Environment.InitConnection returns without throwing, so a failed
        /// connection attempt or the Application probe leaves it false and Dispose skips closing.
        /// </summary>
        private bool _DbConnectionOpened { get; set; }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _DbConnectionOpened)
            {
                Environment.ClosePageConnection();
            }
            base.Dispose(disposing);
        }

        [HttpGet]
        public ActionResult Application(string companyid)
        {
            // This probe takes no company id; supplying one yields a bare 404 with no body, unlike
            // the other probes, which answer through GetStatusCodeContent.
            if (!String.IsNullOrWhiteSpace(companyid))
            {
                return new HttpStatusCodeResult(HttpStatusCode.NotFound);
            }

            return GetStatusCodeContent(HttpStatusCode.OK);
        }

        [HttpGet, ActionName("db")]
        public ActionResult Database(string companyid)
        {
            if (String.IsNullOrWhiteSpace(companyid))
            {
                return GetStatusCodeContent(HttpStatusCode.BadRequest);
            }
            try
            {
                //Triggers a connection to the database and checks whether it succeeds
                OpenDbConnection(companyid);
                return GetStatusCodeContent(HttpStatusCode.OK);
            }
            catch (System.Exception) { }

            // Any exception from the connection attempt is swallowed and reported only as 500,
            // without its detail.
            return GetStatusCodeContent(HttpStatusCode.InternalServerError);
        }

        [HttpGet, ActionName("license")]
        public ActionResult License(string companyid)
        {
            if (String.IsNullOrWhiteSpace(companyid))
            {
                return GetStatusCodeContent(HttpStatusCode.BadRequest);
            }
            try
            {
                //Triggers a connection to the database and checks whether it succeeds
                OpenDbConnection(companyid);
                // Reached only after a successful connection, so 401 means connecting worked but
                // no valid license key is loaded, while 500 means something threw.
                if (LicenseManager.ValidKeyIsLoaded)
                {
                    return GetStatusCodeContent(HttpStatusCode.OK);
                }
                return GetStatusCodeContent(HttpStatusCode.Unauthorized);
            }
            catch (Exception)
            {
                return GetStatusCodeContent(HttpStatusCode.InternalServerError);
            }
        }

        [HttpGet, ActionName("version")]
        public ActionResult VersionCompatibility(string companyid)
        {
            if (String.IsNullOrWhiteSpace(companyid))
            {
                return GetStatusCodeContent(HttpStatusCode.BadRequest);
            }
            try
            {
                OpenDbConnection(companyid);
                // Runs after the connection is opened; an exception from either call, not only a
                // version check failure, maps to 502.
                Environment.ValidateAppVersion();
                return GetStatusCodeContent(HttpStatusCode.OK);
            }
            catch (System.Exception) { }

            return GetStatusCodeContent(HttpStatusCode.BadGateway);
        }

        [HttpGet, ActionName("attachments")]
        public ActionResult Attachments(string companyid, int userid = 0)
        {
            if (String.IsNullOrWhiteSpace(companyid))
            {
                return GetStatusCodeContent(HttpStatusCode.BadRequest);
            }
            try
            {
                OpenDbConnection(companyid);

                // The option is read for the given user id, which defaults to 0 when omitted; any
                // value other than "1" counts as disabled.
                if (Configuration.GetOption(userid, Constants.RTFeatures.AllowAttachments, "Enabled") != "1")
                {
                    //If attachments are disabled there is nothing to check, hence return OK
                    return GetStatusCodeContent(HttpStatusCode.OK);
                }

                AttachmentFileSettings afSettings = SBL_Utils.GetAttachmentFileSettings();

                if (!String.IsNullOrWhiteSpace(afSettings.Path))
                {
                    // The result is discarded; the call serves as an access test, with
                    // UnauthorizedAccessException mapped to 401 and other exceptions to 500. An
                    // empty path skips the test.
                    Directory.EnumerateFiles(afSettings.Path);
                }

                return GetStatusCodeContent(HttpStatusCode.OK);
            }
            catch (UnauthorizedAccessException)
            {
                return GetStatusCodeContent(HttpStatusCode.Unauthorized);
            }
            catch (System.Exception)
            {
                return GetStatusCodeContent(HttpStatusCode.InternalServerError);
            }
        }


        private void OpenDbConnection(string companyid)
        {
            //Triggers a connection to the database and checks whether it succeeds
            Environment.InitConnection(companyid);
            _DbConnectionOpened = true;
        }

        private ContentResult GetStatusCodeContent(HttpStatusCode statusCode)
        {
            // Sets the response status and echoes it in the body, e.g. BadGateway gives status 502
            // and the text "502 - BadGateway".
            Response.StatusCode = (int)statusCode;
            return Content(string.Format("{0} - {1}", ((int)statusCode), statusCode.ToString()));
        }
    }
}
