/*
 * Checks DGProtectedData's password store inside a transaction that is rolled back. Setting a
 * value twice keeps only the newer password. A wrong password or name fails and is counted in
 * ProtectedDataFailures under the name being tested. The fifth failure locks the name out, so even
 * the right password fails.
 */
using DG.Common.Utils.Encryption;
using DG.DB;
using Xunit;

namespace RemoteTech.Tests
{
    public class PasswordStoreTests
    {
        [Fact]
        public void SetTestAndLockOut()
        {
            TestDb.OpenCompanyDatabase();
            var store = DGProtectedData.Instance;
            const DGProtectedData.RequestContext other = DGProtectedData.RequestContext.other;
            const DGProtectedDataValue.enmCategory generic = DGProtectedDataValue.enmCategory.Generic;
            Connection.BeginTrans("PasswordStoreTests");
            try
            {
                // Setting the same name again replaces the password, so "old" no longer matches.
                store.Set(new DGProtectedDataValue(generic, "pwtest", ProtectedDataValue.enmType.Password, "old"));
                store.Set(new DGProtectedDataValue(generic, "pwtest", ProtectedDataValue.enmType.Password, "Secret1"));
                Assert.False(store.TestValue(other, "pwtest", generic, "pwtest", "old"));
                Assert.True(store.TestValue(other, "pwtest", generic, "pwtest", "Secret1"));
                // Failures are counted under the second argument, pwtest. The old password and the
                // unknown name therefore make a count of two.
                Assert.False(store.TestValue(other, "pwtest", generic, "nobody", "Secret1"));
                Assert.Equal(2, Connection.GetSingleDBValueInt("SELECT FailCount FROM ProtectedDataFailures WHERE Name = 'pwtest' AND Context = 'other'"));

                // Three more failures bring the count to five.
                for (int i = 0; i < 3; i++) Assert.False(store.TestValue(other, "pwtest", generic, "pwtest", "wrong"));
                // the fifth failure locks the name out: now even the right password fails
                Assert.True(Connection.GetSingleDBValueNZBool("SELECT 1 FROM ProtectedDataFailures WHERE Name = 'pwtest' AND EnabledAfter > GETDATE()"));
                Assert.False(store.TestValue(other, "pwtest", generic, "pwtest", "Secret1"));
            }
            finally
            {
                // The rollback removes the value and the failure rows, so the lockout does not
                // outlast the test.
                Connection.RollbackTrans("PasswordStoreTests");
            }
        }
    }
}
