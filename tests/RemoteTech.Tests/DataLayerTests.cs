/*
 * Checks the DG.DB data layer against the company database opened in the constructor. It covers
 * how named transactions nest and how SQLStatement builds inserts, updates and deletes with
 * identities and row counts. It also covers how SQLString turns placeholders into literals, how NZ
 * reads treat NULL and missing rows, and how Results walks several result sets. The last tests
 * cover how Command calls a procedure by parameter name and how the registry and counter helpers
 * read. Tests that write either roll back in finally or delete what they added.
 */
using System;
using DG.DB;
using DG.DB.Utils;
using Xunit;

namespace RemoteTech.Tests
{
    /// <summary>The data layer's rules: nested transactions, literals, identities, NZ reads, result sets, procedures, registry.</summary>
    public class DataLayerTests
    {
        public DataLayerTests()
        {
            TestDb.OpenCompanyDatabase();
        }

        /// <summary>
        /// Inserts one CoCounters row by column name; the statement is built from the added fields.
        /// </summary>
        static void AddCounter(string table, string column)
        {
            var st = new SQLStatement("CoCounters");
            st.addString("TableName", table);
            st.addString("ColumnName", column);
            st.addInt("NextValue", 1);
            Connection.ExecuteStatement(st, SQLStatement.StatementType.Insert);
        }

        /// <summary>
        /// Counts the CoCounters rows for a table name, to see which inserts survived a commit or a
        /// rollback.
        /// </summary>
        static int Counters(string table) => Connection.GetSingleDBValueInt("SELECT COUNT(*) FROM CoCounters WHERE TableName = '" + table + "'");

        [Fact]
        public void NamedTransactionsNest()
        {
            // A rollback with nothing open returns without throwing, so the test can start from a
            // known state.
            Connection.RollbackTrans("nothing open");
            Connection.BeginTrans("outer");
            AddCounter("TxA", "C1");
            Connection.BeginTrans("inner");
            AddCounter("TxA", "C2");
            // Committing the inner name leaves the outer transaction open, so the outer rollback
            // still removes both rows.
            Connection.CommitTrans("inner");
            Connection.RollbackTrans("outer");
            Assert.Equal(0, Counters("TxA"));      // the inner commit did not end the outer transaction

            Connection.BeginTrans("outer");
            AddCounter("TxB", "C3");
            Connection.BeginTrans("inner");
            // Rolling back the inner name undoes the outer work as well. The later outer commit
            // then has nothing to keep.
            Connection.RollbackTrans("inner");
            Connection.CommitTrans("outer");
            Assert.Equal(0, Counters("TxB"));      // the inner rollback rolled back everything

            Connection.BeginTrans("outer");
            Connection.BeginTrans("inner");
            AddCounter("TxC", "C4");
            Connection.CommitTrans("inner");
            // The row remains only when both levels commit. It is deleted afterwards because this
            // part runs outside a transaction.
            Connection.CommitTrans("outer");
            Assert.Equal(1, Counters("TxC"));
            Connection.Execute("DELETE FROM CoCounters WHERE TableName = 'TxC'");
        }

        [Fact]
        public void StatementsReturnIdentityAndRefuseToTouchNothing()
        {
            // Everything inserted below is rolled back in finally, leaving SCFaxQueue as it was.
            Connection.BeginTrans("DataLayerTests");
            try
            {
                var st = new SQLStatement("SCFaxQueue");
                st.addString("FaxNumber", "555-0100");
                st.addInt("FaxType", 1);
                // Insert returns the new identity. Insert and INSERT act alike, and reusing st
                // inserts the same fields again, so the ids follow each other, e.g. 41 then 42.
                int first = Connection.ExecuteStatement(st, SQLStatement.StatementType.Insert);
                int second = Connection.ExecuteStatement(st, SQLStatement.StatementType.INSERT);
                Assert.Equal(first + 1, second);

                // Reset drops the fields and names the table again for the update.
                st.Reset("SCFaxQueue");
                // An empty string given to addZNString is written as NULL, as the last assertion
                // reads back.
                st.addZNString("CreatorID", "");
                st.Where.Append("FaxQueueID = [@ID]");
                st.Where.addInt("@ID", -1);
                // With -1 no row matches. throwExceptionIfNoRecords turns the zero count into an
                // ApplicationException; without it, update and delete return 0.
                Assert.Throws<ApplicationException>(() => Connection.ExecuteStatement(st, SQLStatement.StatementType.Update, throwExceptionIfNoRecords: true));
                Assert.Equal(0, Connection.ExecuteStatement(st, SQLStatement.StatementType.update));
                Assert.Equal(0, Connection.ExecuteStatement(st, SQLStatement.StatementType.Delete));
                // Adding @ID again gives it the new value, so the update now hits the second row
                // and returns 1.
                st.Where.addInt("@ID", second);
                Assert.Equal(1, Connection.ExecuteStatement(st, SQLStatement.StatementType.Update));
                Assert.True(Connection.GetSingleDBValueIsNull("SELECT CreatorID FROM SCFaxQueue WHERE FaxQueueID = " + second));
            }
            finally
            {
                Connection.RollbackTrans("DataLayerTests");
            }
        }

