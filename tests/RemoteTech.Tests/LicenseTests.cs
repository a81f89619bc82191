/*
 * Checks that, with no valid licence key loaded, the licence check refuses a technician's lease, a
 * technician's sign-in and the controllers, while the admin sign-in passes. The constructor signs
 * tech1 in as agent 2 and opens the page connection that each test runs on. Dispose opens a
 * connection again, deletes any option row named '4' that a theory stored, and closes the
 * connection, so the next test starts with no stored value.
 */
using System;
using System.Net;
using System.Web.Http;
using DG.DB;
using RT.LM;
using RT.Localization;
using Xunit;

namespace RemoteTech.Tests
{
    /// <summary>
    /// No licence key exists, so the licence check refuses every technician; admin is not checked.
    /// </summary>
    public class LicenseTests : IDisposable
    {
        public LicenseTests()
        {
            TestDb.ConfigureAppSettings();
            TestWeb.SignedIn("tech1", 2);
            Globals.Environment.OpenPageConnection();
        }

        public void Dispose()
        {
            Globals.Environment.OpenPageConnection();
            Connection.Execute("DELETE FROM CoSystem..RTSysOptions WHERE Name = '4'");
            Globals.Environment.ClosePageConnection();
        }

        [Theory]
        [InlineData(null)]
        [InlineData("ABCDE-FGHIJ-KLMNO-PQRST-UVWXY")]
        public void LeaseIsRefusedWithOrWithoutAStoredValue(string storedKey)
        {
            // With null no row is stored; otherwise the given key is stored under option '4'. Both
            // rows of the theory must end in the same refusal.
            if (storedKey != null)
                Connection.Execute("INSERT INTO CoSystem..RTSysOptions (Name, Value) VALUES ('4', '" + storedKey + "')");

            var ex = Assert.Throws<ApplicationException>(() =>
                LicenseManager.ValidateLease("TECH1", Feature.Base, "device-1", "DEMO", "RT_DEMO", "RTS"));

            // The expected text is the localized template filled with the contact address and an
            // empty second argument. StartsWith lets the real message carry more text after it.
            Assert.StartsWith(string.Format(Strings.THE_LICENSE_KEY_IS_INVALID_PLEASE_CONTACT_X_FOR_ASSISTANCE_X, "support@vendor.example", ""), ex.Message);
            Assert.False(LicenseManager.ValidKeyIsLoaded);
            // A refused lease must write no row to RTLeases.
            Assert.Equal(0, Connection.GetSingleDBValueInt("SELECT COUNT(*) FROM CoSystem..RTLeases"));
        }

        [Fact]
        public void SignInChecksTheLicenceOfTechniciansButNotOfAdmin()
        {
            bool tech = Globals.Environment.AuthenticateLicense("tech1", "demo", "device-1", "RTS", true,
                out string techReason, out _, out _, out _);
            bool admin = Globals.Environment.AuthenticateLicense("admin", "demo", "device-1", "RTS", true,
                out string adminReason, out _, out int adminAgentID, out _);

            Assert.False(tech);
            Assert.StartsWith(string.Format(Strings.THE_LICENSE_KEY_IS_INVALID_PLEASE_CONTACT_X_FOR_ASSISTANCE_X, "support@vendor.example", ""), techReason);
            Assert.True(admin);
            Assert.Equal("", adminReason);
            // The admin sign-in passes with an empty reason and reports agent ID 0.
            Assert.Equal(0, adminAgentID);
        }

        /// <summary>An API or MVC controller that the licence check refuses closes the connection it opened.</summary>
        [Fact]
        public void ControllerRefusedByTheLicenceClosesItsConnection()
        {
            var ex = Assert.Throws<HttpResponseException>(() => new RT.UI.Controllers.CallsController());

            // The API controller's refusal arrives as an HTTP 500 response, and the connection is
            // closed afterwards.
            Assert.Equal(HttpStatusCode.InternalServerError, ex.Response.StatusCode);
            Assert.False(Connection.IsOpen());

            // The MVC controller refuses with a plain ApplicationException instead of an HTTP
            // response, and it too leaves no connection open.
            Assert.Throws<ApplicationException>(() => new RT.UI.Controllers.AngularAppController());
            Assert.False(Connection.IsOpen());
        }
    }
}
