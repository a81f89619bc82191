using System;
using System.Collections.Generic;
using System.Linq;
using DG.DB;
using Globals;
using Xunit;

// The tests share one database and change its rows (options, passwords, e-mail settings), so they
// run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RemoteTech.Tests
{
    /// <summary>
    /// The feature options of the demo company as the signed-in technician tech1 reads them: the
    /// global row until he has his own, and the company's e-mail settings.
    /// </summary>
    public class ConfigurationTests : IDisposable
    {
        private const int Tech1 = 2;
        private const Constants.RTFeatures Feature = Constants.RTFeatures.SendTextMessages;
        private const string Option = "SendEmailIfNoMessagingDevice";
        private const string OtherOption = "MessageTechTriggeringEvent";

        // The global values as the demo data sets them (db/51-demo-workflow.sql turns OtherOption
        // on for the workflow's messages), put back after each test.
        private readonly Dictionary<string, string> found = new Dictionary<string, string>();

        public ConfigurationTests()
        {
            TestDb.ConfigureAppSettings();
            TestWeb.SignedIn("tech1", Tech1);
            Globals.Environment.OpenPageConnection();
            foreach (string name in new[] { Option, OtherOption })
                found[name] = Connection.GetSingleDBValueNZString("SELECT Value FROM RTFeatureOptions WHERE RTFeatureID = " + (int)Feature + " AND TechnicianID IS NULL AND Name = '" + name + "'");
        }

        public void Dispose()
        {
            Connection.Execute("DELETE FROM RTFeatureOptions WHERE RTFeatureID = " + (int)Feature + " AND TechnicianID = " + Tech1);
            Configuration.SaveFeatureOptions(Feature, 0, found);
            Globals.Environment.ClosePageConnection();
        }

        [Fact]
        public void TechnicianOverrideWinsUntilClearedAndGlobalRowsFillTheRest()
        {
            Assert.Equal("0", Configuration.GetOption(Feature, Option));

            Configuration.SaveFeatureOptions(Feature, Tech1, new Dictionary<string, string> { { Option, "1" } });
            Configuration.LoadFeatureOptions(Feature, Tech1, out Dictionary<string, string> options, out bool overridden);

            Assert.Equal("1", Configuration.GetOption(Feature, Option));
            Assert.Equal("0", Configuration.GetOption(0, Feature, Option));
            Assert.True(overridden);
            Assert.Equal("1", options[Option]);
            Assert.Equal(found[OtherOption], options[OtherOption]);

            Configuration.ClearFeatureOptions(Feature, Tech1);
            Configuration.LoadFeatureOptions(Feature, Tech1, out options, out overridden);

            Assert.Equal("0", Configuration.GetOption(Feature, Option));
            Assert.False(overridden);
        }

        [Fact]
        public void GlobalSaveReachesTechniciansWithoutTheirOwnRows()
        {
            Configuration.SaveFeatureOptions(Feature, 0, new Dictionary<string, string> { { Option, "1" } });
            Configuration.LoadFeatureOptions(Feature, 0, out Dictionary<string, string> options, out bool overridden);

            Assert.Equal("1", options[Option]);
            Assert.False(overridden);
            Assert.Equal("1", Configuration.GetOption(Feature, Option));
        }

        [Fact]
        public void ClearingOptionsKeepsTheTechnicianOwnEnabledSwitch()
        {
            // The way FeatureConfig switches a feature on for one technician.
            Configuration.SaveFeatureOptions(Feature, Tech1, new Dictionary<string, string> { { "Enabled", "1" } });
            Configuration.LoadFeatureOptions(Feature, Tech1, out Dictionary<string, string> options, out bool overridden);
            Configuration.ClearFeatureOptions(Feature, Tech1);
            var all = Configuration.LoadAllFeatureOptions(Tech1);

            Assert.False(overridden);
            Assert.False(options.ContainsKey("Enabled"));
            Assert.Equal("1", Configuration.GetOption(Feature, "Enabled"));
            Assert.Equal("1", all[Feature]["Enabled"]);
            Assert.All(all.Values, feature => Assert.True(feature.ContainsKey("Enabled")));
        }

        [Fact]
        public void EmailSettingsComeFromTheCompanyRowsOnceTheCacheIsCleared()
        {
            try
            {
                Connection.Execute("UPDATE RTCoOptions SET Value = '' WHERE Name = 'SmtpServer'");
                Configuration.EmailSettings.Clear();
                Assert.False(Configuration.EmailSettings.Enabled);

                Connection.Execute("UPDATE RTCoOptions SET Value = 'smtp.example.com' WHERE Name = 'SmtpServer'");
                Connection.Execute("UPDATE RTCoOptions SET Value = 'rt@example.com' WHERE Name = 'FromAddress'");
                Connection.Execute("UPDATE RTCoOptions SET Value = '" + TA.Core.Utils.Crypt.Tools.SimpleCrypt("secret", true) + "' WHERE Name = 'SmtpPassword'");
                Configuration.EmailSettings.Clear();

                Assert.True(Configuration.EmailSettings.Enabled);
                Assert.False(Configuration.EmailSettings.FromWebConfig);
                Assert.Equal("secret", Configuration.EmailSettings.SmtpPassword);
            }
            finally
            {
                // the demo company's settings: the local SMTP server of start.sh
                Connection.Execute("UPDATE RTCoOptions SET Value = '127.0.0.1' WHERE Name = 'SmtpServer'");
                Connection.Execute("UPDATE RTCoOptions SET Value = 'remotetech@demo.example' WHERE Name = 'FromAddress'");
                Connection.Execute("UPDATE RTCoOptions SET Value = '' WHERE Name = 'SmtpPassword'");
                Configuration.EmailSettings.Clear();
            }
        }

        [Theory]
        [InlineData(Constants.ReassignmentMode.Pull, "2P,1R")]
        [InlineData(Constants.ReassignmentMode.Push, "2P")]
        public void SharedQueuesListTheOwnGroupFirstThenTheRelatedGroupsTheModeMayReach(Constants.ReassignmentMode mode, string expected)
        {
            try
            {
                // tech1's group 901 may pull calls from group 902 (the Unassigned queue), not push to it.
                Connection.Execute("INSERT INTO rsm.GroupMembers (GroupID, AgentID, RTVisible) VALUES (901, 2, 1), (902, 1, 1)");
                Connection.Execute("INSERT INTO rsm.GroupRelations (GroupID, RelatedGroupID, CanPull, CanPush) VALUES (901, 902, 1, 0)");

                var queues = Configuration.GetSharedQueues(Tech1, mode);

                Assert.Equal(expected, string.Join(",", queues.Select(q => q.AgentID + (q.FromPrimaryGroup ? "P" : "R"))));
            }
            finally
            {
                Connection.Execute("DELETE FROM rsm.GroupMembers WHERE GroupID IN (901, 902)");
                Connection.Execute("DELETE FROM rsm.GroupRelations WHERE GroupID = 901");
            }
        }

        [Fact]
        public void CallListColoursArePriorityAndBillCodeRowsReadAgainAfterAReset()
        {
            try
            {
                // A bill-code colour as FeatureConfig adds it: a global row of UseCustomListConfig.
                Connection.Execute("INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES (21, NULL, 'REP', 'FF8000')");
                Configuration.ResetCallListColorOverrides();

                var colors = Configuration.CallListColorOverrides;

                Assert.Equal("FF8000", colors["bcREP"]);
                Assert.Equal("FF0000", colors["pHIGH"]);
                Assert.False(colors.ContainsKey("bcFilename"));
            }
            finally
            {
                Connection.Execute("DELETE FROM RTFeatureOptions WHERE RTFeatureID = 21 AND Name = 'REP'");
                Configuration.ResetCallListColorOverrides();
            }
        }
    }
}