        [Fact]
        public void PlaceholdersBecomeLiterals()
        {
            // Each [@Name] is replaced by the literal of the value added under that name, and
            // getSQLString returns the finished text.
            var q = new SQLString("SELECT COUNT(*) FROM CoRegValues WHERE KeyID = [@KeyID]AND Name = [@Name] AND [@None] IS NULL AND KeyID IN ([@Keys])");
            q.addInt("@KeyID", 12);
            q.addString("@Name", "UnassignedTech");
            // addZNInt writes 0 as NULL, so [@None] IS NULL holds.
            q.addZNInt("@None", 0);
            // addPreparedString inserts its text unquoted, so it can be a list inside IN.
            q.addPreparedString("@Keys", "1,12");
            Assert.Equal(1, Connection.GetSingleDBValueInt(q.getSQLString()));

            // Quotes, a backslash and a comment marker come back unchanged only if addString turns
            // them into a single string literal.
            const string hostile = @"O'Brien\'; DELETE FROM CoRegValues; --";
            q = new SQLString("SELECT [@Text] [t], DATEPART(dy, [@Day]) [d], DATEPART(hh, [@Time]) [h], [@Flag] [f]");
            q.addString("@Text", hostile);
            // 31 December of the leap year 2024 is day 366. The 15:30 time gives hour 15.
            q.addDate("@Day", new DateTime(2024, 12, 31, 15, 30, 0));
            q.addDateTime("@Time", new DateTime(2024, 12, 31, 15, 30, 0));
            q.addBool("@Flag", true);
            Assert.True(Connection.ExecuteSQLStringWithRs(q, out Results rs));
            Assert.Equal(hostile, rs.FieldValueString("t"));
            Assert.Equal(366, rs.FieldValueInt("d"));
            Assert.Equal(15, rs.FieldValueInt("h"));
            Assert.True(rs.FieldValueBool("f"));
            Connection.CloseResults(rs);
        }

        [Fact]
        public void NZReadsTurnNullIntoZero()
        {
            // Three NULL columns; one is cast to DATETIME for the date read.
            Assert.True(Connection.GetResults("SELECT NULL [n], CAST(NULL AS DATETIME) [d], NULL [s]", out Results rs));
            Assert.Equal(0, rs.NZFieldValueInt("n"));
            Assert.Equal(0, rs.NZFieldValueDouble("n"));
            Assert.False(rs.NZFieldValueBool("n"));
            Assert.Equal("", rs.NZFieldValueString("s"));
            // A NULL date reads as Basic.DateNull instead of throwing.
            Assert.Equal(Basic.DateNull, rs.NZFieldValueDateTime("d"));
            Assert.True(rs.FieldValueIsNull("n"));
            // The plain read does not map NULL, so it fails with an invalid cast.
            Assert.ThrowsAny<InvalidCastException>(() => rs.FieldValueInt("n"));
            Connection.CloseResults(rs);

            // A query with no row: the NZ single-value reads return 0, empty or DateNull, while
            // the plain read throws an ApplicationException.
            const string noRow = "SELECT KeyID FROM CoRegKeys WHERE 1 = 0";
            Assert.Equal(0, Connection.GetSingleDBValueNZInt(noRow));
            Assert.Equal("", Connection.GetSingleDBValueNZString(noRow));
            Assert.Equal(Basic.DateNull, Connection.GetSingleDBValueNZDateTime(noRow));
            Assert.Throws<ApplicationException>(() => Connection.GetSingleDBValueInt(noRow));
        }

