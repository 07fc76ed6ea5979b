using System;
using System.Collections;
using System.Data;
using Intuit.Jalrato.Map.Core.Transport.QuickBase;
using Intuit.QuickBase.Util;
using LocalServers;

namespace QuickBaseClientExample
{
    // Uses the hosted-database client as its callers do, with the database stood in on this
    // machine: logs in, makes a table, adds, imports, queries and purges records.
    static class Program
    {
        static void Main()
        {
            using (QuickBaseServer server = new QuickBaseServer())
            {
                server.AddUser("user@example.com", "secret");
                // An empty handler is attached to the client's debug log event.
                QuickBaseClient.OnLogDebug += (source, e) => { };
                QuickBaseClient client = new QuickBaseClient("user@example.com", "secret", server.BaseUrl);
                Console.WriteLine("Logged in to {0} as {1}", client.VirtualHost, client.UserID);

                string dbid = client.CreateDatabase("Contacts", "example table");
                string label = "Name";
                int nameFid = client.AddField(dbid, ref label, FieldType.Text);
                label = "Phone";
                int phoneFid = client.AddField(dbid, ref label, FieldType.Phone);

                client.AddRecord(dbid, new SortedList { { "Name", "Ada" }, { "Phone", "555-0100" } });
                int added, input, updated;
                // The id array maps the CSV columns: the first goes to the name field, the second
                // to the phone field, and each line becomes one record.
                client.ImportFromCSV(dbid, "Grace,555-0101\nAlan,555-0102\n", new[] { nameFid, phoneFid }, false, out added, out input, out updated);
                Console.WriteLine("Imported {0} of {1} rows", added, input);

                DataTable table;
                // The query is built from the field id that AddField returned.
                client.DoQuery(dbid, "{" + nameFid + ".CT.'a'}", out table);
                foreach (DataRow row in table.Rows)
                    Console.WriteLine("  #{0} {1} {2}", row["Record ID#"], row["Name"], row["Phone"]);

                // PurgeRecords returns the count that is printed; it is given a query on the phone
                // field.
                Console.WriteLine("Purged {0} records", client.PurgeRecords(dbid, "{" + phoneFid + ".EX.'555-0100'}"));
                Console.WriteLine("{0} fields in the schema", client.GetSchema(dbid).tableStructured.fieldCollection.fields.Length);
            }
        }
    }
}
