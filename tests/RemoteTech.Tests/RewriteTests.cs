/*
 * Runs SQL Server-style query text through the DG.DB connection against the MariaDB demo company
 * database, and checks that each answer is the one SQL Server would give. The theory compares the
 * first value of one query with the expected text. The fact runs several kinds of statement inside
 * one named transaction, which the finally block rolls back even when an assertion fails, so the
 * demo rows stay as they were: multi-statement updates, a CTE in front of an INSERT, a
 * table-valued function, and procedure calls.
 */
using DG.DB;
using Xunit;

namespace RemoteTech.Tests
{
    /// <summary>The T-SQL constructs of the code, rewritten by the data layer and run on MariaDB.</summary>
    public class RewriteTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test case, so every case first opens the company
        /// connection with no request around it, since OpenCompanyDatabase clears
        /// HttpContext.Current.
        /// </summary>
        public RewriteTests()
        {
            TestDb.OpenCompanyDatabase();
        }

        /// <summary>
        /// Several cases turn on SQL Server's date and type rules. DATEDIFF counts the boundaries
        /// crossed, so two minutes across New Year give 1 year, and one second across a minute
        /// gives 1 minute. One day added to February 28 of a leap year is day 60 of the year.
        /// CONVERT to VARCHAR with no length keeps 30 characters, so 40 letters measure 30.
        /// </summary>
        [Theory]
        [InlineData("SELECT ISNULL(NULL, 'x')", "x")]
        [InlineData("SELECT CASE WHEN GETDATE() > '2020-01-01' AND GETUTCDATE() > '2020-01-01' THEN 'y' END", "y")]
        [InlineData("SELECT DATEPART(dy, DATEADD(DAY, 1, '2024-02-28'))", "60")]
        [InlineData("SELECT DATEPART(dy, DATEADD(dd, -1, '2025-01-01 10:00'))", "366")]
        [InlineData("SELECT DATEDIFF(yy, '2023-12-31 23:59', '2024-01-01 00:01')", "1")]
        [InlineData("SELECT DATEDIFF(n, '2024-01-01 10:00:59', '2024-01-01 10:01:00')", "1")]
        [InlineData("SELECT DATEDIFF(hh, '2024-01-01 10:59', '2024-01-01 11:00')", "1")]
        [InlineData("SELECT CONVERT(INT, '42') + 1", "43")]
        [InlineData("SELECT LENGTH(CONVERT( VARCHAR, REPEAT('a', 40)))", "30")]
        [InlineData("SELECT COALESCE(NULL,'') + CAST(12 AS VARCHAR) + ','", "12,")]
        [InlineData("SELECT CAST(CASE WHEN 1 = 1 THEN 1 ELSE 0 END AS BIT)", "1")]
        [InlineData("SELECT '0-' + LTRIM(RTRIM(STR(17))) + '-TC' [id]", "0-17-TC")]
        [InlineData("SELECT Expr=DateDiff(d, '2024-01-01', '2024-01-03')", "2")]
        [InlineData("SELECT TOP 1 SubKey FROM CoRegKeys ORDER BY KeyID DESC", "RemoteTech")]
        [InlineData("SELECT COUNT(*) FROM CoSystem..CoCompanies WHERE CompanyID = 'demo'", "1")]
        [InlineData("SELECT COUNT(*) FROM [RT_DEMO].dbo.CoRegKeys k INNER JOIN [dbo].CoRegValues mod ON mod.KeyID = k.KeyID WHERE mod.Name = 'UnassignedTech'", "1")]
        [InlineData("SELECT COUNT(*) FROM CoRegKeys WHERE KeyID IN (SELECT TOP 2 KeyID FROM CoRegKeys ORDER BY KeyID DESC)", "2")]
        [InlineData("SELECT Length FROM SysColumns WHERE OBJECT_NAME(ID) = 'CoRegValues' AND Name = 'Value'", "255")]
        [InlineData("\nSELECT SERVERPROPERTY('ServerName') [ServerName], name, crdate\nFROM master.dbo.sysdatabases\nWHERE name LIKE 'CoSys%'\n", "@@hostname")]
        [InlineData("DECLARE @TechIDs VARCHAR(8000) SELECT @TechIDs = COALESCE(@TechIDs,'') + CAST(TechnicianID AS VARCHAR) + ',' FROM (SELECT NULL [TechnicianID] UNION SELECT 7) AS tmp SELECT @TechIDs", "7,")]
        [InlineData("SELECT 'a' + 'b' WHERE 'x+y' LIKE '%+%'", "ab")]
        public void EachConstructRunsAsOnSqlServer(string tsql, string expected)
        {
            // '@@hostname' marks the SERVERPROPERTY case, whose expected value is the server's own
            // host name, read on the same connection before the comparison.
            if (expected == "@@hostname") expected = Connection.GetSingleDBValueString("SELECT @@hostname");
            // Both sides are compared as strings, so numeric answers such as 43 or 60 are written
            // as text in the cases.
            Assert.Equal(expected, Connection.GetSingleDBValueString(tsql));
        }

