// Stand-in for SAP Business One's DI API (SAPbobsCOM): the property bags, line collections and row storage that
// the business objects below keep their data in (one bag key = one SAP table column).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace SAPbobsCOM
{
    internal sealed class Bag : Dictionary<string, object>
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        public Bag() : base(StringComparer.OrdinalIgnoreCase) { }

        object V(string k) => TryGetValue(k, out var v) ? v : null;
        public string S(string k) { var v = V(k); return v == null ? "" : v is DateTime d ? d.ToString("yyyyMMdd") : Convert.ToString(v, Inv); }
        public int I(string k) { var v = V(k); return v == null || v is string s && s.Trim() == "" ? 0 : Convert.ToInt32(v, Inv); }
        public double D(string k) { var v = V(k); return v == null || v is string s && s.Trim() == "" ? 0 : Convert.ToDouble(v, Inv); }
        public DateTime T(string k) { var v = V(k); return v is DateTime d ? d : FieldTypes.ToSap(v, BoFieldTypes.db_Date) as DateTime? ?? FieldTypes.NullDate; }
        public BoYesNoEnum Y(string k) { var v = V(k); return v is BoYesNoEnum e ? e : S(k) == "Y" || S(k) == "1" ? BoYesNoEnum.tYES : BoYesNoEnum.tNO; }
        public void Set(string k, object v) { this[k] = v; }
        public Bag Copy() { var b = new Bag(); foreach (var kv in this) b[kv.Key] = kv.Value; return b; }
    }

    /// <summary>SAP line collections: one empty line to start with, Add() appends a line and makes it current.</summary>
    internal sealed class Lines
    {
        public List<Bag> All = new List<Bag> { new Bag() };
        int cur;
        public Bag Row => All[cur];
        public int Count => All.Count;
        public void Add() { All.Add(new Bag()); cur = All.Count - 1; }
        public void SetCurrentLine(int i)
        {
            if (i < 0 || i >= All.Count) throw new COMException("Row " + i + " is out of range", unchecked((int)0x80004005));
            cur = i;
        }
        public IEnumerable<Bag> Filled => All.Where(b => b.Count > 0);
        public void Load(List<Bag> rows) { All = rows.Count > 0 ? rows : new List<Bag> { new Bag() }; cur = 0; }
    }

    internal static class Store
    {
        public static object ToDb(object v)
        {
            switch (v)
            {
                case null: return null;
                case BoYesNoEnum yn: return yn == BoYesNoEnum.tYES ? "Y" : "N";
                case bool b: return b ? "Y" : "N";
                case Enum e: return Convert.ToInt32(e);
                case DateTime d: return d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                default: return v;
            }
        }

        static string DeclFor(object v)
        {
            if (v is DateTime) return "datetime";
            if (v is BoYesNoEnum || v is bool) return "nvarchar(1)";
            if (v is int || v is long || v is Enum) return "int";
            if (v is double || v is decimal || v is float) return "numeric(19,6)";
            return "nvarchar(254) COLLATE NOCASE";
        }

        public static string Q(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";

        /// <summary>
        /// Any key that is not yet a column is added to the table on the fly, typed from its first
        /// value, and a text value makes a case-insensitive text column. So writing a misspelt
        /// property succeeds here, whereas SAP's tables have fixed columns and user fields must be
        /// defined before they are written.
        /// </summary>
        public static void EnsureColumns(Db db, string table, IEnumerable<Bag> bags)
        {
            var cols = new HashSet<string>(db.Columns(table), StringComparer.OrdinalIgnoreCase);
            foreach (var b in bags)
                foreach (var kv in b)
                    if (cols.Add(kv.Key)) db.Exec("ALTER TABLE " + Q(table) + " ADD COLUMN " + Q(kv.Key) + " " + DeclFor(kv.Value));
        }

        /// <summary>Values as the table's declared column types store them (text dates/numbers from XML or the UI).</summary>
        static Bag Coerce(Db db, string table, Bag b)
        {
            var types = new Dictionary<string, BoFieldTypes>(StringComparer.OrdinalIgnoreCase);
            foreach (var row in db.Read("PRAGMA table_info(" + Q(table) + ")").Rows)
                types[Convert.ToString(row[1])] = FieldTypes.FromDecl(Convert.ToString(row[2]), new List<object[]>(), 0);
            var r = new Bag();
            foreach (var kv in b)
                r[kv.Key] = kv.Value is string && types.TryGetValue(kv.Key, out var t) && t != BoFieldTypes.db_Alpha && t != BoFieldTypes.db_Memo
                    ? FieldTypes.FromUser(kv.Value, t) : kv.Value;
            return r;
        }

        public static void Insert(Db db, string table, Bag b)
        {
            EnsureColumns(db, table, new[] { b });
            b = Coerce(db, table, b);
            var keys = b.Keys.ToList();
            db.Exec("INSERT INTO " + Q(table) + " (" + string.Join(",", keys.Select(Q)) + ") VALUES (" +
                    string.Join(",", keys.Select((k, i) => "@p" + i)) + ")", keys.Select(k => ToDb(b[k])).ToArray());
        }

        public static int Update(Db db, string table, Bag b, params string[] keyCols)
        {
            EnsureColumns(db, table, new[] { b });
            b = Coerce(db, table, b);
            var keys = b.Keys.Where(k => !keyCols.Contains(k, StringComparer.OrdinalIgnoreCase)).ToList();
            if (keys.Count == 0) return 1;
            var args = keys.Select(k => ToDb(b[k])).Concat(keyCols.Select(k => ToDb(b[k]))).ToArray();
            return db.Exec("UPDATE " + Q(table) + " SET " + string.Join(",", keys.Select((k, i) => Q(k) + "=@p" + i)) +
                           " WHERE " + string.Join(" AND ", keyCols.Select((k, i) => Q(k) + "=@p" + (keys.Count + i))), args);
        }

        public static List<Bag> LoadAll(Db db, string sql, params object[] args)
        {
            var r = db.Read(sql, args);
            var list = new List<Bag>();
            foreach (var row in r.Rows)
            {
                var b = new Bag();
                for (int i = 0; i < r.Names.Length; i++) if (row[i] != null) b[r.Names[i]] = row[i];
                list.Add(b);
            }
            return list;
        }

        public static Bag Load(Db db, string sql, params object[] args) => LoadAll(db, sql, args).FirstOrDefault();

        /// <summary>
        /// The next key is one above the current largest, or 1 on an empty table, so deleting the
        /// highest row lets its key be handed out again. SAP draws its document keys from counters
        /// instead.
        /// </summary>
        public static int NextKey(Db db, string table, string col) =>
            Convert.ToInt32(db.Scalar("SELECT COALESCE(MAX(" + Q(col) + "),0)+1 FROM " + Q(table)));

        /// <summary>Runs a DI operation: 0 on success, else the SAP-like error code with GetLastError set.</summary>
        public static int Run(Company c, Func<int> op)
        {
            c.ClearError();
            try { return op(); }
            catch (SboError e) { return c.SetError(e.Code, e.Message); }
            catch (Exception e) { return c.SetError(-1, e.Message); }
        }
    }

    internal sealed class SboError : Exception
    {
        public readonly int Code;
        public SboError(int code, string msg) : base(msg) { Code = code; }
    }
}
