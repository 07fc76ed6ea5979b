// Stand-in for the hosted-database (QuickBase) XML API: tables, fields, records and tickets kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace LocalServers
{
    /// <summary>
    /// Answers POST {BaseUrl}db/{dbid}?act=API_... with a qdbapi XML body, from what earlier requests stored.
    /// </summary>
    public class QuickBaseServer : LocalHttpServer
    {
        private class FieldDef
        {
            public int Id;
            public string Label;
            public string Type;
            public string BaseType;
        }

        private class Table
        {
            public string Dbid;
            public string Name;
            public string Desc;
            public List<FieldDef> Fields = new List<FieldDef>();
            public List<Dictionary<int, string>> Records = new List<Dictionary<int, string>>();
            public Dictionary<string, string> Children = new Dictionary<string, string>();
            public int NextRid = 1;
            public int NextFid = 6;
            public long NextUpdateId = 1;
        }

        private const int constRidFid = 3;
        private const int constUpdateIdKey = -1;
        private static readonly DateTime sEpoch = new DateTime(1970, 1, 1);
        private readonly Dictionary<string, string> mUsers = new Dictionary<string, string>();
        private readonly HashSet<string> mTickets = new HashSet<string>();
        private readonly Dictionary<string, Table> mTables = new Dictionary<string, Table>();
        private int mNextDbid = 1;

        /// <summary>
        /// The action names of the requests received, in order.
        /// </summary>
        public List<string> Actions { get; } = new List<string>();

        /// <summary>
        /// The apptoken sent with the last request, or null.
        /// </summary>
        public string LastAppToken { get; private set; }

        public void AddUser(string username, string password)
        {
            lock (this) mUsers[username] = password;
        }

        /// <summary>
        /// Makes the server accept a ticket issued earlier (as a configured ticket is).
        /// </summary>
        public void AddTicket(string ticket)
        {
            lock (this) mTickets.Add(ticket);
        }

        /// <summary>
        /// Creates a table, optionally as a child of another under an alias; returns its dbid.
        /// </summary>
        public string CreateTable(string name, string parentDbid = null, string alias = null, string dbid = null)
        {
            lock (this)
            {
                Table table = NewTable(name, null, dbid);
                if (parentDbid != null)
                    mTables[parentDbid].Children[alias ?? name] = table.Dbid;
                return table.Dbid;
            }
        }

        public int AddField(string dbid, string label, string type, int? fid = null)
        {
            lock (this) return NewField(mTables[dbid], label, type, fid).Id;
        }

        /// <summary>
        /// The records of a table, each keyed by field label, values as stored.
        /// </summary>
        public List<Dictionary<string, string>> GetRecords(string dbid)
        {
            lock (this)
            {
                Table table = mTables[dbid];
                return table.Records.Select(r => table.Fields.Where(f => r.ContainsKey(f.Id)).ToDictionary(f => f.Label, f => r[f.Id])).ToList();
            }
        }

        protected override string Handle(HttpListenerRequest request, string body, out int status, out string contentType)
        {
            status = 200;
            contentType = "text/xml";
            string action = request.Headers["QUICKBASE-ACTION"] ?? request.QueryString["act"];
            string dbid = request.Url.AbsolutePath.Substring(request.Url.AbsolutePath.LastIndexOf('/') + 1);
            Actions.Add(action);
            XElement input = XDocument.Parse(body).Root;
            foreach (string key in new[] { "ticket", "apptoken" })
            {
                // the API also takes these as URL parameters
                if (input.Element(key) == null && request.QueryString[key] != null)
                    input.Add(new XElement(key, request.QueryString[key]));
            }
            LastAppToken = (string)input.Element("apptoken");
            XElement output = new XElement("qdbapi", new XElement("action", action));
            try
            {
                Execute(action, dbid, input, output);
                output.Add(new XElement("errcode", 0), new XElement("errtext", "No error"));
            }
            catch (QuickBaseError error)
            {
                output.Add(new XElement("errcode", error.Code), new XElement("errtext", error.Message), new XElement("errdetail", error.Detail));
            }
            return "<?xml version=\"1.0\" ?>\r\n" + output;
        }

        private void Execute(string action, string dbid, XElement input, XElement output)
        {
            if (action == "API_Authenticate")
            {
                string username = (string)input.Element("username");
                string password;
                if (username == null || !mUsers.TryGetValue(username, out password) || password != (string)input.Element("password"))
                    throw new QuickBaseError(20, "Unknown username/password", "Sorry! You entered an unknown username or wrong password.");
                string ticket = Guid.NewGuid().ToString("N");
                mTickets.Add(ticket);
                output.Add(new XElement("ticket", ticket), new XElement("userid", username));
                return;
            }
            string sentTicket = (string)input.Element("ticket");
            if (sentTicket == null || !mTickets.Contains(sentTicket))
                throw new QuickBaseError(4, "User not authenticated", "A valid ticket is needed.");

            if (action == "API_SignOut")
            {
                mTickets.Remove(sentTicket);
                return;
            }
            if (action == "API_CreateDatabase")
            {
                output.Add(new XElement("dbid", NewTable((string)input.Element("dbname"), (string)input.Element("dbdesc")).Dbid));
                return;
            }

            Table table;
            if (!mTables.TryGetValue(dbid, out table))
                throw new QuickBaseError(32, "No such database", "The database '" + dbid + "' does not exist.");
            switch (action)
            {
                case "API_AddField":
                    FieldDef field = NewField(table, (string)input.Element("label"), ((string)input.Element("type")).ToLowerInvariant());
                    output.Add(new XElement("fid", field.Id), new XElement("label", field.Label));
                    break;
                case "API_GetSchema":
                    output.Add(TableElement(table, table.Fields, null));
                    break;
                case "API_AddRecord":
                    Dictionary<int, string> record = NewRecord(table);
                    foreach (XElement fieldInput in input.Elements("field"))
                        SetValue(table, record, FindField(table, fieldInput), fieldInput);
                    output.Add(new XElement("rid", record[constRidFid]), new XElement("update_id", record[constUpdateIdKey]));
                    break;
                case "API_EditRecord":
                    EditRecord(table, input, output);
                    break;
                case "API_DoQuery":
                    List<FieldDef> columns = ColumnList(table, (string)input.Element("clist"));
                    IEnumerable<Dictionary<int, string>> found = Select(table, input);
                    string slist = (string)input.Element("slist");
                    if (slist != null)
                    {
                        // Only the first fid of slist is used, always ascending; QuickBase sorts
                        // by every fid in the dot-separated list and also honours a sort-order
                        // option.
                        int sortFid = int.Parse(slist.Split('.')[0], CultureInfo.InvariantCulture);
                        found = found.OrderBy(r => r.ContainsKey(sortFid) ? r[sortFid] : "", Comparer<string>.Create(CompareValues));
                    }
                    output.Add(TableElement(table, columns, found.ToList()));
                    break;
                case "API_PurgeRecords":
                    List<Dictionary<int, string>> purged = Select(table, input).ToList();
                    table.Records.RemoveAll(purged.Contains);
                    output.Add(new XElement("num_records_deleted", purged.Count));
                    break;
                case "API_ImportFromCSV":
                    ImportFromCsv(table, input, output);
                    break;
                default:
                    // Actions that QuickBase serves but this stub does not, such as
                    // API_DeleteRecord or API_GetRecordInfo, all end here with error 3.
                    throw new QuickBaseError(3, "Invalid API request", "The action '" + action + "' is not served here.");
            }
        }

        private Table NewTable(string name, string desc, string dbid = null)
        {
            Table table = new Table { Dbid = dbid ?? "bq" + (mNextDbid++).ToString("x6", CultureInfo.InvariantCulture), Name = name, Desc = desc };
            // Only built-in fields 1 to 3 are made here, while QuickBase tables also have field 4
            // (Record Owner) and field 5 (Last Modified By); user fields still start at 6 through
            // NextFid.
            table.Fields.Add(new FieldDef { Id = 1, Label = "Date Created", Type = "timestamp", BaseType = "int64" });
            table.Fields.Add(new FieldDef { Id = 2, Label = "Date Modified", Type = "timestamp", BaseType = "int64" });
            table.Fields.Add(new FieldDef { Id = constRidFid, Label = "Record ID#", Type = "recordid", BaseType = "int64" });
            mTables[table.Dbid] = table;
            return table;
        }

        private static FieldDef NewField(Table table, string label, string type, int? fid = null)
        {
            string baseType;
            switch (type)
            {
                case "checkbox": baseType = "bool"; break;
                case "date": case "timestamp": case "duration": case "timeofday": baseType = "int64"; break;
                case "float": case "currency": case "rating": case "numeric": baseType = "float"; break;
                default: baseType = "text"; break;
            }
            FieldDef field = new FieldDef { Id = fid ?? table.NextFid++, Label = label, Type = type, BaseType = baseType };
            table.Fields.Add(field);
            return field;
        }

        private static Dictionary<int, string> NewRecord(Table table)
        {
            // The stub takes local time minus 1970 as its milliseconds, whereas QuickBase gives
            // timestamps as milliseconds since the epoch in UTC, so stored values differ from it
            // by the local offset.
            string now = ((long)(DateTime.Now - sEpoch).TotalMilliseconds).ToString(CultureInfo.InvariantCulture);
            Dictionary<int, string> record = new Dictionary<int, string>
            {
                { 1, now }, { 2, now },
                { constRidFid, (table.NextRid++).ToString(CultureInfo.InvariantCulture) },
                { constUpdateIdKey, (table.NextUpdateId++).ToString(CultureInfo.InvariantCulture) }
            };
            table.Records.Add(record);
            return record;
        }

        private static FieldDef FindField(Table table, XElement fieldInput)
        {
            string fid = (string)fieldInput.Attribute("fid");
            string name = (string)fieldInput.Attribute("name");
            FieldDef field = fid != null
                ? table.Fields.FirstOrDefault(f => f.Id.ToString(CultureInfo.InvariantCulture) == fid)
                : table.Fields.FirstOrDefault(f => string.Equals(f.Label, name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(f.Label.Replace(' ', '_'), name, StringComparison.OrdinalIgnoreCase));
            if (field == null)
                throw new QuickBaseError(31, "No such field", "No field '" + (fid ?? name) + "'.");
            return field;
        }

        /// <summary>
        /// Stores a value in the form the API hands back: dates and times as milliseconds, checkboxes
        /// as 1 or 0, attachments as their file name. Returns whether the value changed.
        /// </summary>
        private static bool SetValue(Table table, Dictionary<int, string> record, FieldDef field, XElement fieldInput)
        {
            string value = (string)fieldInput.Attribute("filename") ?? fieldInput.Value;
            if (value.Length > 0 && field.BaseType == "int64" && !Regex.IsMatch(value, "^-?[0-9]+$"))
            {
                double milliseconds = field.Type == "duration" || field.Type == "timeofday"
                    ? TimeSpan.Parse(value, CultureInfo.InvariantCulture).TotalMilliseconds
                    : (DateTime.Parse(value, CultureInfo.CurrentCulture) - sEpoch).TotalMilliseconds;
                value = ((long)milliseconds).ToString(CultureInfo.InvariantCulture);
            }
            else if (field.BaseType == "bool")
                value = value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase) ? "1" : "0";

            string old;
            bool changed = !record.TryGetValue(field.Id, out old) || old != value;
            record[field.Id] = value;
            return changed;
        }

        private static void EditRecord(Table table, XElement input, XElement output)
        {
            string rid = (string)input.Element("rid");
            Dictionary<int, string> record = table.Records.FirstOrDefault(r => r[constRidFid] == rid);
            if (record == null)
                throw new QuickBaseError(30, "No such record", "No record with rid " + rid + ".");
            string updateId = (string)input.Element("update_id");
            if (updateId != null && updateId != record[constUpdateIdKey])
                throw new QuickBaseError(84, "Record has been changed", "The update_id does not match.");
            int changed = 0;
            foreach (XElement fieldInput in input.Elements("field"))
            {
                if (SetValue(table, record, FindField(table, fieldInput), fieldInput))
                    changed++;
            }
            record[2] = ((long)(DateTime.Now - sEpoch).TotalMilliseconds).ToString(CultureInfo.InvariantCulture);
            record[constUpdateIdKey] = (table.NextUpdateId++).ToString(CultureInfo.InvariantCulture);
            output.Add(new XElement("rid", rid), new XElement("num_fields_changed", changed), new XElement("update_id", record[constUpdateIdKey]));
        }

        private static void ImportFromCsv(Table table, XElement input, XElement output)
        {
            List<FieldDef> columns = ColumnList(table, (string)input.Element("clist"));
            List<List<string>> rows = ParseCsv((string)input.Element("records_csv") ?? "");
            if ((string)input.Element("skipfirst") == "1" && rows.Count > 0)
                rows.RemoveAt(0);
            int added = 0, updated = 0;
            XElement rids = new XElement("rids");
            foreach (List<string> row in rows)
            {
                int ridColumn = columns.FindIndex(f => f.Id == constRidFid);
                Dictionary<int, string> record = ridColumn >= 0 && ridColumn < row.Count && row[ridColumn].Length > 0
                    ? table.Records.FirstOrDefault(r => r[constRidFid] == row[ridColumn]) : null;
                if (record == null)
                {
                    record = NewRecord(table);
                    added++;
                }
                else
                    updated++;
                for (int i = 0; i < columns.Count && i < row.Count; i++)
                {
                    if (columns[i].Id != constRidFid)
                        SetValue(table, record, columns[i], new XElement("field", row[i]));
                }
                rids.Add(new XElement("rid", record[constRidFid]));
            }
            output.Add(new XElement("num_recs_input", rows.Count), new XElement("num_recs_added", added),
                new XElement("num_recs_updated", updated), rids);
        }

        /// <summary>
        /// Rows end at an unescaped newline and fields at a comma; a backslash escapes the next
        /// character, and a field that starts with a double quote runs to the next unescaped one.
        /// </summary>
        private static List<List<string>> ParseCsv(string csv)
        {
            List<List<string>> rows = new List<List<string>>();
            List<string> row = new List<string>();
            StringBuilder value = new StringBuilder();
            bool quoted = false, atFieldStart = true;
            for (int i = 0; i < csv.Length; i++)
            {
                char c = csv[i];
                if (c == '\\' && i + 1 < csv.Length)
                    value.Append(csv[++i]);
                else if (c == '"' && atFieldStart)
                    quoted = true;
                else if (c == '"' && quoted)
                    quoted = false;
                else if (c == ',' && !quoted)
                {
                    row.Add(value.ToString());
                    value.Clear();
                    atFieldStart = true;
                    continue;
                }
                else if ((c == '\n' || c == '\r') && !quoted)
                {
                    if (row.Count > 0 || value.Length > 0)
                    {
                        row.Add(value.ToString());
                        rows.Add(row);
                    }
                    row = new List<string>();
                    value.Clear();
                    atFieldStart = true;
                    continue;
                }
                else
                    value.Append(c);
                atFieldStart = false;
            }
            if (row.Count > 0 || value.Length > 0)
            {
                row.Add(value.ToString());
                rows.Add(row);
            }
            return rows;
        }

        private static List<FieldDef> ColumnList(Table table, string clist)
        {
            if (string.IsNullOrEmpty(clist))
                return table.Fields;
            return clist.Split('.').Select(id => table.Fields.FirstOrDefault(f => f.Id.ToString(CultureInfo.InvariantCulture) == id)
                ?? throw new QuickBaseError(31, "No such field", "No field " + id + ".")).ToList();
        }

        /// <summary>
        /// The records that match the query: {fid.OP.'value'} terms joined by AND or OR, read left
        /// to right. No query selects every record.
        /// </summary>
        private static IEnumerable<Dictionary<int, string>> Select(Table table, XElement input)
        {
            string query = (string)input.Element("query");
            // Saved queries by qid or qname give error 3 in this stub, while QuickBase runs the
            // saved query of the table.
            if ((string)input.Element("qid") != null || (string)input.Element("qname") != null)
                throw new QuickBaseError(3, "Invalid API request", "Saved queries are not served here.");
            if (string.IsNullOrEmpty(query))
                return table.Records.ToList();
            MatchCollection terms = Regex.Matches(query, @"(^|AND|OR)\s*\{'?(\d+)'?\.([A-Z]+)\.'?(.*?)'?\}", RegexOptions.IgnoreCase);
            if (terms.Count == 0)
                throw new QuickBaseError(3, "Invalid query", "The query '" + query + "' cannot be read.");
            return table.Records.Where(record =>
            {
                bool result = false;
                foreach (Match term in terms)
                {
                    string stored;
                    record.TryGetValue(int.Parse(term.Groups[2].Value, CultureInfo.InvariantCulture), out stored);
                    bool match = Compare(stored ?? "", term.Groups[3].Value.ToUpperInvariant(), term.Groups[4].Value);
                    string join = term.Groups[1].Value.ToUpperInvariant();
                    result = join == "OR" ? result || match : join == "AND" ? result && match : match;
                }
                return result;
            }).ToList();
        }

        private static bool Compare(string stored, string op, string value)
        {
            switch (op)
            {
                case "EX": return string.Equals(stored, value, StringComparison.OrdinalIgnoreCase);
                case "XEX": return !string.Equals(stored, value, StringComparison.OrdinalIgnoreCase);
                case "CT": return stored.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
                case "XCT": return stored.IndexOf(value, StringComparison.OrdinalIgnoreCase) < 0;
                case "GT": return CompareValues(stored, value) > 0;
                case "GTE": return CompareValues(stored, value) >= 0;
                case "LT": return CompareValues(stored, value) < 0;
                case "LTE": return CompareValues(stored, value) <= 0;
                // QuickBase also accepts further operators such as SW, XSW, BF, AF and IR; any of
                // these gives error 3 here.
                default: throw new QuickBaseError(3, "Invalid query", "The operator '" + op + "' is not served here.");
            }
        }

        private static int CompareValues(string a, string b)
        {
            double x, y;
            if (double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out x) && double.TryParse(b, NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                return x.CompareTo(y);
            return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private static XElement TableElement(Table table, List<FieldDef> columns, List<Dictionary<int, string>> records)
        {
            XElement element = new XElement("table",
                new XElement("name", table.Name),
                new XElement("desc", table.Desc),
                new XElement("original", new XElement("table_id", table.Dbid)));
            if (table.Children.Count > 0)
                element.Add(new XElement("chdbids", table.Children.Select(c => new XElement("chdbid", new XAttribute("name", c.Key), c.Value))));
            element.Add(new XElement("fields", columns.Select(f => new XElement("field",
                new XAttribute("id", f.Id), new XAttribute("field_type", f.Type), new XAttribute("base_type", f.BaseType),
                new XElement("label", f.Label)))));
            if (records != null)
            {
                element.Add(new XElement("records", records.Select(r => new XElement("record",
                    columns.Select(f => r.ContainsKey(f.Id) && r[f.Id].Length > 0 ? new XElement("f", new XAttribute("id", f.Id), r[f.Id]) : new XElement("f", new XAttribute("id", f.Id)))))));
            }
            return element;
        }

        private class QuickBaseError : Exception
        {
            public QuickBaseError(int code, string text, string detail) : base(text)
            {
                Code = code;
                Detail = detail;
            }

            public int Code { get; private set; }

            public string Detail { get; private set; }
        }
    }
}