        [Fact]
        public void StatementShapesAndProcedureText()
        {
            // The name given here must match the one passed to RollbackTrans in the finally block.
            Connection.BeginTrans("RewriteTests");
            try
            {
                // UPDATE ... FROM with a join; two statements with no ';'; '+' next to a literal in SET
                Connection.Execute("UPDATE v SET Value = k.SubKey FROM CoRegValues v INNER JOIN CoRegKeys k ON k.KeyID = v.KeyID WHERE v.Name = 'UnassignedTech'\n"
                                   + "UPDATE CoRegValues SET Value='[Del]-'+Value WHERE Name = 'UnassignedTech'");
                // '[Del]-RemoteTech' shows that both statements ran, and in order: the join set
                // the value to its key's SubKey, then the concatenation put the prefix in front of
                // it.
                Assert.Equal("[Del]-RemoteTech", Connection.GetSingleDBValueString("SELECT Value FROM CoRegValues WHERE Name = 'UnassignedTech'"));

                // a recursive CTE in front of an INSERT
                Connection.Execute(";WITH n AS (SELECT 1 AS i UNION ALL SELECT i + 1 FROM n WHERE i < 3)\nINSERT INTO CoCounters (TableName, ColumnName, NextValue) SELECT 'CTE', CAST(i AS VARCHAR), i FROM n");
                // The CTE yields i = 1, 2, 3, so it inserts three rows whose NextValue sums to 1 +
                // 2 + 3 = 6.
                Assert.Equal(6, Connection.GetSingleDBValueInt("SELECT SUM(NextValue) FROM CoCounters WHERE TableName = 'CTE'"));

                // the table-valued function: default bins of a technician
                Assert.Equal(Connection.GetSingleDBValueInt("SELECT COUNT(DISTINCT BinID) FROM fnRT_GetTechBins WHERE TechnicianID = 2 AND CallID IS NULL"),
                             Connection.GetSingleDBValueInt("SELECT COUNT(*) FROM [dbo].[fnRT_GetTechBins]( 2 , NULL )"));

                // EXEC with named and with positional arguments
                Connection.GetResults("EXEC RT_LoadNoteTypes @EntityTypeID = 1, @TechnicianID = 2", out Results named);
                // The positional 2, 1 stands for the named pair in the procedure's declared
                // parameter order, and only the record counts of the two calls are compared.
                Connection.GetResults("EXEC RT_LoadNoteTypes 2, 1", out Results positional);
                Assert.Equal(positional.RecordCount(), named.RecordCount());
                // Both result sets are closed before the transaction is rolled back.
                Connection.CloseResults(named);
                Connection.CloseResults(positional);
            }
            finally
            {
                Connection.RollbackTrans("RewriteTests");
            }
        }
    }
}
