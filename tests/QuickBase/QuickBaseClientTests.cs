/*
 * Exercises the hosted-database client end to end against a local HTTP server. Each test gets a
 * fresh server with one user, signs in, and creates a Tasks table with three fields. It then adds,
 * queries, edits, purges or imports records through the client. The constructor runs before every
 * test and stores the table id and the three field ids, which the tests use to build their filter
 * strings. Records are added by field label, while edits and filters address fields by numeric id.
 */
using System;
using System.Collections;
using System.Data;
using Intuit.Jalrato.Map.Core.Transport.QuickBase;
using Intuit.QuickBase.Util;
using LocalServers;
using Xunit;

namespace Tests.QuickBase
{
    /// <summary>
    /// The hosted-database client against the local stand-in: login, tables, records, CSV import.
    /// </summary>
    public class QuickBaseClientTests : IDisposable
    {
        /// <summary>
        /// A new server is created for each test instance, so no users or records carry over from
        /// one test to the next. Its BaseUrl is what the client is pointed at.
        /// </summary>
        private readonly QuickBaseServer mServer = new QuickBaseServer();
        private readonly QuickBaseClient mClient;
        private readonly string mDbid;
        private readonly int mNameFid, mDoneFid, mDueFid;

        public QuickBaseClientTests()
        {
            mServer.AddUser("user@example.com", "secret");
            // Constructing the client signs in at once, so the user must exist on the server
            // before this line. The wrong-password test relies on this: it expects the constructor
            // itself to throw.
            mClient = new QuickBaseClient("user@example.com", "secret", mServer.BaseUrl);
            mDbid = mClient.CreateDatabase("Tasks", "test tasks");
            string label = "Name";
            // AddField takes the label by ref, so one variable is reset before each call. The
            // returned id is kept for filters such as {id.CT.'report'}.
            mNameFid = mClient.AddField(mDbid, ref label, FieldType.Text);
            label = "Done";
            mDoneFid = mClient.AddField(mDbid, ref label, FieldType.Checkbox);
            label = "Due";
            mDueFid = mClient.AddField(mDbid, ref label, FieldType.Date);
        }

        public void Dispose()
        {
            // Stopping the server here discards everything the test created.
            mServer.Dispose();
        }

        private int Add(string name, bool done)
        {
            // Fields are keyed by label here, unlike the EditRecord call below, which keys by
            // field id. Every record gets the same due date, so the typed-date check has a known
            // value.
            return mClient.AddRecord(mDbid, new SortedList { { "Name", name }, { "Done", done }, { "Due", new DateTime(2024, 3, 5) } });
        }

        [Fact]
        public void LoginWithAWrongPasswordThrowsTheServersError()
        {
            QuickBaseException error = Assert.Throws<QuickBaseException>(() => new QuickBaseClient("user@example.com", "wrong", mServer.BaseUrl));
            // The test expects the server's reported code, 20, to surface on the exception's
            // errcode field.
            Assert.Equal(20, error.errcode);
        }

        [Fact]
        public void AddedRecordsComeBackTypedFromAQuery()
        {
            int rid = Add("write report", true);
            Add("read mail", false);

            DataTable table;
            SortedList[] records;
            SortedList fieldIDs;
            // The filter is a contains match on the Name field, so only the first record matches.
            // This overload also returns the rows as SortedLists keyed by label, plus a
            // label-to-field-id map.
            mClient.DoQuery(mDbid, "{" + mNameFid + ".CT.'report'}", out table, out records, out fieldIDs);

            Assert.Single(records);
            // Record ID# comes back as a long while AddRecord returned an int, hence the cast.
            // Done and Due are checked as bool and DateTime, which shows values are converted by
            // field type rather than left as text.
            Assert.Equal((long)rid, records[0]["Record ID#"]);
            Assert.Equal(true, records[0]["Done"]);
            Assert.Equal(new DateTime(2024, 3, 5), records[0]["Due"]);
            Assert.Equal("write report", table.Rows[0]["Name"]);
            Assert.Equal(mDoneFid, fieldIDs["Done"]);
        }

        [Fact]
        public void EditRecordChangesFieldsAndRefusesAStaleUpdateId()
        {
            int rid = Add("draft", false);
            long updateId = 0;
            int changed;
            // updateId is passed by ref and holds the record's update id after the call. The next
            // step subtracts one from it to build an outdated value. changed reports how many
            // records the edit touched.
            mClient.EditRecord(mDbid, rid, new SortedList { { mNameFid, "final" }, { mDoneFid, false } }, false, ref updateId, out changed);
            Assert.Equal(1, changed);

            long stale = updateId - 1;
            // An outdated update id must make the edit fail. The query below shows the rejected
            // edit left Name as final.
            Assert.Throws<QuickBaseException>(() => mClient.EditRecord(mDbid, rid, new SortedList { { mNameFid, "late" } }, false, ref stale, out changed));

            DataTable table;
            // The filter compares field 3 with rid, which picks out the edited record.
            mClient.DoQuery(mDbid, "{3.EX." + rid + "}", out table);
            Assert.Equal("final", table.Rows[0]["Name"]);
        }

        [Fact]
        public void PurgeRecordsDeletesOnlyTheMatchingRecords()
        {
            Add("one", true);
            Add("two", false);
            Add("three", true);

            // Two of the three records have Done set, so the purge reports 2.
            Assert.Equal(2, mClient.PurgeRecords(mDbid, "{" + mDoneFid + ".EX.1}"));

            DataTable table;
            mClient.DoQuery(mDbid, "{" + mDoneFid + ".EX.1}", out table);
            // When nothing matches, DoQuery hands back a null table rather than an empty one.
            Assert.Null(table);
            mClient.DoQuery(mDbid, "{" + mNameFid + ".EX.'two'}", out table);
            Assert.Single(table.Rows);
        }

        [Fact]
        public void GetSchemaListsTheTablesFields()
        {
            GetSchemaOutput schema = mClient.GetSchema(mDbid);

            Assert.Equal("Tasks", schema.tableStructured.name);
            Assert.Contains(schema.tableStructured.fieldCollection.fields, f => f.GetElementValueByName("label") == "Due" && f.GetAttributeValueByName("field_type") == "date");
        }

        [Fact]
        public void ImportFromCsvAddsEachRowWithEscapedCommasAndQuotes()
        {
            int added, input, updated;
            // Backslash escapes are used: \" in a row becomes a quote and \, becomes a literal
            // comma. The first line is a header, and the field id array maps the two columns to
            // Name and Done in order.
            mClient.ImportFromCSV(mDbid, "Name,Done\n\"a \\\"quoted\\\" name\",1\nplain\\, with comma,0\n",
                new[] { mNameFid, mDoneFid }, true, out added, out input, out updated);

            // Both counts are 2 for three lines, so the header line is not counted as an input
            // row.
            Assert.Equal(2, added);
            Assert.Equal(2, input);
            DataTable table;
            mClient.DoQuery(mDbid, "{" + mDoneFid + ".EX.0}", out table);
            // Each row has a distinct Done value, so filtering on Done finds each one to check its
            // unescaped name.
            Assert.Equal("plain, with comma", table.Rows[0]["Name"]);
            mClient.DoQuery(mDbid, "{" + mDoneFid + ".EX.1}", out table);
            Assert.Equal("a \"quoted\" name", table.Rows[0]["Name"]);
        }
    }
}
