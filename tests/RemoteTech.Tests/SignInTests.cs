/*
 * Signs the demo administrator in through Environment.AuthenticateLicense and checks that a wrong
 * password is refused with a reason. It then changes the password and checks that only the new one
 * works, putting 'demo' back in a finally block so that later tests can still sign in as admin.
 */
using Xunit;

namespace RemoteTech.Tests
{
    public class SignInTests
    {
        /// <summary>
        /// The three trailing out values are discarded; only the success flag and the refusal
        /// reason are checked.
        /// </summary>
        static bool SignIn(string user, string password, out string reason) =>
            Globals.Environment.AuthenticateLicense(user, password, "", "", true, out reason, out _, out _, out _);

        [Fact]
        public void AdminSignsInToTheDemoCompanyAndChangesThePassword()
        {
            // The request must exist before InitConnection, which stores the company database name
            // in that request's session.
            var context = TestWeb.NewRequest("http://localhost/plogin.aspx");
            TestDb.ConfigureAppSettings();
            Globals.Environment.InitConnection(TestDb.Company);
            Assert.Equal(TestDb.CompanyDatabase, context.Session["dbDatabase"]);
            Globals.Environment.ValidateAppVersion();

            Assert.True(SignIn("admin", "demo", out string reason), reason);
            Assert.False(SignIn("admin", "wrong", out reason));
            Assert.False(string.IsNullOrEmpty(reason));

            Globals.Environment.UpdateUserPassword("admin", "demo", "Changed1");
            try
            {
                Assert.False(SignIn("admin", "demo", out reason));
                Assert.True(SignIn("admin", "Changed1", out reason), reason);
            }
            finally
            {
                Globals.Environment.UpdateUserPassword("admin", "Changed1", "demo");
            }
            Assert.True(SignIn("admin", "demo", out reason), reason);
        }
    }
}