        [Fact]
        public void SeveralResultSetsInSqlServerTypes()
        {
            // Three result sets in one batch; the third has no rows.
            Assert.True(Connection.GetResults("SELECT COUNT(*) [Keys], SUM(KeyID) [Total], CAST(1.5 AS FLOAT) [f] FROM CoRegKeys\n"
                                              + "SELECT Active, UserID FROM CoUsers WHERE UserID = 'admin'\n"
                                              + "SELECT KeyID FROM CoRegKeys WHERE 1 = 0", out Results rs));
            // AppendResults adds the set of another query to the same Results as the fourth table.
            Connection.AppendResults("SELECT GETDATE() [Now]", ref rs);
            var tables = rs._InternalRs.Tables;
            Assert.Equal(4, tables.Count);
            // COUNT and SUM of an int column arrive as int, FLOAT as double, bit as bool and
            // GETDATE as DateTime.
            Assert.IsType<int>(tables[0].Rows[0]["Keys"]);
            Assert.IsType<int>(tables[0].Rows[0]["Total"]);
            Assert.IsType<double>(tables[0].Rows[0]["f"]);
            Assert.IsType<bool>(tables[1].Rows[0]["Active"]);
            Assert.IsType<DateTime>(tables[3].Rows[0]["Now"]);

            // Reading starts in the first set, and NextResults moves to the next one.
            Assert.True(rs.HasMoreResults());
            rs.NextResults();
            Assert.True(rs.FieldValueBool("Active"));
            // The admin query yields one row, so after MoveNext no record is left.
            rs.MoveNext();
            Assert.False(rs.HasMoreRecords());
            rs.NextResults();
            Assert.Equal(0, rs.RecordCount());
            // The appended fourth set is the last, so no further set follows.
            rs.NextResults();
            Assert.False(rs.HasMoreResults());
            Connection.CloseResults(rs);
        }

        [Fact]
        public void ProceduresAreCalledByParameterName()
        {
            var cmd = new Command();
            cmd.SetProcedure("Co_GetRegValue", 5);
            cmd.AddString("@vs_Name", "UnassignedTech", 50);
            cmd.AddString("@vs_SubKey", "RemoteTech", 255);
            // The output parameter receives the value. Parameters are matched by name, so the
            // procedure's others may be left out.
            cmd.AddString("@rs_Value", "", 255, Command.ParameterDirection.Output);
            Connection.ExecuteCommand(cmd);                 // @vi_ParentID and @rs_Type left out
            Assert.Equal("1", cmd.NZParameterString("@rs_Value"));

            cmd.SetProcedure("dbo.Co_GetRegValue");         // the parameters stay attached
            // Adding @vs_Name again gives it the new value. A name that is not found leaves the
            // output empty, which NZParameterString reads as "".
            cmd.AddString("@vs_Name", "Missing", 50);
            Connection.ExecuteCommand(cmd);
            Assert.Equal("", cmd.NZParameterString("@rs_Value"));

            // The registry helpers read the same value through a subkey enum, and a value through
            // a root and a path.
            Assert.Equal(1, Core.GetRegValueEZInt(Core.REG_SUBKEY_ENUM.ROUTETECH_SUBKEY, "UnassignedTech"));
            Assert.Equal(0, (int)Core.GetRegValue(Core.REG_ROOT_ENUM.CLASSES_ROOT, @"Config\S/C", "WarnLaborHours"));
        }

        [Fact]
        public void CountersAdvance()
        {
            Connection.BeginTrans("CountersAdvance");
            try
            {
                // Each GetRegCounter call advances the counter by one, here from 1 to 2. The
                // rollback lets the next run start from 1 again.
                Assert.Equal("1", Core.GetRegCounter(0, @"Config\I/C", "RQ"));
                Assert.Equal("2", Core.GetRegCounter(0, @"Config\I/C", "RQ"));
                // GetCounter returns the next value for a table and column, one higher on each
                // call.
                int first = Core.GetCounter("SCQReportLabors", "ReportLaborID");
                Assert.Equal(first + 1, Core.GetCounter("SCQReportLabors", "ReportLaborID"));
            }
            finally
            {
                Connection.RollbackTrans("CountersAdvance");
            }
        }
    }
}
